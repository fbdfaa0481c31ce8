/*
 * Keeps an index-ordered list of instances taken from a Pool. Callers size it through
 * NbInUseInstance or just index into it, and the list grows on demand. Shrinking returns the
 * highest indices to the pool, and growing appends new instances at the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OrderedPoolWrapper
{
    [SerializeField]
    Pool _pool = new Pool();
    List<GameObject> _inUseInstances = new List<GameObject>();

    public GameObject Prefab { get { return _pool.Prefab; } }
    public int NbInUseInstance
    {
        get { return _inUseInstances.Count; }
        // The requested count is floored at 0 and, unless the pool is auto growable with a live
        // size above 0, capped at the pool's live size. For example, with 5 in use, setting 3
        // disposes and removes indices 3 and 4; a fixed pool of 10 asked for 15 gets 10.
        set
        {
            int tmpCount;
            if (_pool.AutoGrowablePool && _pool.PoolSize > 0)
            {
                tmpCount = Mathf.Max(value, 0);
            }
            else
            {
                tmpCount = Mathf.Clamp(value, 0, _pool.PoolSize);
            }

            if (tmpCount < _inUseInstances.Count) // nbInUseInstance has been reduced. Dispose of the last GameObject in the list.
            {
                int dif = _inUseInstances.Count - tmpCount;
                for (int i = tmpCount; i < tmpCount + dif; ++i)
                {
                    _pool.DisposeInstance(_inUseInstances[i]);
                }
                _inUseInstances.RemoveRange(tmpCount, dif);
            }
            else // nbInUseInstance has been augmented. Fetch a new GameObject from the pool.
            {
                int toAdd = tmpCount - _inUseInstances.Count;
                for (int i = 0; i < toAdd; ++i)
                {
                    // GetInstance can return null, in which case a null entry is stored at this
                    // index.
                    _inUseInstances.Add( _pool.GetInstance() );
                }
            }
        }
    }

    public GameObject this[int i]
    {
        get
        {
            // An index past the end grows the list to i+1 entries. Null is returned when the cap
            // keeps the list shorter, such as index 12 on a fixed pool of 10.
            if (i >= _inUseInstances.Count)
            {
                // let's simulate what's we would be when getting an out of bounds index
                NbInUseInstance = i+1;
                if (i >= _inUseInstances.Count)
                {
                    // the internal list could not be augmented
                    return null;
                }
            }
            return _inUseInstances[i];
        }
    }

    public void Start(GameObject owner)
    {
        _pool.Start(owner, Pool.InstanciateBasicFunction, null, null, null);
    }
    public void Start(GameObject owner, Pool.Initializer initFunction)
    {
        _pool.Start(owner, Pool.InstanciateBasicFunction, initFunction);
    }
    public void Start(GameObject owner, Pool.Instantiator instantiateFunction, Pool.Initializer initFunction)
    {
        _pool.Start(owner, instantiateFunction, initFunction);
    }
    public void Start(GameObject owner, Pool.Initializer initFunction, Pool.Initializer activationFunction, Pool.Initializer deactivationFunction)
    {
        _pool.Start(owner, Pool.InstanciateBasicFunction, initFunction, activationFunction, deactivationFunction);
    }
    public void Start(GameObject owner, Pool.Instantiator instantiateFunction, Pool.Initializer initFunction, Pool.Initializer activationFunction, Pool.Initializer deactivationFunction)
    {
        _pool.Start(owner, instantiateFunction, initFunction, activationFunction, deactivationFunction);
    }
    public Pool.Instantiator NGUIInstanciator()
    {
        return (prefab) => { return _pool.NGUIInstanciatorBasicFunction(prefab); };
    }
}
