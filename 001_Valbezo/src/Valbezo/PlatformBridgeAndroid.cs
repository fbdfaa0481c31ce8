using UnityEngine;

namespace Valbezo
{
	/// <summary>
	/// JNI bridge to the platform's Java plug-in singleton. Off Android there is no plug-in:
	/// no plug-in is enabled, no variable is defined, the country is empty and the graphic config
	/// path null.
	/// </summary>
	public class PlatformBridgeAndroid : IPlatformBridge
	{
		private AndroidJavaObject _platformPlugin;

		public PlatformBridgeAndroid()
		{
			if (Application.platform != RuntimePlatform.Android)
				return;

			// Getting singleton object
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.valbezo.platformbridge.PlatformBridgePlugin")) {
				_platformPlugin = javaClass.CallStatic<AndroidJavaObject>("instance");
			}
		}

		public bool IsPluginEnabled(string sPluginName)
		{
			return _platformPlugin != null && _platformPlugin.Call<bool>("isPluginEnabled", sPluginName);
		}

		public string GetBuildConfigVariable(string variableName)
		{
			if (_platformPlugin == null)
				return null;

			return _platformPlugin.Call<string>("getBuildConfigVariable", variableName);
		}

		public bool ContainsBuildConfigVariable(string variableName)
		{
			return _platformPlugin != null && _platformPlugin.Call<bool>("containsBuildConfigVariable", variableName);
		}

		public string GetLocalCountry()
		{
			if (_platformPlugin == null)
				return string.Empty;

			return _platformPlugin.Call<string>("getLocalCountry");
		}

		public string GetGraphicConfigPath()
		{
			if (_platformPlugin == null)
				return null;

			return _platformPlugin.Call<string>("getGraphicConfigPath");
		}
	}
}
