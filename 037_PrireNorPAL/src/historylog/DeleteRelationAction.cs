using Prirenor.UtilCommon.JSON;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for a general deletion relation action
    /// </summary>
    public class DeleteRelationAction : AttributeAction
    {
        private long entityPkDeleted;
        /// <summary>
        /// When true, the related record itself is to be deleted, not only the link to it.
        /// </summary>
        private bool deleteEntity;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public DeleteRelationAction()
        {

        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="entityPkDeleted">Entity to be deleted</param>
        /// <param name="attributeName">Atribute name</param>
        /// <param name="deleteEntity">Flag to verify entity deletion</param>
        public DeleteRelationAction(long entityPkDeleted, string attributeName, bool deleteEntity) : base(attributeName, null, null)
        {
            this.entityPkDeleted = entityPkDeleted;
            this.deleteEntity = deleteEntity;
        }

        /// <summary>
        /// Gets surrogate key of entity to be deleted
        /// </summary>
        public long getEntityPkDeleted()
        {
            return this.entityPkDeleted;
        }

        /// <summary>
        /// Sets surrogate key of entity to be deleted
        /// </summary>
        public void setEntityPkDeleted(long entityPkDeleted)
        {
            this.entityPkDeleted = entityPkDeleted;
        }

        /// <summary>
        /// Gets flag to verify entity deletion
        /// </summary>
        public bool getDeleteEntity()
        {
            return this.deleteEntity;
        }

        /// <summary>
        /// Sets flag to verify entity deletion
        /// </summary>
        public void setDeleteEntity(bool deleteEntity)
        {
            this.deleteEntity = deleteEntity;
        }

        /// <summary>
        /// Overrides the dirty relationship deletion properties to be serialized
        /// </summary>
        /// <param name="valuesobject">JSON object to be serialized</param>
        public override void AddJSONValues(ref JSONObject valuesobject)
        {
            base.AddJSONValues(ref valuesobject);
            valuesobject.put("entityPkDeleted", entityPkDeleted);
            // The flag is always written, so readers can tell unlinking from deletion.
            valuesobject.put("deleteEntity", deleteEntity);
        }
    }
}
