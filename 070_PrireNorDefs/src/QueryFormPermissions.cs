using System;

namespace PrireNor.Defs 
{
    /// <summary>
    /// Permissions over a policy during the session
    /// </summary>
    [Serializable]
    public struct QueryFormPermissions
    {
        /// <summary>
        /// Checks if the user can view data
        /// </summary>
        public bool bCanViewData;
        /// <summary>
        /// Checks if the user can export data
        /// </summary>
        public bool bCanExportData;
        /// <summary>
        /// Checks if the user can analize data
        /// </summary>
        public bool bCanAnalizeData;
    }
}
