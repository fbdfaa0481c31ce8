// Stand-in for the MetapsAndroid ad network's plug-in: see StandInOfferProvider.
public class MetapsAndroid : StandInOfferProvider { }
