using Prirenor.UtilCommon.JSON;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for an image deletion
    /// </summary>
    public class DeleteImageAction : DeleteRelationEntityAction
    {
        private string fileName;
        private int idAttrib;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public DeleteImageAction() : base()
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
        public DeleteImageAction(string entityClassName, long entityPk, long entityPkDeleted, string attributeName, string fileName, int idAttrib) : base(entityClassName, entityPk, entityPkDeleted, attributeName, true)
        {
            SetFileName(fileName);
            SetIdAttrib(idAttrib);
        }

        /// <summary>
        /// Gets file name
        /// </summary>
        public string GetFileName()
        {
            return fileName;
        }

        /// <summary>
        /// Sets file name
        /// </summary>
        public void SetFileName(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// Gets attribute id
        /// </summary>
        public int GetIdAttrib()
        {
            return idAttrib;
        }

        /// <summary>
        /// Sets attribute id
        /// </summary>
        public void SetIdAttrib(int idAttrib)
        {
            this.idAttrib = idAttrib;
        }

        /// <summary>
        /// Overrides the dirty image deletion properties to be serialized
        /// </summary>
        /// <param name="valuesobject">JSON object to be serialized</param>
        public override void AddJSONValues(ref JSONObject valuesobject)
        {
            // Uses the same JSON field names as DeleteFileUploadAction, so readers tell them apart
            // only by type.
            base.AddJSONValues(ref valuesobject);
            valuesobject.put("fileName", fileName);
            valuesobject.put("idAttrib", idAttrib);
        }
    }
}
