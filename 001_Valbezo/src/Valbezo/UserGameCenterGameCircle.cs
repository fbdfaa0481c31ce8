/*
 * Maps the game-center interfaces onto the GameCircle clients AGSAchievementsClient and
 * AGSLeaderboardsClient. Initialization goes through the shared GameCircleSingleton, and the other
 * operations check its IsInitialized flag before doing anything. Integer achievement and
 * leaderboard ids index arrays in the config to get GameCircle ids. Unlock failures reach only the
 * log. Score submission returns Success once the request is sent and reports the real outcome
 * later through completionCallback, using one-shot event handlers.
 */
using System;
using UnityEngine;

namespace Valbezo
{
	public class UserGameCenterGameCircle : IUserGameCenter, IUserSystemUI, IUserAchievementWriter, IUserRankingWriter
	{
		public UserGameCenterGameCircle()
		{
		}

		public void Initialize(IUserGameCenterConfig config, Action<EUserGameCenterResult> completionCallback)
		{
			// If the config is of another type, _config stays null and the error is only logged.
			// UnlockAchievement and SubmitRanking read _config, so they need a valid config.
			_config = config as IUserGameCenterGameCircleConfig;
			if (_config == null) {
				ValbezoDebug.LogError("[UserGameCenterGameCircle] Invalid configuration.");
			}

			// When the singleton is already initialized, the callback runs at once with Success.
			// Otherwise the singleton receives the callback.
			if (GameCircleSingleton.Instance.IsInitialized == false) {
				GameCircleSingleton.Instance.Initialize(completionCallback);
			} else {
				if (completionCallback != null) {
					completionCallback(EUserGameCenterResult.Success);
				}
			}
		}

		#region IUserAchievementWriter implementation

		public EUserGameCenterResult UnlockAchievement(int achievementId)
		{
			if (GameCircleSingleton.Instance.IsInitialized == false) {
				return EUserGameCenterResult.ErrorUnknown;
			}

			EUserGameCenterResult result = EUserGameCenterResult.Success;

			// With three entries, ids 0 to 2 are accepted, while -1 or 3 return ErrorUnknown and
			// are logged.
			int AchievementQuantity = _config.AchievementsGameCircleCorrespondance.Length;

			if (achievementId >= 0 && achievementId < AchievementQuantity) {

				// A progress of 100.0f reports the achievement as complete.
				AGSAchievementsClient.UpdateAchievementProgress (_config.AchievementsGameCircleCorrespondance[achievementId], 100.0f);

				// Hooked once, however many achievements are unlocked.
				AGSAchievementsClient.UpdateAchievementFailedEvent -= OnUpdateAchievementFailed;
				AGSAchievementsClient.UpdateAchievementFailedEvent += OnUpdateAchievementFailed;

			} else {
				result = EUserGameCenterResult.ErrorUnknown;
				ValbezoDebug.Log("[UserGameCenterGameCircle]Wrong AchievementID");
			}
			return result;
		}

		/// <summary>
		/// Static, so one handler is shared by all instances. It only logs.
		/// </summary>
		static void OnUpdateAchievementFailed(string id, string error)
		{
			ValbezoDebug.LogError("[UserGameCenterGameCircle]Could not update achievement id " + id + " due to the following error: " + error);
		}

		#endregion

		#region IUserRankingWriter implementation

		public EUserGameCenterResult SubmitRanking(uint leaderboardId, long score, ERankingAggregation rankingAggregation, Action<EUserGameCenterResult> completionCallback)
		{
			if (GameCircleSingleton.Instance.IsInitialized == false) {
				return EUserGameCenterResult.ErrorUnknown;
			}

			EUserGameCenterResult result = EUserGameCenterResult.Success;

			int LeaderboardQuantity = _config.LeaderboardsGameCircleCorrespondance.Length;

			// The id indexes the config array. For example, leaderboardId 1 sends
			// LeaderboardsGameCircleCorrespondance[1].
			if (leaderboardId >= 0 && leaderboardId < LeaderboardQuantity) {

				AGSLeaderboardsClient.SubmitScore(_config.LeaderboardsGameCircleCorrespondance[leaderboardId], score);

				// Both delegates are declared first so that each lambda can detach the other.
				// Whichever event fires first removes both, so this submission's callback runs
				// once.
				Action<string, string> failed = null;
				Action<string> succeeded = null;
				failed = (id, error) => {
					AGSLeaderboardsClient.SubmitScoreFailedEvent -= failed;
					AGSLeaderboardsClient.SubmitScoreSucceededEvent -= succeeded;
					ValbezoDebug.LogError("[UserGameCenterGameCircle]Could not submit score: " + error);

					if (completionCallback != null) {
						completionCallback(EUserGameCenterResult.ErrorUnknown);
					}
				};
				AGSLeaderboardsClient.SubmitScoreFailedEvent += failed;

				succeeded = (id) => {
					AGSLeaderboardsClient.SubmitScoreFailedEvent -= failed;
					AGSLeaderboardsClient.SubmitScoreSucceededEvent -= succeeded;
					if (completionCallback != null) {
						completionCallback(EUserGameCenterResult.Success);
					}
				};
				AGSLeaderboardsClient.SubmitScoreSucceededEvent += succeeded;

			} else {
				// An out-of-range id fires the callback at once with ErrorUnknown and also returns
				// ErrorUnknown.
				ValbezoDebug.LogError("[UserGameCenterGameCircle] Incorrect Leaderboard Id");
				result = EUserGameCenterResult.ErrorUnknown;
				if (completionCallback != null) {
					completionCallback(result);
				}
			}
			return result;
		}

		#endregion

		#region IUserSystemUI implementation

		public void ShowGameCenterUI()
		{
			ValbezoDebug.LogWarning("[UserGameCenterGameCircle] ShowGameCenterUI not supported yet");
		}

		public void ShowAchievementsUI()
		{
			if (GameCircleSingleton.Instance.IsInitialized == false) {
				return;
			}

			AGSAchievementsClient.ShowAchievementsOverlay ();
		}

		public void ShowAllLeaderboardsUI()
		{
			if (GameCircleSingleton.Instance.IsInitialized == false) {
				return;
			}
			AGSLeaderboardsClient.ShowLeaderboardsOverlay(); 
		}

		/// <summary>
		/// Ignores leaderboardId and opens the overlay listing all leaderboards.
		/// </summary>
		public void ShowLeaderboardsUI(uint leaderboardId)
		{
			ShowAllLeaderboardsUI();
		}

		/// <summary>
		/// True only for achievements and leaderboards, and only after initialization.
		/// </summary>
		public bool HasExternalSystemUI(EUserGameCenterSytemUI ui)
		{
			if (GameCircleSingleton.Instance.IsInitialized == false) {
				return false;
			}

			switch (ui) {
			case EUserGameCenterSytemUI.Achievements:
			case EUserGameCenterSytemUI.Leaderboards:
				return true;
			}
			return false;
		}

		#endregion

		#region IUserGameCenter implementation

		/// <summary>
		/// Being signed in is treated as the same thing as GameCircle being initialized.
		/// </summary>
		public bool IsSignedIn()
		{
			return GameCircleSingleton.Instance.IsInitialized;
		}

		#endregion

		/// <summary>
		/// Set by Initialize. It is null when the config does not implement
		/// IUserGameCenterGameCircleConfig.
		/// </summary>
		private IUserGameCenterGameCircleConfig _config;
	}

}
