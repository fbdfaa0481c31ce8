using System;
using UnityEngine;

/// <summary>
/// Starts the game as Unity would: the menu scene, frames, and the player's presses from
/// standard input, one a line: a message to the screen shown (as its button would send), or
/// Escape. After each, the screens shown and their labels are printed. Ends at the end of input
/// or when the game quits.
/// </summary>
public static class Program
{
	public static void Main()
	{
		CavemenScenes.BuildMenuScene();
		EngineLoop.RunFor(1f);
	}
}
