// Stand-in only: calls a message method by name on a component, by reflection, private methods
// too; a method with no parameter is called even when a value is passed.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		private static readonly Dictionary<(Type, string), MethodInfo> _cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string methodName)
		{
			MethodInfo method;
			if (_cache.TryGetValue((type, methodName), out method))
				return method;
			for (Type t = type; t != null && method == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == methodName && m.GetParameters().Length <= 1)
					{
						method = m;
						break;
					}
				}
			}
			_cache[(type, methodName)] = method;
			return method;
		}

		/// <summary>Returns false when the component has no such method.</summary>
		internal static bool Call(Component target, string methodName, object value = null)
		{
			MethodInfo method = Find(target.GetType(), methodName);
			if (method == null)
				return false;
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
			object result;
			try
			{
				result = method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			if (result is System.Collections.IEnumerator && target is MonoBehaviour)
				((MonoBehaviour)target).StartCoroutine((System.Collections.IEnumerator)result);
			return true;
		}
	}
}
