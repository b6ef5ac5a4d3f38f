/*
 * Numbers each kind of localized text held for metadata objects, such as display names,
 * descriptions, help texts and labels, from 1 to 55 with no gaps. Every number is set explicitly,
 * so a new kind appended as 56 leaves all existing values unchanged. The default value 0 matches
 * no member.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Constant
{
    public enum LocalizationResourceMetadataDefinition
    {
        AppDisplayName = 1,
        AppDescription = 2,
        AreaDisplayName = 3,
        AttribDisplayName = 4,
        AttribDescription = 5,
        AttribHelpText = 6,
        PolicyDisplayName = 7,
        PolicyDescription = 8,
        UserGroupDescription = 9,
        UserGroupDisplayName = 10,
        CatDisplayName = 11,
        CatDescription = 12,
        CatHelpText = 13,
        EntDisplayName = 14,
        EntDescription = 15,
        FactDisplayName = 16,
        LocDisplayName = 17,
        PosDisplayName = 18,
        QfDisplayName = 19,
        RdrDisplayName = 20,
        RdrDescription = 21,
        RdrHelpText = 22,
        RdrGrpDisplayName = 23,
        RdrTabDisplayName = 24,
        TskDisplayName = 25,
        TskDescription = 26,
        TskHelpText = 27,
        UserPropertyDisplayName = 28,
        WfClsDisplayName = 29,
        WfClsHelpText = 30,
        SidDisplayName = 31,
        SidDescription = 32,
        SidHelpText = 33,
        PolicyItemDisplayName = 34,
        PolicyItemDescription = 35,
        VContextDisplayName = 36,
        /// <summary>
        /// Spelled with a lowercase c, unlike VContextDisplayName at 36, and name lookups such as
        /// Enum.Parse are case-sensitive by default.
        /// </summary>
        VcontextDescription = 37,
        DefinitionDisplayName = 38,
        DefinitionDescription = 39,
        CustResultColumnDisplayName = 40,
        RoleDisplayName = 41,
        SkillDisplayName = 42,
        RdrValMessage = 43,
        ButtonTitle = 44,
        /// <summary>
        /// JGEditLabel, JGAddLabel and JGDeleteLabel hold the consecutive values 45, 46 and 47.
        /// </summary>
        JGEditLabel = 45,
        JGAddLabel = 46,
        JGDeleteLabel = 47,
        PhaseDisplayName = 48,
        PhaseDescription = 49,
        PhaseHelpText = 50,
        FaDisplayName = 51,
        FaDescription = 52,
        TrDisplayName = 53,
        /// <summary>
        /// LeftLabel (54) and RightLabel (55) are the two highest values.
        /// </summary>
        LeftLabel = 54,
        RightLabel = 55
    }
}
