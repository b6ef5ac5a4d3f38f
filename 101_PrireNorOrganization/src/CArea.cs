using System;

namespace PrireNor.Organization
{
    /// <summary>
    /// Value object for an area. Id and Name are fixed at construction; AreaGuid stays Guid.Empty
    /// unless the three-argument constructor is used.
    /// </summary>
    [Serializable]
    public class CArea : IDisposable
    {
        /*********************************************************************
        * Atributtes
        *********************************************************************/
        ///Identifier area
        private int iId;
        /// <summary>
        /// Get the identifier
        /// </summary>
        public int Id
        {
            get
            {
                return iId;
            }
        }

        /// Name area
        private string sName;
        /// <summary>
        /// Get the name
        /// </summary>
        public string Name
        {
            get
            {
                return sName;
            }
        }

        /// <summary>
        /// To control the Dispose
        /// </summary>
        private bool disposed = false;

        /// Sets the value of the area guid
        private Guid _areaGuid;

        /// <summary>
        /// Gets the area guid.
        /// </summary>
        public Guid AreaGuid
        {
            get
            {
                return _areaGuid;
            }
        }

        /*********************************************************************
        * Methods
        *********************************************************************/
        /// <summary>
        /// Constructor for the area
        /// </summary>
        /// <param name="iId"></param>
        /// <param name="sName"></param>
        public CArea(int iId, string sName)
        {
            this.iId = iId;
            this.sName = sName;
        }

        /// <summary>
        /// Constructor for the area
        /// </summary>
        /// <param name="iId"></param>
        /// <param name="sName"></param>
        /// <param name="areaGuid"></param>
        public CArea(int iId, string sName, string areaGuid)
        {
            this.iId = iId;
            this.sName = sName;
            // new Guid(string) throws on a null or malformed string, so an area row without a
            // valid guid fails here rather than yielding Guid.Empty.
            this._areaGuid = new Guid(areaGuid);
        }


        /// <summary>
        /// Free the memory
        /// </summary>
        public void Dispose()
        {
            // Only flips the flag; the area holds no unmanaged resources, so calling Dispose more
            // than once is harmless.
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }
    }
}
