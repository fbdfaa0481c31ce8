// Stand-in only: the frame driver that Unity's player loop is. A host or a test calls RunFrame to
// run one frame: Start before a component's first Update, Update on enabled components of active
// objects, coroutine steps, then the destroys asked for in the frame (OnDisable, OnDestroy).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		private static readonly List<Object> _toDestroy = new List<Object>();
		internal static readonly List<KeyValuePair<string, AsyncOperation>> SceneLoads = new List<KeyValuePair<string, AsyncOperation>>();

		/// <summary>Stand-in only: runs one frame of deltaTime seconds.</summary>
		public static void RunFrame(float deltaTime = 1f / 60f)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.BeginFrame();
			StepSceneLoads();
			List<MonoBehaviour> behaviours = Objects.Where(go => go.activeInHierarchy)
				.SelectMany(go => go._components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in behaviours)
				if (!b._started && IsRunning(b))
				{
					b._started = true;
					Logged(() => Messages.Call(b, "Start"));
				}
			foreach (MonoBehaviour b in behaviours)
				if (b._started && IsRunning(b))
					Logged(() => Messages.Call(b, "Update"));
			foreach (Coroutine c in Coroutines.ToList())
				Logged(() => { try { c.Step(); } catch { c._done = true; throw; } return true; });
			Coroutines.RemoveAll(c => c._done);
			FlushDestroys();
		}

		/// <summary>Stand-in only: whether a coroutine waits for a download or a scene is loading,
		/// so a host runs more frames.</summary>
		public static bool Busy
		{
			get { return SceneLoads.Count > 0 || Coroutines.Any(c => c.Waiting); }
		}

		/// <summary>Stand-in only: runs frames until seconds have passed.</summary>
		public static void RunFor(float seconds, float deltaTime = 1f / 60f)
		{
			for (float t = 0; t < seconds - 1e-5f; t += deltaTime)
				RunFrame(deltaTime);
		}

		/// <summary>Stand-in only: destroys every object at once and sets the clock back, for a new run.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Objects.ToList())
				if (go.transform.parent == null)
					DestroyNow(go);
			Objects.Clear();
			Coroutines.Clear();
			SceneLoads.Clear();
			Application.scenes.Clear();
			Application.loadedLevelName = null;
			_toDestroy.Clear();
			Time.time = 0;
			Time.deltaTime = 0;
			Gizmos.Reset();
			Application.quitCalled = false;
			AGSClient.Reset();
			AssetBundle.Loaded.Clear();
		}

		/// <summary>Stand-in only: the application is paused or resumed; every behaviour gets OnApplicationPause.</summary>
		public static void SendApplicationPause(bool paused)
		{
			foreach (GameObject go in Objects.Where(o => o.activeInHierarchy).ToList())
				foreach (MonoBehaviour b in go._components.OfType<MonoBehaviour>().ToList())
					Messages.Call(b, "OnApplicationPause", paused);
		}

		private static void StepSceneLoads()
		{
			foreach (KeyValuePair<string, AsyncOperation> load in SceneLoads.ToList())
			{
				AsyncOperation operation = load.Value;
				if (operation.progress < 0.5f)
				{
					operation.progress = 0.5f;
					continue;
				}
				SceneLoads.Remove(load);
				System.Action build;
				if (!Application.scenes.TryGetValue(load.Key, out build))
				{
					// As Unity does, a level not in the build is logged and the current scene stays.
					Debug.LogError("Level '" + load.Key + "' couldn't be loaded because it has not been added to the build settings.");
					continue;
				}
				foreach (GameObject go in Objects.Where(o => o.transform.parent == null && !o._keptOnLoad).ToList())
					DestroyNow(go);
				build();
				Application.loadedLevelName = load.Key;
				operation.progress = 1f;
				operation.isDone = true;
			}
		}

		/// <summary>As in Unity, an exception in one script is logged and the frame goes on.</summary>
		private static void Logged(System.Func<bool> call)
		{
			try
			{
				call();
			}
			catch (System.Exception e)
			{
				Debug.LogError(e);
			}
		}

		private static bool IsRunning(MonoBehaviour b)
		{
			return !b._destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		internal static void QueueDestroy(Object obj)
		{
			_toDestroy.Add(obj);
		}

		private static void FlushDestroys()
		{
			while (_toDestroy.Count > 0)
			{
				Object obj = _toDestroy[0];
				_toDestroy.RemoveAt(0);
				if (!obj._destroyed)
					DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform._children.ToList())
					DestroyNow(child.gameObject);
				foreach (Component c in go._components.ToList())
					DestroyComponent(c);
				go.transform.SetParentRaw(null);
				Objects.Remove(go);
			}
			else if (obj is Component)
			{
				DestroyComponent((Component)obj);
				((Component)obj).gameObject._components.Remove((Component)obj);
			}
			obj._destroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b._destroyed)
			{
				b.Deactivate();
				if (b._awoken)
					Messages.Call(b, "OnDestroy");
			}
			c._destroyed = true;
		}
	}
}
