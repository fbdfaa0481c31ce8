// Stand-in for Unity's UnityEngine.Object: destroyed objects equal null and test false.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;
		private string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a._destroyed;
			bool bNull = (object)b == null || b._destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		/// <summary>
		/// Compares references only, so a destroyed object never equals null here, unlike Unity's
		/// Equals, which treats it as null.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>Destroyed at the end of the frame, as in Unity.</summary>
		public static void Destroy(Object obj)
		{
			if (obj != null)
				EngineLoop.QueueDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
				go._keptOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			Component component = original as Component;
			// Unity copies any Object; here anything but a GameObject or Component fails this
			// cast.
			GameObject source = component != null ? component.gameObject : (GameObject)original;
			GameObject copy = source.CloneTree(null);
			if (component == null)
				return copy;
			return copy._components[source._components.IndexOf(component)];
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (GameObject go in EngineLoop.Objects)
				if (go.activeInHierarchy)
					found.AddRange(go._components.Where(type.IsInstanceOfType));
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; ++i)
				result[i] = found[i];
			return result;
		}

		internal Object ShallowCopy()
		{
			return (Object)MemberwiseClone();
		}
	}
}
