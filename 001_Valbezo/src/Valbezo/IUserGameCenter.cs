/*
 * Initialises a game-center service from a config, reports the outcome through a callback, and
 * tells whether the user is signed in.
 */
using System;

namespace Valbezo
{
	public interface IUserGameCenter
	{
		void Initialize(IUserGameCenterConfig config, Action<EUserGameCenterResult> completionCallback);
		bool IsSignedIn();
	}
}
