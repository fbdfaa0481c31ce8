using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Starts the game as Unity would: the loader scene, then the first game scene it loads; frames;
/// and the player's presses from standard input, one a line. A line is a message to the screen
/// shown (as its button would send it), "Object.Message" for a named object, or Escape (the back
/// key). After each, the screens shown and their labels are printed. It ends at the end of input
/// or when the game quits. The engine's log goes to standard error, as a player's log would.
/// </summary>
public static class Program
{
	public static void Main()
	{
		TextWriter screen = Console.Out;
		Console.SetOut(Console.Error);
		Run(Console.In, screen);
	}

	public static void Run(TextReader input, TextWriter output)
	{
		Application.scenes[BuildConfigVariables.Instance.GetVariable("valbezo.game.firstScene")] = () => CavemenScenes.BuildMenuScene();
		CavemenScenes.BuildLoaderScene();
		Settle();
		Print(output);
		string line;
		while (!Application.quitCalled && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
				continue;
			output.WriteLine("> " + line);
			Press(line, output);
			Settle();
			Print(output);
		}
		if (Application.quitCalled)
			output.WriteLine("The game has quit.");
	}

	/// <summary>Frames enough for switches and tweens to end, and for the downloads and scene
	/// loads going on (ten seconds at most).</summary>
	static void Settle()
	{
		System.Diagnostics.Stopwatch time = System.Diagnostics.Stopwatch.StartNew();
		for (int frame = 0; frame < 60 || (EngineLoop.Busy && time.Elapsed.TotalSeconds < 10); ++frame)
		{
			EngineLoop.RunFrame();
			System.Threading.Thread.Sleep(2);
		}
	}

	static void Press(string line, TextWriter output)
	{
		if (line == "Escape")
		{
			Input.Press(KeyCode.Escape);
			return;
		}
		int dot = line.IndexOf('.');
		GameObject target = dot > 0 ? GameObject.Find(line.Substring(0, dot)) : ScreenShown();
		if (target == null)
			output.WriteLine("Nothing to press.");
		else
		{
			try
			{
				target.SendMessage(line.Substring(dot + 1));
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}
	}

	/// <summary>The popup shown, else the loader while it is there, else the current screen.</summary>
	static GameObject ScreenShown()
	{
		AbstractValbezoPopup popup = (AbstractValbezoPopup)Object.FindObjectOfType(typeof(AbstractValbezoPopup));
		if (popup != null)
			return popup.gameObject;
		Loader loader = (Loader)Object.FindObjectOfType(typeof(Loader));
		if (loader != null)
			return loader.gameObject;
		UIPanel current = NavigationManager.CurrentScreen;
		return current != null && current.gameObject.activeInHierarchy ? current.gameObject : CavemenSingleton.MainMenuCavemenScreen.gameObject;
	}

	/// <summary>Each screen shown (a panel under a UI root, a popup, the loader) with its labels.</summary>
	static void Print(TextWriter output)
	{
		foreach (MonoBehaviour shown in Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>())
		{
			bool isScreen = shown is AbstractValbezoPopup || shown is Loader
				|| (shown is UIPanel && shown.transform.parent != null && shown.transform.parent.GetComponent<UIRoot>() != null);
			if (!isScreen)
				continue;
			StringBuilder labels = new StringBuilder();
			foreach (UILabel label in shown.GetComponentsInChildren<UILabel>().Where(l => !string.IsNullOrEmpty(l.text)))
				labels.Append(" | " + label.name + ": " + label.text);
			output.WriteLine("[" + shown.name + "]" + labels);
		}
	}
}
