// Stand-in for Unity's AndroidJavaClass: static calls of a Java class on a device with no Java
// plug-ins (see AndroidJavaObject). CallStatic<AndroidJavaObject> gives an object of the class
// whose calls do the same.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			object result = Invoke(methodName, args);
			if (result == null && typeof(T) == typeof(AndroidJavaObject))
				result = new AndroidJavaObject(_className);
			return Convert<T>(result);
		}
	}
}
