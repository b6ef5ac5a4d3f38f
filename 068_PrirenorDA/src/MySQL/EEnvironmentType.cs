namespace Prirenor.DA.MySQL
{
    /// <summary>
    /// Installation environment of the system, as stored in BIZAGIINFO (BaInfo = 'Environment').
    /// CDAUtil.GetEnvironmentType parses the stored name; Unknown when it is missing or not listed.
    /// The names and values are those of Prirenor.Interfaces.QueryForms.Model.EEnvironmentType.
    /// </summary>
    public enum EEnvironmentType
    {
        Unknown = 0,
        Development = 1,
        Test = 2,
        Production = 3,
        Staging = 4,
        Upgrade = 5,
        TestOptional = 6,
        DevelopmentOffline = 7
    }
}
