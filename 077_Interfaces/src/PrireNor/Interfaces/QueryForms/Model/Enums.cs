/*
 * Enumerations for query form display alignment, label and value layout, and metadata resource
 * kinds, each with explicit numeric values.
 */
namespace Prirenor.Interfaces.QueryForms.Model
{
    #region Public Enums

        #region DISPLAYFORMAT

    /// <summary>
    /// Numbering starts at 1, so an uninitialized value (0) is not Default.
    /// </summary>
    public enum DisplayAlignValues
    {
        Default = 1,
        Left = 2,
        Center = 3,
        Right = 4,
        Justify = 5
    }

    public enum DisplayTypeValues
    {
        Both = 1,
        Label = 2,
        Value = 3,
        Reversed = 4,
        Vertical = 5
    }

    #endregion DISPLAYFORMAT

    #region METADataResources

    public enum LGMETADATA
    {
        rdrDisplayName = 20,
        rdrDescription = 21,
        rdrHelpText = 22,
        rdrGrpDisplayName = 23,
        rdrTabDisplayName = 24
    }

    #endregion METADataResources

    #endregion Public Enums
}
