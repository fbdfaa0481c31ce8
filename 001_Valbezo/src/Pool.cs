/*
 * Pre-instantiates copies of a prefab under an owner object, then hands them out and takes them
 * back without destroying them. Every instance keeps a fixed index in the _pool array and sits in
 * one of two dictionaries, available or in use, with that index as the value; GetInstance and
 * DisposeInstance move it between them. Start must run first: it stores the instantiate, init,
 * activation and deactivation callbacks and builds the first poolSize instances, after which the
 * configuration setters refuse changes. A growable pool enlarges itself in place when it runs dry
 * and keeps its existing instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Pool
{
    public delegate void Initializer(GameObject go);
    public delegate GameObject Instantiator(GameObject prefab);

    public delegate void DisposeCallback(GameObject t);
    public delegate bool DisposeCondition(GameObject t);

    [SerializeField]
    private GameObject _prefab;
    [SerializeField]
    private int poolSize = 10;
    [SerializeField]
    private bool autoGrowablePool;
    [SerializeField]
    private bool autoDisposablePool;

    private GameObject _owner = null;
    /// <summary>
    /// _poolSize is the live size built by initPool and starts at 0, while poolSize is the
    /// configured size that Start uses; the PoolSize getter returns the live one.
    /// </summary>
    private int _poolSize;
    private GameObject[] _pool = null;
    private Dictionary<GameObject, int> _availableInstances = new Dictionary<GameObject, int>();
    private Dictionary<GameObject, int> _inUseInstances = new Dictionary<GameObject, int>();
    private Instantiator _instantiateFunction;
    private Initializer _initFunction;
    private Initializer _activationFunction;
    private Initializer _deactivationFunction;

    private bool _started = false;
    private string _prefabName = null;

    public GameObject Prefab { get { return _prefab; } set { if (_started) ValbezoDebug.LogError("[Pool] You are trying to modify the prefab of an already started pool"); else _prefab = value; } }
    public bool AutoGrowablePool { get { return autoGrowablePool; } set { if (_started) ValbezoDebug.LogError("[Pool] You are trying to modify the pool property \"AutoGrowablePool\" of an already started pool"); else autoGrowablePool = value; } }
    public bool AutoDisposablePool { get { return autoDisposablePool; } set { if (_started) ValbezoDebug.LogError("[Pool] You are trying to modify the pool property \"AutoDisposablePool\" of an already started pool"); else autoDisposablePool = value; } }
    public int PoolSize { get { return _poolSize; } set { if (_started) ValbezoDebug.LogError("[Pool] You are trying to modify the size of an already started pool"); else poolSize = value; } }
    public int AvailableObjectCount { get { return _availableInstances.Count; } }
    public ICollection<GameObject> ActiveInstances { get { return _inUseInstances.Keys; } }
    public bool Started { get { return _started; } }

    public void Start(GameObject owner)
    {
        Start(owner, InstanciateBasicFunction, null, null, null);
    }
    public void Start(GameObject owner, Instantiator instantiateFunction)
    {
        Start(owner, instantiateFunction, null, null, null);
    }
    public void Start(GameObject owner, Initializer initFunction)
    {
        Start(owner, InstanciateBasicFunction, initFunction);
    }
    public void Start(GameObject owner, Instantiator instantiateFunction, Initializer initFunction)
    {
        Start(owner, instantiateFunction, initFunction, null, null);
    }

    public void Start(GameObject owner, Initializer initFunction, Initializer activationFunction, Initializer deactivationFunction)
    {
        Start(owner, InstanciateBasicFunction, initFunction, activationFunction, deactivationFunction);
    }

    public void Start(GameObject owner, Instantiator instantiateFunction, Initializer initFunction, Initializer activationFunction, Initializer deactivationFunction)
    {
        // A second Start is ignored, so the callbacks and size from the first call stay in effect.
        if (_started)
        {
            return;
        }
        _instantiateFunction = instantiateFunction;
        _owner = owner;
        _initFunction = initFunction;
        _activationFunction = activationFunction;
        _deactivationFunction = deactivationFunction;

        // The prefab name is cached for the empty-pool warning.
        _prefabName = _prefab != null ? _prefab.name : null;
        initPool(poolSize);

        _started = true;
    }

    public static void DeactivateBasicFunction(GameObject go)
    {
        go.SetActive(false);
    }
    public static void ActivateBasicFunction(GameObject go)
    {
        go.SetActive(true);
    }
    /// <summary>
    /// The default instantiator keeps the prefab's name and parks the copy at y = 100000 instead of
    /// deactivating it; the activation and deactivation callbacks are where SetActive belongs, as
    /// in ActivateBasicFunction.
    /// </summary>
    public static GameObject InstanciateBasicFunction(GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        go.name = prefab.name;
        go.transform.position = new Vector3(0, 100000, 0);
        return go;
    }
    /// <summary>
    /// Returns an instantiator that creates each copy as an NGUI child of the given parent; the
    /// instance method below uses the pool's owner instead.
    /// </summary>
    public static Instantiator NGUIInstanciator(GameObject parent)
    {
        return (prefab) => { return NGUITools.AddChild(parent, prefab); };
    }
    public GameObject NGUIInstanciatorBasicFunction(GameObject prefab)
    {
        return NGUITools.AddChild(_owner, prefab);
    }

    public GameObject GetInstance()
    {
        GameObject go;
        // A growable pool doubles when empty; a live size of 0 grows to 1.
        if (_availableInstances.Count <= 0)
        {
            // Here _poolSize is reported as the in-use count, which holds because no instance is
            // available.
            string err = "The pool of " + _prefabName + " is empty. " + _poolSize + " instances are currently in use. ";
            if (autoGrowablePool)
            {
                err += "Since it is auto growable, attempt to double its size.";
                initPool(Math.Max(1, _poolSize * 2));
                if (_availableInstances.Count > 0)
                {
                    go = NoCheckPickFromPool();
                }
                else
                {
                    go = null;
                }
            }
            else
            {
                err += "Maybe you should consider increasing the size of the pool?";
                go = null;
            }
            ValbezoDebug.LogWarning(err);
        }
        else
        {
            go = NoCheckPickFromPool();
        }

        // The activation callback runs only when an instance is handed out, not when it is
        // created; initFunction covers creation.
        if (go != null && _activationFunction != null)
        {
            _activationFunction(go);
        }

        return go;
    }

    public void DisposeInstance(GameObject instance)
    {
        try
        {
            // The dictionary lookups decide the outcome. An in-use instance moves back to
            // available with its original index, and the deactivation callback, if any, runs. An
            // already available or unknown instance only logs a warning, and a null instance makes
            // the lookup throw ArgumentNullException, which is caught and logged.
            int idx = _inUseInstances[instance];
            _inUseInstances.Remove(instance);
            _availableInstances.Add(instance, idx);

            if (_deactivationFunction != null) _deactivationFunction(instance);
        }
        catch (KeyNotFoundException)
        {
            try
            {
                int idx = _availableInstances[instance];
                ValbezoDebug.LogWarning("You are trying to dispose of an instance which is already available... ( at index " + idx + " )");
            }
            catch (KeyNotFoundException)
            {
                ValbezoDebug.LogWarning("You are trying to dispose of an instance which does not exist in the pool... Wrong pool maybe.");
            }
        }
        catch (ArgumentNullException)
        {
            ValbezoDebug.LogWarning("You are trying to dispose of a null instance...");
            // null reference - not trivially an error since another player could have destroyed it
        }
    }

    public void DisposeAll(DisposeCondition disposeCondition)
    {
        // ToList takes a snapshot of the matches first, because DisposeInstance removes entries
        // from _inUseInstances and would break an enumeration still in progress.
        foreach (var kp in _inUseInstances.Where(p => disposeCondition(p.Key)).ToList())
        {
            DisposeInstance(kp.Key);
        }
    }

    public void ApplyOnAll(Initializer func)
    {
        // Visits every slot of the array, available and in use alike.
        foreach (var g in _pool)
        {
            func(g);
        }
    }

    void initPool(int desiredPoolSize)
    {
        if (_prefab == null)
        {
            ValbezoDebug.LogWarning("No prefab has been defined!");
            return;
        }

        // Only growth is done; a smaller size logs a warning and leaves the pool unchanged.
        if (desiredPoolSize < _poolSize)
        {
            ValbezoDebug.LogWarning("Trying to shrink the pool down. Not yet robustly implemented! Aborting.");
            return;
        }

        // For example, a pool of 10 asked for 20 copies slots 0 to 9 into the new array and
        // creates slots 10 to 19, adding each to available with its index. The first Start begins
        // from 0 and creates all of them.
        int startIdx = _poolSize;
        _poolSize = desiredPoolSize;

        var tmpPool = new GameObject[desiredPoolSize];
        for (int i = _poolSize; i < startIdx; ++i)
        {
            if (!_availableInstances.Remove(_pool[i]))
            {
                ValbezoDebug.LogWarning("Removal from availableInstances failed... Something went wrong somewhere...");
            }
            UnityEngine.Object.Destroy(_pool[i]);
        }

        for (int i = 0; i < Math.Min(startIdx, _poolSize); ++i)
        {
            tmpPool[i] = _pool[i];
        }

        for (int i = startIdx; i < _poolSize; ++i)
        {
            tmpPool[i] = _instantiateFunction(_prefab);
            if (autoDisposablePool)
            {
                // Auto-disposable instances get a component that holds a reference back to this
                // pool.
                tmpPool[i].AddComponent<AutoDisposablePooledObject>().ThePool = this;
            }
            _availableInstances.Add(tmpPool[i], i);

            initObject(tmpPool[i]);
        }

        _pool = tmpPool;
    }

    private void initObject(GameObject go)
    {
        if (go.transform != null && _owner.transform != null)
        {
            // New instances are parented under the owner before initFunction sees them.
            go.transform.parent = _owner.transform;
        }
        if (_initFunction != null)
        {
            _initFunction(go);
        }
    }
    private GameObject NoCheckPickFromPool()
    {
        // Takes whichever entry the dictionary enumerator yields first, so the order in which
        // instances are handed out is not defined. Callers must first check that an instance is
        // available, as GetInstance does.
        Dictionary<GameObject, int>.Enumerator enumerator = _availableInstances.GetEnumerator();
        enumerator.MoveNext();
        KeyValuePair<GameObject, int> kp = enumerator.Current;
        _availableInstances.Remove(kp.Key);
        _inUseInstances.Add(kp.Key, kp.Value);
        return kp.Key;
    }
}
