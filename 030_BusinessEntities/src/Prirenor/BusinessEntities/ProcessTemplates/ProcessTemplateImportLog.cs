using System;
using System.Collections.Generic;

using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.ProcessTemplates
{
    /// <summary>
    /// Contains the information about logs of import process templates
    /// </summary>
    [Table(Name = "BADPLTEMPLATEIMPORTLOG")]
    public class ProcessTemplateImportLog
    {
        public ProcessTemplateImportLog()
		{
		}

        /// <summary>
        /// The database generates this on insert. Before SubmitChanges it is 0.
        /// </summary>
        private System.Int32 _id;
        /// <summary>
        /// Identifier of the process template import log
        /// </summary>
        [Column(Name = "idTemplateImportLog", IsDbGenerated = true, IsPrimaryKey = true)]
        public System.Int32 Id
        {
            get { return this._id; }
            set { this._id = value; }
        }
        private System.Guid _guid;
        /// <summary>
        /// GUID of the process template import log
        /// </summary>
        [Column(Name = "guidTemplateImportLog")]
        public System.Guid Guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }
        private System.DateTime _tilCreationDate;
        /// <summary>
        /// Creation date of the process template import log
        /// </summary>
        [Column(Name = "tilCreationDate")]
        public System.DateTime TilCreationDate
        {
            get { return this._tilCreationDate; }
            set { this._tilCreationDate = value; }
        }
        /// <summary>
        /// Null when no design baseline was recorded before the import.
        /// </summary>
        private System.Nullable<System.Int32> _idDevBaselinePrevious;
        /// <summary>
        /// Identifier of the design baseline previous to import the process template
        /// </summary>
        [Column(Name = "idDevBaselinePrevious")]
        public System.Nullable<System.Int32> IdDevBaselinePrevious
        {
            get { return this._idDevBaselinePrevious; }
            set { this._idDevBaselinePrevious = value; }
        }
        private System.Nullable<System.Int32> _idDevBaselineEnd;
        /// <summary>
        /// Identifier of the design baseline result to import the process template
        /// </summary>
        [Column(Name = "idDevBaselineEnd")]
        public System.Nullable<System.Int32> IdDevBaselineEnd
        {
            get { return this._idDevBaselineEnd; }
            set { this._idDevBaselineEnd = value; }
        }
        /// <summary>
        /// Raw bytes. Nothing here defines their encoding. The larger content is stored in
        /// ProcessTemplateImportLogData.TilContent.
        /// </summary>
        private byte[] _tilBasicData;
        /// <summary>
        /// Basic data (small) of the process template import log
        /// </summary>
        [Column(Name = "tilBasicData")]
        public System.Byte[] TilBasicData
        {
            get { return this._tilBasicData; }
            set { this._tilBasicData = value; }
        }
        /// <summary>
        /// LINQ to SQL links child rows where the child's IdTemplateImportLog matches this entity's
        /// key. The list starts empty, never null, unless a caller sets it to null.
        /// </summary>
        private List<ProcessTemplateImportLogData> _logData = new List<ProcessTemplateImportLogData>();
        /// <summary>
        /// Collection of logs data
        /// </summary>
        [Association(OtherKey = "IdTemplateImportLog")]
        public System.Collections.Generic.List<Prirenor.BusinessEntities.ProcessTemplates.ProcessTemplateImportLogData> LogData
        {
            get { return this._logData; }
            set { this._logData = value; }
        }
        private int _dplytemplateimportlog;

        [Column(Name = "dplyTemplateImportLog")]
        public int DplyTemplateImportLog
        {
            get
            {
                return this._dplytemplateimportlog;
            }
            set
            {
                this._dplytemplateimportlog = value;
            }
        }
    }
}
