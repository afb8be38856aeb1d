namespace GoogleMobileAds.Api {
    /// <summary>
    /// Constants used to indicate the user gender.
    /// </summary>
    public enum Gender {
      Unknown = 0,
      /// <summary>
      /// Male is 1 and Female is 2, following Unknown at 0.
      /// </summary>
      Male,
      Female,
    };
}
