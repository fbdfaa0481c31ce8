namespace Valbezo
{
	/// <summary>
	/// The kinds of rewarded ads an offer provider may have; ANY is both.
	/// </summary>
	[System.Flags]
	public enum ERewardedAdsType
	{
		E_REWARDED_ADS_TYPE_WALL = 1,
		E_REWARDED_ADS_TYPE_OFFER_VIDEO = 2,
		E_REWARDED_ADS_TYPE_ANY = E_REWARDED_ADS_TYPE_WALL | E_REWARDED_ADS_TYPE_OFFER_VIDEO
	}
}
