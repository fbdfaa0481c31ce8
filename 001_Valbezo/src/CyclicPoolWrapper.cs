using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CyclicPoolWrapper
{
    [SerializeField]
    Pool _pool = new Pool();
    /// <summary>
    /// Instances which are not above a pool's size limit will not be finable here since it relies on GetInstance() being called.
    /// Use the innerpool to get a more robust listing of the instances it really contains.
    /// </summary>
    Queue<GameObject> _inUseInstances = new Queue<GameObject>();

    public GameObject Prefab { get { return _pool.Prefab; } }

    /// <summary>
    /// Attempt to retrieve a GameObject from the underlying pool.
    /// If the pool is empty while this function is called, it will dequeue and reenqueue an instance.
    /// </summary>
    /// <returns>A GameObject instance from the underlying pool.</returns>
    public GameObject GetInstance()
    {
        GameObject t=null;
        if((t = _pool.GetInstance() )!= null)
        {
            _inUseInstances.Enqueue(t);
        }
        else
        {
            // Throws on an empty queue, meaning the pool had no instance and nothing was handed
            // out yet.
            t = _inUseInstances.Dequeue();
            _inUseInstances.Enqueue(t);
        }
        return t;
    }

    /// <summary>
    /// Remove the oldest instance which was fetched using GetInstance().
    /// </summary>
    public void DisposeInstance()
    {
        // Throws when nothing has been fetched.
        GameObject go = _inUseInstances.Dequeue();
        _pool.DisposeInstance(go);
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
