/*
 * Numbers the date offset kinds 1 to 11: plain units, rounded units from weeks to years, then ALL
 * and NONE.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Constant
{
    public enum DateOffsetTypeDefinition
    {
        Days = 1,
        Weeks = 2,
        Months = 3,
        Quarters = 4,
        Years = 5,
        Rounded_Weeks = 6,
        Rounded_Months = 7,
        Rounded_Quarters = 8,
        Rounded_Years = 9,
        ALL = 10,
        NONE = 11
    }

}
