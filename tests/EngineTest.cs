using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of every test: a new scene on the engine stand-in, and the console kept so a test can read
// what the code logged.
public abstract class EngineTest : IDisposable
{
	private readonly StringWriter _log = new StringWriter();
	private readonly TextWriter _console = Console.Out;

	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "valbezo-tests", Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		EngineLoop.Reset();
		Console.SetOut(_log);
		Application.platform = RuntimePlatform.LinuxPlayer;
		AndroidJavaObject.Answers.Clear();
		Restart();
	}

	/// <summary>A new start of the game: the save is read anew and the SDK's singletons and statics
	/// are made again, as in a new process.</summary>
	protected void Restart()
	{
		Application.persistentDataPath = DataPath;
		foreach (Type type in typeof(ValbezoDebug).Assembly.GetTypes())
		{
			System.Reflection.FieldInfo instance = type.GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
			if (instance != null && !type.ContainsGenericParameters)
				instance.SetValue(null, null);
		}
		object popupQueue = typeof(NotificationsManager).GetField("_pendingPopups", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		popupQueue.GetType().GetMethod("Clear").Invoke(popupQueue, null);
		SetStatic(typeof(NavigationManager), "_bTransitionStarted", false);
		SetStatic(typeof(NavigationManager), "_currentScreen", null);
		SetStatic(typeof(Valbezo.Ads), "_bAutoCache", false);
		foreach (string callback in new[] { "_driver", "_callbackShowInterstitial", "_callbackCacheInterstitial", "_callbackToCheckCoins", "_currentOfferwallCoinsReceived" })
			SetStatic(typeof(ValbezoAmaAdsAndroidManager), callback, null);
		SetStatic(typeof(ValbezoGooglePlayServiceAndroidManager), "_callbackOnSignIn", null);
		SetStatic(typeof(ValbezoGooglePlayServiceAndroidManager), "_callbackOnSubmitRanking", null);
		SetStatic(typeof(ValbezoGame), "<IsInitialized>k__BackingField", false);
		SetStatic(typeof(ValbezoGame), "onInitializationDone", null);
		Valbezo.Cool.InterstitialManager.ActivateInterstitials = false;
		SetStatic(typeof(ValbezoLocManager), "_locMap", null);
		SetStatic(typeof(ValbezoLocManager), "_availableLanguage", new System.Collections.Generic.Dictionary<SystemLanguage, string>());
		SetStatic(typeof(ValbezoLocManager), "bForceLanguage", false);
		SetStatic(typeof(ValbezoGlobalTimeManager), "_fTimeFactor", 1f);
		SetStatic(typeof(ValbezoGlobalTimeManager), "_TimerList", new System.Collections.Generic.List<ValbezoTimer>());
	}

	/// <summary>What the platform's Java plug-in answers on the Android device stand-in.</summary>
	protected static void OnAndroid(string method, Func<object[], object> answer)
	{
		Application.platform = RuntimePlatform.Android;
		AndroidJavaObject.Answers["com.valbezo.platformbridge.PlatformBridgePlugin." + method] = answer;
	}

	/// <summary>The platform's plug-ins that are enabled, on the Android device stand-in.</summary>
	protected static void Plugins(params string[] names)
	{
		OnAndroid("isPluginEnabled", a => Array.IndexOf(names, a[0]) >= 0);
	}

	/// <summary>Platform variables of the platform's Java plug-in, on the Android device stand-in.</summary>
	protected static void PlatformVariables(params string[] nameValues)
	{
		OnAndroid("getBuildConfigVariable", a => { int i = Array.IndexOf(nameValues, a[0]); return i >= 0 && i % 2 == 0 ? nameValues[i + 1] : null; });
	}

	/// <summary>Runs frames until the condition holds, giving the background downloads time.</summary>
	protected static void RunUntil(Func<bool> condition, int maxFrames = 1000)
	{
		for (int i = 0; i < maxFrames && !condition(); ++i)
		{
			EngineLoop.RunFrame();
			System.Threading.Thread.Sleep(2);
		}
		Assert.True(condition(), "condition not reached");
	}

	/// <summary>A build config variable as a build would define it (null: not defined).</summary>
	protected static void BuildConfig(string name, string value)
	{
		var variables = (System.Collections.Generic.Dictionary<string, string>)typeof(BuildConfigVariables)
			.GetField("_variables", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(BuildConfigVariables.Instance);
		if (value == null)
			variables.Remove(name);
		else
			variables[name] = value;
	}

	protected static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(null, value);
	}

	public virtual void Dispose()
	{
		Console.SetOut(_console);
		EngineLoop.Reset();
	}

	protected string Log { get { return _log.ToString(); } }

	protected void ClearLog() { _log.GetStringBuilder().Clear(); }

	protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		Assert.True((expected - actual).sqrMagnitude < tolerance * tolerance, "expected " + expected + " but was " + actual);
	}

	protected static void SetField(object target, string field, object value)
	{
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
	}
}
