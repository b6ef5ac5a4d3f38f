using System;

namespace PrireNor.Defs 
{
    /// <summary>
    /// Permissions over a policy during the session
    /// </summary>
    [Serializable]
    public struct VocabularyPermissions
    {
        /// <summary>
        /// Checks if the user can view data
        /// </summary>
        public bool bCanViewData;
        /// <summary>
        /// Checks if the user can modify records over that vocabulary
        /// </summary>
        public bool bCanModifyRecords;
    }
}
