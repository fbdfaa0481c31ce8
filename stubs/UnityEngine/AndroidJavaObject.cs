// Stand-in for Unity's AndroidJavaObject: a device with no Java plug-ins. Each call is logged with
// Debug.Log and answers the default of its type, unless a test has set what that Java method
// answers in Answers (stand-in only).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Stand-in only: what a Java method answers, keyed "class.method"; set only by tests.</summary>
		public static readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();

		internal readonly string _className;
		private readonly IntPtr _handle;
		private readonly string _description;

		public AndroidJavaObject(string className, params object[] args)
		{
			_className = className;
			_handle = AndroidJNI.Register(this);
			_description = className + "(" + Describe(args) + ")";
			Debug.Log("[Android] new " + _description);
		}

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }

		public T Call<T>(string methodName, params object[] args) { return Convert<T>(Invoke(methodName, args)); }

		public IntPtr GetRawClass() { return _handle; }
		public IntPtr GetRawObject() { return _handle; }

		public void Dispose() { }

		public override string ToString() { return _description; }

		internal object Invoke(string methodName, object[] args)
		{
			Debug.Log("[Android] " + _className + "." + methodName + "(" + Describe(args) + ")");
			Func<object[], object> answer;
			return Answers.TryGetValue(_className + "." + methodName, out answer) ? answer(args) : null;
		}

		internal static T Convert<T>(object value)
		{
			return value == null ? default(T) : (T)value;
		}

		private static string Describe(object[] args)
		{
			return args == null ? "" : string.Join(", ", args.Select(a => a is Array ? "[" + string.Join(", ", ((Array)a).Cast<object>()) + "]" : (a == null ? "null" : a.ToString())));
		}
	}
}
