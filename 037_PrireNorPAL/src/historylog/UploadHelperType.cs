using System;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Enum for file upload helper types
    /// </summary>
    public enum UploadHelperType
    {
        /// <summary>
        /// Constant for history log upload helper to database service
        /// </summary>
        DATABASE,
        /// <summary>
        /// Constant for history log upload helper to physical file system
        /// </summary>
        FILESYSTEM,

        /// <summary>
        /// Implicit value 2 comes from declaration order, so new members go after it.
        /// </summary>
        CLOUD
    }
}
