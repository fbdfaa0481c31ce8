// Stand-in for the Chartboost ad network's plug-in: see StandInInterstitialProvider. Its back-key
// handler is recorded in Calls.
public class Chartboost : StandInInterstitialProvider
{
	private static Chartboost _instance = null;
	public static Chartboost Instance
	{
		get
		{
			if (_instance == null)
				_instance = new Chartboost();
			return _instance;
		}
	}

	public void OnBackPressed() { Calls.Add("OnBackPressed"); }
}
