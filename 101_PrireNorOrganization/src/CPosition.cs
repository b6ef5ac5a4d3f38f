using System;

namespace PrireNor.Organization
{

    /// <summary>
    /// Class position
    /// </summary>
    [Serializable]
    public class CPosition : IDisposable
    {
        /*********************************************************************
        * CPosition Attributes
        *********************************************************************/
        /// Identifier position
        private int iId;
        /// <summary>
        /// Get the identifier position
        /// </summary>
        public int Id
        {
            get
            {
                return iId;
            }
        }

        /// Position name
        private string sName;
        /// <summary>
        /// Get the name position
        /// </summary>
        public string Name
        {
            get
            {
                return sName;
            }
        }

        /// Position Display Name
        private string sDisplayName;
        /// <summary>
        /// Get the display name position
        /// </summary>
        public string DisplayName
        {
            get
            {
                return sDisplayName;
            }
        }

        /// Father position
        private int iParentPositionId;
        /// <summary>
        /// Get the Position's parent id
        /// </summary>
        public int ParentPositionId
        {
            get
            {
                return iParentPositionId;
            }
        }

        /// To control the Dispose
        private bool disposed = false;
        /// Sets the value of the position guid
        private string sGuid;
        /// To return the GUID
        public string SGuid
        {

            get
            {
                return sGuid;
            }
        }

        /*********************************************************************
        * CPosition Methods
        *********************************************************************/
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iId">Id</param>
        /// <param name="sName">Name</param>
        /// <param name="sDisplayName">Diplay Name</param>
        /// <param name="iParentPositionId">Parent Id</param>
        /// <param name="sGuid">Unique identifier</param>
        public CPosition(int iId, string sName, string sDisplayName, int iParentPositionId, string sGuid)
        {
            // All fields are fixed at construction; there are no setters.
            this.iId = iId;
            this.sName = sName;
            this.sDisplayName = sDisplayName;
            this.iParentPositionId = iParentPositionId;
            this.sGuid = sGuid;
        }

        /// <summary>
        /// Free the memory
        /// </summary>
        public void Dispose()
        {
            // Only flips the flag; there is nothing to release, so repeated calls do nothing.
            if (!this.disposed)
            {
                this.disposed = true;

            }
        }
    }
}
