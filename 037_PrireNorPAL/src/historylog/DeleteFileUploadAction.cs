using Prirenor.UtilCommon.JSON;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for a file deletion
    /// </summary>
    public class DeleteFileUploadAction : DeleteRelationEntityAction
    {
        private string fileName;
        /// <summary>
        /// Attribute id stored alongside the file name. It is separate from the attribute name in
        /// the base class.
        /// </summary>
        private int idAttrib;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public DeleteFileUploadAction() : base()
        {
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="entityClassName">Entity class name</param>
        /// <param name="entityPk">Surrogate key of container entity</param>
        /// <param name="entityPkDeleted">Entity to be deleted</param>
        /// <param name="attributeName">Attribute name</param>
        /// <param name="fileName">File name</param>
        /// <param name="idAttrib">Attribute id</param>
        public DeleteFileUploadAction(string entityClassName, long entityPk, long entityPkDeleted, string attributeName, string fileName, int idAttrib) : base(entityClassName, entityPk, entityPkDeleted, attributeName, true)
        {
            setFileName(fileName);
            setIdAttrib(idAttrib);
        }

        /// <summary>
        /// Gets file name
        /// </summary>
        public string getFileName()
        {
            return fileName;
        }

        /// <summary>
        /// Sets file name
        /// </summary>
        public void setFileName(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// Gets attribute id
        /// </summary>
        public int getIdAttrib()
        {
            return idAttrib;
        }

        /// <summary>
        /// Sets attribute id
        /// </summary>
        public void setIdAttrib(int idAttrib)
        {
            this.idAttrib = idAttrib;
        }

        /// <summary>
        /// Overrides the dirty file deletion properties to be serialized
        /// </summary>
        /// <param name="valuesobject">JSON object to be serialized</param>
        public override void AddJSONValues(ref JSONObject valuesobject)
        {
            // The base class writes the container identity, the deleted key and deleteEntity=true
            // first.
            base.AddJSONValues(ref valuesobject);

            valuesobject.put("fileName", fileName);
            valuesobject.put("idAttrib", idAttrib);
        }
    }
}
