// Stand-in for Unity's AndroidJNI and AndroidJNIHelper: raw JNI calls, on a device with no Java
// plug-ins, reach the stand-in AndroidJavaObject that a handle names (see AndroidJavaObject).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		private static readonly List<object> _handles = new List<object> { null };

		internal static IntPtr Register(object o)
		{
			_handles.Add(o);
			return new IntPtr(_handles.Count - 1);
		}

		public static IntPtr GetMethodID(IntPtr clazz, string name, string sig)
		{
			return Register(name);
		}

		public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			object[] values = Array.ConvertAll(args, a => a.l == IntPtr.Zero ? a.obj : _handles[a.l.ToInt32()]);
			((AndroidJavaObject)_handles[obj.ToInt32()]).Invoke((string)_handles[methodID.ToInt32()], values);
		}
	}

	public static class AndroidJNIHelper
	{
		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			return Array.ConvertAll(args, a => a is AndroidJavaObject ? new jvalue { l = ((AndroidJavaObject)a).GetRawObject() } : new jvalue { obj = a });
		}

		/// <summary>There is no Java heap here: the arguments hold no reference to release.</summary>
		public static void DeleteJNIArgArray(object[] args, jvalue[] jniArgs) { }
	}

	public struct jvalue
	{
		public IntPtr l;
		/// <summary>Stand-in only: a value that is not a Java object (an array), kept as it is.</summary>
		internal object obj;
	}
}
