/*
 * A loader client answers LoadAd through two events, one for a load failure and one for a loaded
 * custom template ad.
 */
using System;

namespace GoogleMobileAds.Common {

  // IAdLoaderClient implements the native ad load method.
  public interface IAdLoaderClient {
    event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

    event EventHandler<GoogleMobileAds.Api.CustomNativeEventArgs>
        OnCustomNativeTemplateAdLoaded;
    void LoadAd(GoogleMobileAds.Api.AdRequest request);
  }
}
