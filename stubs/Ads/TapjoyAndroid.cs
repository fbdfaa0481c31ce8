// Stand-in for the TapjoyAndroid ad network's plug-in: see StandInOfferProvider.
public class TapjoyAndroid : StandInOfferProvider { }
