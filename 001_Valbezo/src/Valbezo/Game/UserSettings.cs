namespace Valbezo.Game {

    using System.Collections.Generic;

    /// <summary>
    /// The player's stored values, one dictionary per EEnvDict, loaded from the save on first use.
    /// Synchronize saves every dictionary but TEMPORARY.
    /// </summary>
    public class UserSettings {

        private static UserSettings _instance = null;
        public static UserSettings Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new UserSettings();
                return _instance;
            }
        }

        private Dictionary<EEnvDict, Dictionary<string, object>> _values = new Dictionary<EEnvDict, Dictionary<string, object>>();

        private UserSettings()
        {
            UserSettingsSerialization.Load(ref _values);
        }

        /// <summary>
        /// False, with the default value, when nothing of type T is stored under the key.
        /// </summary>
        public bool GetStoredValue<T>(EEnvDict dict, string key, out T value)
        {
            Dictionary<string, object> values;
            object stored;
            if (_values.TryGetValue(dict, out values) && values.TryGetValue(key, out stored) && stored is T)
            {
                value = (T)stored;
                return true;
            }
            value = default(T);
            return false;
        }

        public void SetStoredValue<T>(EEnvDict dict, string key, T value)
        {
            if (!_values.ContainsKey(dict))
                _values[dict] = new Dictionary<string, object>();
            _values[dict][key] = value;
        }

        public ESaveValbezoError Synchronize()
        {
            Dictionary<EEnvDict, Dictionary<string, object>> saved = new Dictionary<EEnvDict, Dictionary<string, object>>(_values);
            saved.Remove(EEnvDict.TEMPORARY);
            return UserSettingsSerialization.Save(saved);
        }
    }
}
