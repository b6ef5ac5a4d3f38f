using System;

namespace PrireNor.Organization
{
    /// <summary>
    /// Serializable, so every field must stay serializable.
    /// </summary>
    [Serializable]
    public class CWorkingTimeSchema
    {
        #region properties
        private Int32 iId;
        public Int32 Id
        {
            get { return iId; }
        }

        private string sName;
        public string Name
        {
            get { return sName; }
        }

        /// <summary>
        /// Has a setter because the two-argument constructor leaves it at Guid.Empty.
        /// </summary>
        public Guid GuidWorkingTimeSchema { get; set; }
#endregion

#region Constructors
        /// <summary>
        /// CWorkingTimeSchema
        /// </summary>
        /// <param name="iId">Row id</param>
        /// <param name="sName">Calendar Schema Name</param>
        public CWorkingTimeSchema(Int32 iId, string sName)
        {
            this.iId = iId;
            this.sName = sName;
        }

        /// <summary>
        /// CWorkingTimeSchema
        /// </summary>
        /// <param name="iId">Row id</param>
        /// <param name="sName">Calendar Schema Name</param>
        /// <param name="guidWorkingTimeSchema"> Guid of row in metadata entity WFWORKINGTIMESCHEMA </param>
        public CWorkingTimeSchema(Int32 iId, string sName, Guid guidWorkingTimeSchema)
        {
            this.iId = iId;
            this.sName = sName;
            this.GuidWorkingTimeSchema = guidWorkingTimeSchema;
        }
        #endregion
    }
}
