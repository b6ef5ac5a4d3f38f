namespace Prirenor.Metadata.Configuration.Environment
{
    /// <summary>
    /// The type of an environment, stored by name under PrirenorInfoKeys.EnvironmentType. The names
    /// and numbers are those of PrireNor.Defs.EnvironmentType, the same stored value.
    /// </summary>
    public enum EnvironmentType
    {
        DEVELOPMENT = 1,
        TEST = 3,
        STAGING = 5,
        PRODUCTION = 8,
        // The environment-independent feature settings (072's FeatureManager)
        Generic
    }
}
