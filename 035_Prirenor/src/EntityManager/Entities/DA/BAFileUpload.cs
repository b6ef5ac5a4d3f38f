using System;
using PrireNor.PAL;

namespace PrireNor.EntityManager.Entities.DA
{
    /// <summary>
    /// This is a plain holder of file-upload metadata in which every field is nullable and null
    /// means unset.
    /// </summary>
    public class BAFileUpload
    {
        /// <summary>
        /// A null idFileUpload marks a record that has no primary key yet.
        /// </summary>
        private long? idFileUpload = null;
        private long? idParent = null;
        private string fileName = null;
        private int? idAttrib = null;
        /// <summary>
        /// The content type is a Guid, unlike the numeric ids above.
        /// </summary>
        private Guid? idContentType = null;
        /// <summary>
        /// The ECM identifier is kept as an opaque string and is null until the file has been
        /// stored in ECM.
        /// </summary>
        private string ecmFileId = null;
        /// <summary>
        /// A non-null value is the workitem that has this file checked out; null means it is not
        /// checked out.
        /// </summary>
        private long? _idCheckoutWorkitem = null;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BAFileUpload"/> class.
        /// </summary>
        public BAFileUpload()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BAFileUpload"/> class.
        /// </summary>
        /// <param name = "idFileUpload">PK idFileUpload</param>		
        public BAFileUpload(long? idFileUpload)
        {
            this.idFileUpload = idFileUpload;
        }
        #endregion

        #region IBaseFileEntity

        /// <summary>
        /// Returns the value of the PK 
        /// </summary>
        /// <returns>Value of the PK </returns>
        public long? getIdFileUpload()
        {
            return this.idFileUpload;
        }

        /// <summary>
        /// Sets the value of the PK 
        /// </summary>
        /// <param name = "idFileUpload">The value of the PK </param>
        public void setIdFileUpload(long? idFileUpload)
        {
            this.idFileUpload = idFileUpload;
        }

        /// <summary>
        /// Returns the value of idParent
        /// </summary>
        /// <returns>Value of the idParent</returns>
        public long? getIdParent()
        {
            return this.idParent;
        }

        /// <summary>
        /// Sets the value of the idParent
        /// </summary>
        /// <param name = "idParent">The value of the idParent</param>
        public void setIdParent(long? idParent)
        {
            this.idParent = idParent;
        }

        /// <summary>
        /// Returns the value of fileName
        /// </summary>
        /// <returns>Value of the fileName</returns>
        public string getFileName()
        {
            return this.fileName;
        }

        /// <summary>
        /// Sets the value of the fileName
        /// </summary>
        /// <param name = "fileName">The value of the fileName</param>
        public void setFileName(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// Returns the value of idAttrib
        /// </summary>
        /// <returns>Value of the idAttrib</returns>
        public int? getIdAttrib()
        {
            return this.idAttrib;
        }

        /// <summary>
        /// Sets the value of the idAttrib
        /// </summary>
        /// <param name = "idAttrib">The value of the idAttrib</param>
        public void setIdAttrib(int? idAttrib)
        {
            this.idAttrib = idAttrib;
        }

        /// <summary>
        /// Returns the value of id content type
        /// </summary>
        /// <returns>Value of the idContentType</returns>
        public Guid? getIdContentType()
        {
            return this.idContentType;
        }

        /// <summary>
        /// Sets the value of the idContentType
        /// </summary>
        /// <param name = "idContentType">The value of the idContentType</param>
        public void setIdContentType(Guid? idContentType)
        {
            this.idContentType = idContentType;
        }

        /// <summary>
        /// Returns the value of id in ECM
        /// </summary>
        /// <returns>Value of the idECM</returns>
        public string getEcmFileId()
        {
            return this.ecmFileId;
        }

        /// <summary>
        /// Sets the value of the idECM
        /// </summary>
        /// <param name = "ecmFileId">The value of the idECM</param>
        public void setEcmFileId(string ecmFileId)
        {
            this.ecmFileId = ecmFileId;
        }

        /// <summary>
        /// Returns the id of the workitem that owns this checked out file
        /// </summary>
        /// <returns>Value of the idCheckoutWorkitem</returns>
        public long? getIdCheckoutWorkitem()
        {
            return this._idCheckoutWorkitem;
        }
        
        /// <summary>
        /// Sets the id of the workitem that owns this checked out file
        /// </summary>
        /// <param name = "idCheckoutWorkitem">The value of the idCheckoutWorkitem</param>
        public void setIdCheckoutWorkitem(long? idCheckoutWorkitem)
        {
            this._idCheckoutWorkitem = idCheckoutWorkitem;
        }
        #endregion IBaseFileEntity
    }
}
