using Prirenor.UtilCommon.JSON;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for an relationship deletion - on an entity
    /// </summary>
    public class DeleteRelationEntityAction : DeleteRelationAction, EntityAction
    {
        /// <summary>
        /// Together with entityPrimaryKey, this forms the ActionHash key. A null class name makes
        /// put throw.
        /// </summary>
        private string entityClassName;
        private long entityPrimaryKey;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public DeleteRelationEntityAction() : base()
        {
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="entityClassName">Entity class name</param>
        /// <param name="entityPrimaryKey">Surrogate key of container entity</param>
        /// <param name="entityPkDeleted">Entity to be deleted</param>
        /// <param name="attributeName">Attribute name</param>
        /// <param name="deleteEntity">Flag to verify deletion of entity</param>
        public DeleteRelationEntityAction(string entityClassName, long entityPrimaryKey, long entityPkDeleted, string attributeName, bool deleteEntity) : base(entityPkDeleted, attributeName, deleteEntity)
        {
            this.entityClassName = entityClassName;
            this.entityPrimaryKey = entityPrimaryKey;
        }

        /// <summary>
        /// Gets entity class name
        /// </summary>   
        public string getEntityClassName()
        {
            return this.entityClassName;
        }

        /// <summary>
        /// Gets surrogate key of container entity
        /// </summary>    
        public long getEntityPrimaryKey()
        {
            return this.entityPrimaryKey;
        }

        /// <summary>
        /// Sets entity class name
        /// </summary>  
        public void setEntityClassName(string entityClassName)
        {
            this.entityClassName = entityClassName;
        }

        /// <summary>
        /// Sets surrogate key of container entity
        /// </summary>   
        public void setEntityPrimaryKey(long entityPrimaryKey)
        {
            this.entityPrimaryKey = entityPrimaryKey;
        }

        /// <summary>
        /// Overrides the entity properties to be serialized
        /// </summary>
        /// <param name="valuesobject">JSON object to be serialized</param>
        public override void AddJSONValues(ref JSONObject valuesobject)
        {
            // The base class writes the attribute, the values, entityPkDeleted and deleteEntity
            // before the container identity is added.
            base.AddJSONValues(ref valuesobject);
            valuesobject.put("entityClassName", entityClassName);
            valuesobject.put("entityPrimaryKey", entityPrimaryKey);
        }
    }
}
