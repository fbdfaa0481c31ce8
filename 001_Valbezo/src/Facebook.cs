/// <summary>
/// Facebook, when the platform's plug-in com.valbezo.facebook is enabled: its driver is then
/// created and initialised.
/// </summary>
public class Facebook
{
	private static Facebook _instance = null;
	public static Facebook Instance
	{
		get
		{
			if (_instance == null)
				_instance = new Facebook();
			return _instance;
		}
	}

	private FacebookDriver _driver;

	private Facebook()
	{
		if (IsEnabled())
		{
			_driver = new FacebookAndroid();
			_driver.Initialize();
		}
	}

	public bool IsEnabled()
	{
		return Valbezo.PlatformBridge.Instance.IsPluginEnabled("com.valbezo.facebook");
	}
}
