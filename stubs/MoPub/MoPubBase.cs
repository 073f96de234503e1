// Stand-in for the MoPub ad SDK (not MoPub's code): the shared types that its platform entry points take and return.
public static class MoPubBase
{
    public enum BannerType
    {
        Size320x50,
        Size300x250,
        Size728x90
    }

    public enum AdPosition
    {
        BottomCenter,
        TopCenter,
        Centered
    }

    /// <summary>The mediated networks an app asks the SDK to start.</summary>
    public enum RewardedNetwork
    {
        AppLovin,
        Unity,
        Vungle,
        IronSource,
        Facebook,
        Chartboost,
        AdMob
    }

    public class SdkConfiguration
    {
        public string AdUnitId;
        public RewardedNetwork[] NetworksToInit;
    }

    public static class Consent
    {
        public enum Status
        {
            Unknown,
            Denied,
            Consented
        }
    }
}
