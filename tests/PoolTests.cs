/*
 * Covers Pool and its two wrappers, each built on a fresh "Bullet" prefab parented under an owner
 * object. Start is called once the size and flags are set. It creates PoolSize instances, runs the
 * init callback on each, and from then on the size can no longer change. GetInstance runs the
 * activation callback and DisposeInstance the deactivation callback. The wrappers receive their
 * pool through SetField on a private _pool field.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PoolTests : EngineTest
{
	readonly GameObject _prefab;
	readonly GameObject _owner;

	public PoolTests()
	{
		_prefab = new GameObject("Bullet");
		_owner = new GameObject("Owner");
	}

	Pool NewPool(int size, bool growable = false, bool disposable = false)
	{
		Pool pool = new Pool();
		pool.Prefab = _prefab;
		pool.PoolSize = size;
		pool.AutoGrowablePool = growable;
		pool.AutoDisposablePool = disposable;
		return pool;
	}

	[Fact]
	public void PoolHandsOutAndTakesBackInstances()
	{
		List<string> calls = new List<string>();
		Pool pool = NewPool(2);
		pool.Start(_owner, go => calls.Add("init"), go => calls.Add("on"), go => calls.Add("off"));
		// Init runs once per slot during Start, before any instance is handed out.
		Assert.Equal(new[] { "init", "init" }, calls);

		GameObject a = pool.GetInstance();
		Assert.Equal("Bullet", a.name);
		Assert.Same(_owner.transform, a.transform.parent);
		// An instance that has been handed out is expected at a y of 100000.
		Assert.Equal(100000f, a.transform.position.y, 1);
		Assert.Equal(1, pool.AvailableObjectCount);
		Assert.Contains(a, pool.ActiveInstances);

		pool.DisposeInstance(a);
		Assert.Equal(new[] { "init", "init", "on", "off" }, calls);
		Assert.Equal(2, pool.AvailableObjectCount);
		Assert.Empty(pool.ActiveInstances);
	}

	[Fact]
	public void PoolGrowsOnlyWhenAutoGrowable()
	{
		Pool growable = NewPool(2, growable: true);
		growable.Start(_owner);
		GameObject[] got = { growable.GetInstance(), growable.GetInstance(), growable.GetInstance() };
		Assert.DoesNotContain(null, got);
		// Asking for a third instance from a growable pool of 2 doubles its size to 4 and logs
		// why.
		Assert.Equal(4, growable.PoolSize);
		Assert.Contains("Since it is auto growable", Log);

		Pool fixedPool = NewPool(1);
		fixedPool.Start(_owner);
		fixedPool.GetInstance();
		// A fixed pool of 1 returns null on its second request and logs a hint to enlarge it.
		Assert.Null(fixedPool.GetInstance());
		Assert.Contains("consider increasing the size", Log);
	}

	[Fact]
	public void PoolWarnsOnForeignDoubleAndNullDispose()
	{
		List<GameObject> off = new List<GameObject>();
		Pool pool = NewPool(2);
		// Only a deactivation callback is given, so off records each time an instance really goes
		// back into the pool.
		pool.Start(_owner, null, null, off.Add);
		GameObject a = pool.GetInstance();
		pool.DisposeInstance(a);
		pool.DisposeInstance(a);
		Assert.Contains("already available", Log);
		pool.DisposeInstance(new GameObject("foreign"));
		Assert.Contains("does not exist in the pool", Log);
		pool.DisposeInstance(null);
		Assert.Contains("null instance", Log);
		Assert.Equal(2, pool.AvailableObjectCount);
		// The double, foreign and null disposes only log a warning: a went back once, and the
		// count stays at 2.
		Assert.Equal(new[] { a }, off);
	}

	[Fact]
	public void StartedPoolRefusesChanges()
	{
		Pool pool = NewPool(2);
		pool.Start(_owner);
		// Changing the size after Start is refused and logged, and the size stays at 2.
		pool.PoolSize = 8;
		Assert.Contains("modify the size of an already started pool", Log);
		Assert.Equal(2, pool.PoolSize);
	}

	[Fact]
	public void CyclicPoolReusesTheOldestWhenEmpty()
	{
		CyclicPoolWrapper cyclic = new CyclicPoolWrapper();
		SetField(cyclic, "_pool", NewPool(2));
		cyclic.Start(_owner);
		GameObject a = cyclic.GetInstance();
		GameObject b = cyclic.GetInstance();
		// With both slots out, the cyclic wrapper hands back the oldest one, a.
		Assert.Same(a, cyclic.GetInstance());

		// The oldest is now b: disposing it makes it the next one handed out.
		cyclic.DisposeInstance();
		Assert.Same(b, cyclic.GetInstance());
	}

	[Fact]
	public void OrderedPoolFollowsItsCountAndIndexer()
	{
		OrderedPoolWrapper ordered = new OrderedPoolWrapper();
		Pool pool = NewPool(3);
		SetField(ordered, "_pool", pool);
		ordered.Start(_owner);

		// Asking for 5 in use is capped at the pool size of 3. Lowering it to 1 keeps index 0 and
		// returns the other two to the pool.
		ordered.NbInUseInstance = 5;
		Assert.Equal(3, ordered.NbInUseInstance);
		GameObject first = ordered[0];
		ordered.NbInUseInstance = 1;
		Assert.Same(first, ordered[0]);
		Assert.Equal(2, pool.AvailableObjectCount);
		// Reading an index beyond the in-use count raises the count to cover it, so index 2 brings
		// it back to 3. Index 5 lies beyond a fixed pool and gives null.
		Assert.NotNull(ordered[2]);
		Assert.Equal(3, ordered.NbInUseInstance);
		Assert.Null(ordered[5]);

		OrderedPoolWrapper growing = new OrderedPoolWrapper();
		SetField(growing, "_pool", NewPool(2, growable: true));
		growing.Start(_owner);
		// A growable pool of 2 grows until index 4 exists, which makes 5 in use.
		Assert.NotNull(growing[4]);
		Assert.Equal(5, growing.NbInUseInstance);
	}

	[Fact]
	public void AutoDisposableInstanceReturnsWhenDisabled()
	{
		Pool pool = NewPool(2, disposable: true);
		// With the pool auto-disposable, disabling an instance returns it to the pool with no
		// explicit dispose.
		pool.Start(_owner, null, Pool.ActivateBasicFunction, Pool.DeactivateBasicFunction);
		GameObject a = pool.GetInstance();
		Assert.Equal(1, pool.AvailableObjectCount);

		a.SetActive(false);
		Assert.Equal(2, pool.AvailableObjectCount);
		// An explicit dispose after a get leaves the count at 2 and logs no warning.
		pool.DisposeInstance(pool.GetInstance());
		Assert.Equal(2, pool.AvailableObjectCount);
		Assert.DoesNotContain("Warning", Log);
	}

	[Fact]
	public void NGUIInstanciatorParentsUnderTheOwner()
	{
		CyclicPoolWrapper cyclic = new CyclicPoolWrapper();
		SetField(cyclic, "_pool", NewPool(1));
		_owner.transform.position = new Vector3(5, 5, 0);
		// With the NGUI instanciator, instances are parented under the owner at local zero, even
		// though the owner sits at (5, 5, 0).
		cyclic.Start(_owner, cyclic.NGUIInstanciator(), null);
		GameObject a = cyclic.GetInstance();
		Assert.Same(_owner.transform, a.transform.parent);
		Near(Vector3.zero, a.transform.localPosition);
	}
}
