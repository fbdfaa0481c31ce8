/*
 * Signs the user in with an asynchronous result, signs out, and gives the player's name.
 */
using System;

namespace Valbezo
{
	public interface IUserSignIn
	{
		void SignIn(Action<EUserGameCenterResult> completionCallback);
		void SignOut();
		string GetPlayerName();
	}
}
