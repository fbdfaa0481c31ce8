using Valbezo.Game;

/// <summary>
/// The player's scores: the best one of each difficulty, kept in the save.
/// </summary>
public static class ScoreManager
{
	public static int HighScore(WaveManager.EDifficulty difficulty)
	{
		int highScore;
		UserSettings.Instance.GetStoredValue(EEnvDict.PERSITENT, "HighScore_" + difficulty, out highScore);
		return highScore;
	}
}
