namespace Prirenor.Interfaces.QueryForms.Model
{
  /// <summary>
  /// Enum that displays the different types of installation environment created available in prirenor studio
  /// </summary>  
  public enum EEnvironmentType
  {
    /// <summary>
    /// Values are explicit and may be persisted, so new types must take new numbers.
    /// </summary>
    None = 0,
    Development = 1,
    Test = 2,
    Production = 3,
    Staging = 4,
    Upgrade = 5,
    TestOptional = 6,
    DevelopmentOffline = 7
  }
}
