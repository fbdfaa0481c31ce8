// Stand-in for the ApplifierAndroid ad network's plug-in: see StandInOfferProvider.
public class ApplifierAndroid : StandInOfferProvider { }
