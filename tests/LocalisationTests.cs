/*
 * Checks the localisation lookup against the shipped English text. Known keys resolve, unknown
 * keys come back unchanged, and forcing a language raises the preloading event and then the GUI
 * event. A label bound to a key follows each reload. The third test rewrites the language list
 * file and the UI culture for its run, then puts both back in finally so later tests see the
 * shipped data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class LocalisationTests : EngineTest
{
	[Fact]
	public void ShippedEnglishTextIsFound()
	{
		Assert.Equal("Loading...", ValbezoLocManager.GetLocalisation("Loader_Description"));
		// An unknown key is returned as it was asked for, so an entry with no text shows its key
		// rather than failing.
		Assert.Equal("No_Such_Key", ValbezoLocManager.GetLocalisation("No_Such_Key"));
		Assert.Equal(string.Empty, ValbezoLocManager.GetLocalisation(string.Empty));
		// With the shipped data, English is the only language listed for display.
		Assert.Equal(new[] { SystemLanguage.English }, ValbezoLocManager._listLanguagesDisplayed);
	}

	[Fact]
	public void ForcingALanguageReloadsAndALabelFollows()
	{
		GameObject go = new GameObject("Label");
		UILabel label = go.AddComponent<UILabel>();
		UILabelValbezo loc = go.AddComponent<UILabelValbezo>();
		loc.KeyLoc = "ExitGameConfirmPopup_Title";
		Assert.Equal("Quit", label.text);

		List<string> events = new List<string>();
		// The handlers are kept in locals so the very same delegates can be removed in finally;
		// writing the lambda again would make a new delegate that -= does not match.
		ValbezoLocManager.LanguageHasChanged preloading = () => events.Add("preloading");
		ValbezoLocManager.LanguageHasChanged gui = () => events.Add("gui");
		ValbezoLocManager.EventLanguageHasChangedForPreloading += preloading;
		ValbezoLocManager.EventLanguageHasChangedForGUI += gui;
		try
		{
			// The text is overwritten first, so reading "Quit" afterwards proves the reload
			// rewrote the label rather than leaving it untouched.
			label.text = "changed";
			// French is not shipped: English stays, and everything is told.
			ValbezoLocManager.ForceCurrentLanguage(SystemLanguage.French, true);
		}
		finally
		{
			ValbezoLocManager.EventLanguageHasChangedForPreloading -= preloading;
			ValbezoLocManager.EventLanguageHasChangedForGUI -= gui;
		}
		Assert.Equal(new[] { "preloading", "gui" }, events);
		// The requested language and the loaded text's suffix are checked separately: the first
		// follows the request, the second follows what was actually loaded.
		Assert.Equal(SystemLanguage.French, ValbezoLocManager.GetActualLanguage());
		Assert.Equal("ENG", ValbezoLocManager.GetSuffix());
		Assert.Equal("Quit", label.text);

		label.text = "42%";
		// With the key cleared, the label is expected to keep whatever text was last set on it.
		loc.KeyLoc = string.Empty;
		Assert.Equal("42%", label.text);
	}

	[Fact]
	public void ADeviceLanguageListedWithoutItsTextShowsTheKeys()
	{
		string languages = Path.Combine(AppContext.BaseDirectory, "Resources", "Loc", "AvailableLanguages.xml");
		string shipped = File.ReadAllText(languages);
		CultureInfo culture = CultureInfo.CurrentUICulture;
		// FRE is listed beside ENG so that the fr-FR culture set below matches a listed language.
		File.WriteAllText(languages, "<languages>\n\t<lang name=\"ENG\"/>\n\t<lang name=\"FRE\"/>\n</languages>\n");
		CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
		try
		{
			// Added before any lookup: the device's language is the one loaded, and its text is missing.
			ValbezoLocManager.AddEntry("Player_Name", "Ugg");
			Assert.Equal("FRE", ValbezoLocManager.GetSuffix());
			Assert.Equal("Ugg", ValbezoLocManager.GetLocalisation("Player_Name"));
			Assert.Equal("Loader_Description", ValbezoLocManager.GetLocalisation("Loader_Description"));
		}
		finally
		{
			File.WriteAllText(languages, shipped);
			CultureInfo.CurrentUICulture = culture;
		}
	}
}
