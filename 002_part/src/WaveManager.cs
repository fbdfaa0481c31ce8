/// <summary>
/// The waves of a level, by difficulty.
/// </summary>
public class WaveManager
{
	public enum EDifficulty
	{
		E_DIFFICULTY_EASY,
		E_DIFFICULTY_NORMAL,
		E_DIFFICULTY_HARD
	}
}
