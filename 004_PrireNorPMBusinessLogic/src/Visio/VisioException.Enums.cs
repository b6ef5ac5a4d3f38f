/*
 * Enumerations that classify Visio failures and identify which Visio release is in use.
 */
namespace PrireNor.PM.BusinessLogic.Visio
{
    /// <summary>
    /// Stored as a byte, so Unknown, as the first member, is also the default value 0.
    /// </summary>
    public enum VisioExceptionType : byte
    {
        Unknown,
        VisioNotInstalled,
        UnableToGetVisioProcess,
        InvalidVisioApplication,
        InvalidVisioDocument,
        InvalidVisioShape,
        InvalidPrireNorModelerShape,
        InvalidVisioMaster,
        UnableToLoadFile,
        VisioApplicationNotStarted,
        VisioVersionNotSupported,
        VisioStencilFileNotLoaded
        
    }

    public enum VisioVersion : int
    {
        v2002 = 0,
        v2003 = 1,
        v2007 = 2,
        v2010 = 3,
        /// <summary>
        /// Unsupported takes value 4, after every listed release, so numeric comparisons place it
        /// above all of them.
        /// </summary>
        Unsupported = 4
    }
}
