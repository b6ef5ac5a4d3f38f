using Prirenor.UtilCommon.JSON;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for an action for entity deleted - on an entity
    /// </summary>
    public class DeleteEntityEntityAction : DeleteEntityAction, EntityAction
    {
        private string entityClassName;
        private long entityPrimaryKey;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public DeleteEntityEntityAction() : base()
        {
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="entityClassName">Entity class name</param>
        /// <param name="entityPkDeleted">Entity to be deleted</param>
        /// <param name="attributeName">Attribute name</param>
        public DeleteEntityEntityAction(string entityClassName, long entityPkDeleted, string attributeName) : base(entityPkDeleted, attributeName)
        {
            this.entityClassName = entityClassName;
            this.entityPrimaryKey = entityPkDeleted;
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
            // The base class already writes entityPkDeleted, so the same number appears twice in
            // the JSON unless entityPrimaryKey was changed through its setter.
            base.AddJSONValues(ref valuesobject);
            valuesobject.put("entityClassName", entityClassName);
            valuesobject.put("entityPrimaryKey", entityPrimaryKey);
        }
    }
}
