/*
 * Lists the two configuration levels, stored as 0 and 1.
 */
namespace Prirenor.MD.BusinessEntities.CaseNumbering
{
    public enum ConfigurationLevel
    {
        PRIRENOR = 0,
        APPLICATION = 1
    }
}
