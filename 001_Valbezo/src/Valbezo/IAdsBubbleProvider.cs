/*
 * Shows and hides the bubble ads.
 */
namespace Valbezo
{
	public interface IAdsBubbleProvider
	{
		void ShowBubbles();
		void HideBubbles();
	}
}
