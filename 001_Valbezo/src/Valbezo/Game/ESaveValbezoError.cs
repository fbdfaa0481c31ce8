/*
 * Error codes for saving, one of them for a missing file.
 */
namespace Valbezo.Game
{
	public enum ESaveValbezoError
	{
		NoError,
		UnknowError,
		FileNotExist
	}
}
