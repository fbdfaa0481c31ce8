/*
 * Lazily created singleton that forwards queries for build config variables, plugin state, country
 * and the graphics config path to a platform driver; the constructor always creates
 * PlatformBridgeAndroid.
 */
namespace Valbezo
{
	public class PlatformBridge
	{
        /// <summary>
        /// Every member checks for a null driver and then returns false, null or an empty string
        /// instead of calling it.
        /// </summary>
        private IPlatformBridge _driver;
        
        private static PlatformBridge _instance = null;
		public static PlatformBridge Instance
		{
			get
			{
				// The shared instance is created on first access; the constructor is public, so
				// other instances can also exist.
				if(_instance == null)
					_instance = new PlatformBridge();
				return _instance;
			}
		}
        
		public PlatformBridge()
		{
            _driver = new PlatformBridgeAndroid();
		}
        

        
		public bool IsPluginEnabled(string sPluginName)
		{
			return _driver != null && _driver.IsPluginEnabled(sPluginName);
        }
        
        /// <summary>
        /// Use this function to retrieve variables directly defined in the platform, such as Xcode variables or Eclipse build properties.
        /// If you wish to use variables defined in the game, use BuildConfigVariables class.
        /// </summary>
        /// <param name="variableName"></param>
        /// <returns></returns>
        public string GetBuildConfigVariable(string variableName)
        {
            if(_driver != null)
			{
				return _driver.GetBuildConfigVariable(variableName);
			}
			return null;
        }

		public bool ContainsBuildConfigVariable(string variableName)
        {
            return _driver != null && _driver.ContainsBuildConfigVariable(variableName);
		}

		public string GetLocalCountry ()
		{
			if (_driver != null)
			{
				// The country is logged on every call before it is returned.
				string localCountry = _driver.GetLocalCountry ();
				UnityEngine.Debug.Log ("(Config] _driver.GetLocalCountry() "+ localCountry);
				return localCountry;
			} else {
				return string.Empty;
			}
		}
        public string QualityConfigPath
        {
            get
    		{
    			if(_driver != null){
    				return _driver.GetGraphicConfigPath();
    			}
                return null;
            }
        }
    }
}
