namespace Prirenor.Metadata.Configuration
{
    /// <summary>
    /// Configuration keys read through <see cref="PrirenorInfoKeys"/> by their value.
    /// </summary>
    public enum PrirenorInfoConfigurationKeys
    {
        /// <summary>Operation mode of the clean cases data job.</summary>
        CLEAN_CASES_DATA = (int)PrirenorInfoKeys.CleanCasesDataInDowntimeMode
    }
}
