/*
 * Checks PlatformBridge in its two modes. Off Android, every query answers false, null or an empty
 * string. On Android, each query is forwarded to the plugin and its answer is returned unchanged.
 * OnAndroid sets the answer for one plugin method, and PlatformVariables supplies build config
 * values.
 */
using UnityEngine;
using Valbezo;
using Xunit;

public class PlatformBridgeTests : EngineTest
{
	[Fact]
	public void OffAndroidNothingIsEnabled()
	{
		PlatformBridge bridge = PlatformBridge.Instance;
		Assert.False(bridge.IsPluginEnabled("com.valbezo.ads"));
		Assert.Null(bridge.GetBuildConfigVariable("valbezo.application.type"));
		Assert.False(bridge.ContainsBuildConfigVariable("valbezo.application.type"));
		Assert.Equal(string.Empty, bridge.GetLocalCountry());
		Assert.Null(bridge.QualityConfigPath);
	}

	[Fact]
	public void OnAndroidThePlugInAnswers()
	{
		// The answer is true only for the ads plugin, so any other plugin name reads as disabled.
		OnAndroid("isPluginEnabled", a => (string)a[0] == "com.valbezo.ads");
		OnAndroid("containsBuildConfigVariable", a => (string)a[0] == "valbezo.application.type");
		OnAndroid("getLocalCountry", a => "FR");
		OnAndroid("getGraphicConfigPath", a => "/sdcard/quality.xml");
		PlatformVariables("valbezo.application.type", "premium");

		PlatformBridge bridge = PlatformBridge.Instance;
		Assert.True(bridge.IsPluginEnabled("com.valbezo.ads"));
		Assert.False(bridge.IsPluginEnabled("com.valbezo.facebook"));
		Assert.Equal("premium", bridge.GetBuildConfigVariable("valbezo.application.type"));
		Assert.True(bridge.ContainsBuildConfigVariable("valbezo.application.type"));
		Assert.Equal("FR", bridge.GetLocalCountry());
		Assert.Equal("/sdcard/quality.xml", bridge.QualityConfigPath);
	}
}
