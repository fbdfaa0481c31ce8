// Stand-in for Unity's GameObject: components, activation (Awake/OnEnable/OnDisable), messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		private bool _activeSelf = true;
		internal bool _keptOnLoad;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			EngineLoop.Objects.Add(this);
		}

		public Transform transform { get { return (Transform)_components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component
		{
			T component = (T)Activator.CreateInstance(typeof(T), true);
			Attach(component);
			if (component is MonoBehaviour && activeInHierarchy)
				((MonoBehaviour)(object)component).Activate();
			return component;
		}

		private void Attach(Component component)
		{
			component._gameObject = this;
			_components.Add(component);
		}

		/// <summary>The active object of that name.</summary>
		public static GameObject Find(string name)
		{
			// Unlike Unity's GameObject.Find, a name containing '/' is matched as one whole name,
			// not as a path through the hierarchy.
			return EngineLoop.Objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public T GetComponent<T>()
		{
			return _components.OfType<T>().FirstOrDefault();
		}

		/// <summary>The first T on this object or its active descendants, depth first.</summary>
		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		/// <summary>Each T on this object and its active descendants, depth first.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			CollectInChildren(found);
			return found.ToArray();
		}

		private void CollectInChildren<T>(List<T> found)
		{
			if (!activeInHierarchy)
				return;
			found.AddRange(_components.OfType<T>());
			foreach (Transform child in transform._children)
				child.gameObject.CollectInChildren(found);
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (was != activeInHierarchy)
				PropagateActivation(!was);
		}

		internal void PropagateActivation(bool active)
		{
			foreach (MonoBehaviour behaviour in _components.OfType<MonoBehaviour>().ToList())
			{
				if (active)
					behaviour.Activate();
				else
					behaviour.Deactivate();
			}
			foreach (Transform child in transform._children.ToList())
				if (child.gameObject._activeSelf)
					child.gameObject.PropagateActivation(active);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (MonoBehaviour behaviour in _components.OfType<MonoBehaviour>().ToList())
					received |= Messages.Call(behaviour, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>Copies this object, its children and their components (fields copied, references
		/// inside the copied hierarchy pointing at the copies), as Unity's Instantiate.</summary>
		internal GameObject CloneTree(Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneInto(parent, map);
			foreach (Object o in map.Values)
				if (o is Component)
					foreach (FieldInfo field in AllFields(o.GetType()))
					{
						// Only fields holding an Object directly are remapped to the copies.
						// References inside arrays or lists keep pointing at the originals, where
						// Unity's Instantiate remaps serialized ones too.
						Object value = field.GetValue(o) as Object;
						Object mapped;
						if ((object)value != null && map.TryGetValue(value, out mapped))
							field.SetValue(o, mapped);
					}
			if (copy.activeInHierarchy)
				copy.PropagateActivation(true);
			return copy;
		}

		private GameObject CloneInto(Transform parent, Dictionary<Object, Object> map)
		{
			// The copy keeps the original's name, whereas Unity's Instantiate gives the root copy
			// a "(Clone)" suffix.
			GameObject copy = new GameObject(name);
			copy._activeSelf = _activeSelf;
			map[this] = copy;
			Transform t = copy.transform;
			t.localPosition = transform.localPosition;
			t.localRotation = transform.localRotation;
			t.localScale = transform.localScale;
			t.SetParentRaw(parent);
			map[transform] = t;
			foreach (Component component in _components.Skip(1))
			{
				Component c = (Component)component.ShallowCopy();
				if (c is MonoBehaviour)
					((MonoBehaviour)c).ResetState();
				copy.Attach(c);
				map[component] = c;
			}
			foreach (Transform child in transform._children)
				child.gameObject.CloneInto(t, map);
			return copy;
		}

		private static IEnumerable<FieldInfo> AllFields(Type type)
		{
			for (Type t = type; t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}
	}
}
