/*
 * Parses a Resources text asset of name=value lines into a dictionary on first use of Instance.
 * Every typed getter reads through GetVariable and gives false, or the caller's default, when a
 * name is absent or does not parse.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The variables defined in the game (Resources/BuildConfigVariables, one name=value a line), read
/// once. For variables defined by the platform, use PlatformBridge.
/// </summary>
public class BuildConfigVariables
{
	private static BuildConfigVariables _instance = null;
	public static BuildConfigVariables Instance
	{
		get
		{
			if (_instance == null)
				_instance = new BuildConfigVariables();
			return _instance;
		}
	}

	private Dictionary<string, string> _variables = new Dictionary<string, string>();

	private BuildConfigVariables()
	{
		TextAsset asset = (TextAsset)Resources.Load("BuildConfigVariables");
		if (asset == null)
		{
			ValbezoDebug.LogError("[BuildConfigVariables] Resources/BuildConfigVariables not found");
			return;
		}

		foreach (string line in asset.text.Split('\n'))
		{
			int separator = line.IndexOf('=');
			// separator > 0 skips lines with no '=' and lines whose name would be empty. Only the
			// first '=' splits, so "a=b=c" maps a to "b=c". Trim also strips the '\r' of CRLF line
			// ends, and a repeated name keeps its last value.
			if (separator > 0)
				_variables[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
		}
	}

	public string this[string variableName]
	{
		get { return GetVariable(variableName); }
	}

	public bool ContainsVariable(string variableName)
	{
		return _variables.ContainsKey(variableName);
	}

	/// <summary>
	/// Null when the variable is not defined.
	/// </summary>
	public string GetVariable(string variableName)
	{
		string value;
		return _variables.TryGetValue(variableName, out value) ? value : null;
	}

	public bool GetVariableAsBool(string variableName)
	{
		// Only the exact text "true" counts; "True", "1" or an undefined name give false.
		return GetVariable(variableName) == "true";
	}

	public float GetVariableAsFloat(string variableName, float defaultValue)
	{
		float value;
		// The invariant culture makes "2.5" parse the same on every device locale.
		return float.TryParse(GetVariable(variableName), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public int GetVariableAsInteger(string variableName, int defaultValue)
	{
		int value;
		return int.TryParse(GetVariable(variableName), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}
}
