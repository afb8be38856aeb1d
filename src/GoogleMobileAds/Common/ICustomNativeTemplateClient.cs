using System.Collections.Generic;

namespace GoogleMobileAds.Common {
  // ICustomNativeTemplateClient implements the custom native template ad methods.
  public interface ICustomNativeTemplateClient {
    string GetTemplateId();

    /// <summary>
    /// Image assets come back as raw bytes, text as strings, both looked up by key.
    /// </summary>
    byte[] GetImageByteArray(string key);

    List<string> GetAvailableAssetNames();

    string GetText(string key);

    void PerformClick(string assetName);

    void RecordImpression();
  }
}
