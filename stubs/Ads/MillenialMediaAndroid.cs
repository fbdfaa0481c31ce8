// Stand-in for the MillenialMediaAndroid ad network's plug-in: see StandInInterstitialProvider.
public class MillenialMediaAndroid : StandInInterstitialProvider { }
