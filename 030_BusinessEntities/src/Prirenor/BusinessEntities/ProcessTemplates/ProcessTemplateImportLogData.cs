using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.ProcessTemplates
{
    /// <summary>
    /// Contains the information about detailed logs of import process templates
    /// </summary>
    [Table(Name = "BADPLTEMPLATEIMPORTLOGDATA")]
    public class ProcessTemplateImportLogData
    {
        public ProcessTemplateImportLogData()
		{
		}

        /// <summary>
        /// Database generated primary key, separate from the parent log's Id.
        /// </summary>
        private int _id;
        /// <summary>
        /// Identifier of the process template import log
        /// </summary>
        [Column(Name = "idTemplateImportLogData", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return this._id; }
            set { this._id = value; }
        }
        /// <summary>
        /// Foreign key that the parent's LogData association matches against.
        /// </summary>
        private int _idTemplateImportLog;
        /// <summary>
        /// Identifier for the relation with the import log
        /// </summary>
        [Column(Name = "idTemplateImportLog")]
        public int IdTemplateImportLog
        {
            get { return this._idTemplateImportLog; }
            set { this._idTemplateImportLog = value; }
        }        
        private byte[] _tilContent;
        /// <summary>
        /// Detailed logs(big) of the process template import log
        /// </summary>
        [Column(Name = "tilContent")]
        public byte[] TilContent
        {
            get { return this._tilContent; }
            set { this._tilContent = value; }
        }
    }
}
