using System;

namespace PrireNor.Defs 
{
    /// <summary>
    /// Permissions over a policy during the session
    /// </summary>
    [Serializable]
    public struct PolicyPermissions
    {
        /// <summary>
        /// Checks if the user can view data
        /// </summary>
        public bool bCanViewData;
        /// <summary>
        /// Checks if the user can create records over that entity
        /// </summary>
        public bool bCanCreateRecords;
        /// <summary>
        /// Checks if the user can modify records over that entity
        /// </summary>
        public bool bCanModifyRecords;
    }
}
