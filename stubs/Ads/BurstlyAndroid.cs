// Stand-in for the BurstlyAndroid ad network's plug-in: see StandInOfferProvider.
public class BurstlyAndroid : StandInOfferProvider { }
