/*
 * Shows and hides a banner ad and reports its height in pixels or as a ratio.
 */
namespace Valbezo
{
	public interface IAdsBannerProvider
	{
		void ShowBanner(string sLocation);
		void HideBanner();
		int GetBannerAdsHeightInPixels();
		float GetBannerAdsHeightInRatio();
	}
}
