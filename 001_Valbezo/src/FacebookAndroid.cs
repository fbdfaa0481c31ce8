/*
 * Forwards Facebook calls from Unity through JNI to a Java plugin singleton on Android. Initialize
 * has to run first: it fetches the singleton into _facebookPlugin, and the other methods check
 * that field or the platform before forwarding a call. Dialog and graph requests turn a C#
 * dictionary into an android.os.Bundle through ParametersToBundle. Byte arrays go in as byte
 * arrays and every other value goes in as its ToString text. Graph results are read back later by
 * the same id through GetRequestResult.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookAndroid : FacebookDriver
{
	/// <summary>
	/// Stays null until Initialize runs on Android. While it is null, the null-checked methods do
	/// nothing or return defaults.
	/// </summary>
	private AndroidJavaObject _facebookPlugin;

	#region FacebookDriver implementation
	
	public void Initialize ()
	{
		// On other platforms the field is never set, so the null-checked methods below do nothing
		// there.
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		// Getting singleton object
		using (AndroidJavaClass javaClass = new AndroidJavaClass("com.valbezo.facebook.FacebookPlugin")) {
			_facebookPlugin = javaClass.CallStatic<AndroidJavaObject>("instance");
		}
		
		// Calling initialize method
		_facebookPlugin.Call("initialize");
	}
	
	/// <summary>
	/// Checks only the platform and not the field, so on Android Initialize must already have run.
	/// </summary>
	public void RequestNewReadPermissions(string[] permissions, int id)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		_facebookPlugin.Call("requestNewReadPermissions", permissions, id);
	}
	
	public void RequestNewPublishPermissions(string[] permissions, int id)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		_facebookPlugin.Call("requestNewPublishPermissions", permissions, id);
	}
	
	public bool IsSessionValid()
	{
		if (_facebookPlugin == null)
			return false;
		
		return (_facebookPlugin.Call<bool>("isSessionValid"));
	}
	
	public string GetAccessToken()
	{
		if (_facebookPlugin == null)
			return string.Empty;
		
		return (_facebookPlugin.Call<string>("getSessionToken"));
	}

	/// <summary>
	/// The Java side returns the value as text, and it is parsed here into a long.
	/// </summary>
	public long GetExpirationDate ()
	{
		if (_facebookPlugin == null)
			return 0;

		string ExpirationDateStr = _facebookPlugin.Call<string>("getExpirationDate");

		long ExpirationDateLong = 0;

		// TryParse leaves 0 when the string is null or not an integer. For example, "12345" gives
		// 12345 and "abc" gives 0.
		long.TryParse (ExpirationDateStr, out ExpirationDateLong);

		return ExpirationDateLong;
	}
	
	public void Login()
	{
		if (_facebookPlugin == null)
			return;
		
		_facebookPlugin.Call("login");
	}

	public void Logout()
	{
		if (_facebookPlugin == null)
			return;
		
		_facebookPlugin.Call("logout");
	}
	
	public void ShowDialog(string dialogType, Dictionary<string, object> parameters)
	{
		if (_facebookPlugin == null)
			return;
		
		// The using block releases the Java Bundle reference once showDialog returns.
		using (AndroidJavaObject paramsBundle = new AndroidJavaObject("android.os.Bundle")) {
			
			ParametersToBundle(paramsBundle, parameters);
			
			_facebookPlugin.Call("showDialog", dialogType, paramsBundle);
		}
	}
	
	public void GraphRequest(string graphPath, string httpMethod, Dictionary<string, object> parameters, int id)
	{
		if (_facebookPlugin == null)
			return;
		
		using (AndroidJavaObject paramsBundle = new AndroidJavaObject("android.os.Bundle")) {
			
			ParametersToBundle(paramsBundle, parameters);
			
			_facebookPlugin.Call("graphRequest", graphPath, httpMethod, paramsBundle, id);
		}
	}

	/// <summary>
	/// Fills the bundle in place. A null dictionary leaves it empty. The method IDs come from the
	/// JNI signatures of putString(String, String) and putByteArray(String, byte[]) and are looked
	/// up again on every call.
	/// </summary>
	private void ParametersToBundle(AndroidJavaObject bundle, Dictionary<string, object> parameters)
	{
		if (parameters != null) {
			
			ValbezoDebug.Log("Transmiting parameters ...");

			var setStringMethodId = AndroidJNI.GetMethodID(bundle.GetRawClass(), "putString", "(Ljava/lang/String;Ljava/lang/String;)V");
			var setByteArrayMethodId = AndroidJNI.GetMethodID(bundle.GetRawClass(), "putByteArray", "(Ljava/lang/String;[B)V");
			// One args array is reused for all entries, and both slots are overwritten on each
			// pass; each pass releases the Java strings and JNI arguments it made.
			object[] args = new object[2];

			foreach (KeyValuePair<string,object> entry in parameters) {

				// put the key in the arg list
				args[0] = new AndroidJavaObject("java.lang.String", entry.Key);
				
				if (entry.Value is byte[]) {
					
					ValbezoDebug.Log("Transforming to a byte array of length : " + ((byte[])entry.Value).Length);

					// CreateJNIArgArray turns the byte[] into a Java array, and DeleteJNIArgArray
					// releases it after the put.
					args[1] = (byte[])entry.Value;
					jvalue[] jniArgs = AndroidJNIHelper.CreateJNIArgArray(args);
					AndroidJNI.CallVoidMethod(bundle.GetRawObject(), setByteArrayMethodId, jniArgs);
					AndroidJNIHelper.DeleteJNIArgArray(args, jniArgs);
					
				} else {
					
					ValbezoDebug.Log("Transforming to String ...");

					// Any non-byte[] value is stored as its ToString text, so 42 becomes "42". A
					// null value throws here.
					args[1] = new AndroidJavaObject("java.lang.String", entry.Value.ToString());
					jvalue[] jniArgs = AndroidJNIHelper.CreateJNIArgArray(args);
					AndroidJNI.CallVoidMethod(bundle.GetRawObject(), setStringMethodId, jniArgs);
					AndroidJNIHelper.DeleteJNIArgArray(args, jniArgs);
					((AndroidJavaObject)args[1]).Dispose();
				}
				((AndroidJavaObject)args[0]).Dispose();
			}
		}
	}
	
	/// <summary>
	/// Returns whatever the plugin holds for the id given to GraphRequest, or an empty string
	/// before Initialize.
	/// </summary>
	public string GetRequestResult(int id)
	{
		if (_facebookPlugin == null)
			return string.Empty;
		
		return _facebookPlugin.Call<string>("getRequestResult", id);
	}

	#endregion
}
