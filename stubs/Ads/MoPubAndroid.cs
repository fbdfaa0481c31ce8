// Stand-in for the MoPubAndroid ad network's plug-in: see StandInInterstitialProvider.
public class MoPubAndroid : StandInInterstitialProvider { }
