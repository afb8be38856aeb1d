namespace GoogleMobileAds.Common
{
    // IMobileAdsClient defines an interface for handling initialization and global settings.
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Initialize takes the app id; the other members set global audio and pause behaviour.
        /// </summary>
        void Initialize(string appId);

        void SetApplicationVolume(float volume);

        void SetApplicationMuted(bool muted);

        void SetiOSAppPauseOnBackground(bool pause);
    }
}
