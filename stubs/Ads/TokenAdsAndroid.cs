// Stand-in for the TokenAdsAndroid ad network's plug-in: see StandInOfferProvider.
public class TokenAdsAndroid : StandInOfferProvider { }
