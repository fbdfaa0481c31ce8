// Stand-in for the FlurryAppCircleAndroid ad network's plug-in: see StandInOfferProvider.
public class FlurryAppCircleAndroid : StandInOfferProvider { }
