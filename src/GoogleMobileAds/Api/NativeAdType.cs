/*
 * Lists the native ad formats; only a custom template exists.
 */
namespace GoogleMobileAds.Api {
  public enum NativeAdType {
    CustomTemplate
  }
}
