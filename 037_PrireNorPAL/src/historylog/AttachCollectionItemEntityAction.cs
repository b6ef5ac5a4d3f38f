using Prirenor.UtilCommon.JSON;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for an collection item attach action - on entity
    /// </summary>
    public class AttachCollectionItemEntityAction : AttachCollectionItemAction, EntityAction
    {
        /// <summary>
        /// Together with entityPrimaryKey, this forms the ActionHash lookup key "classname@pk". The
        /// class name is lowercased there.
        /// </summary>
        private string entityClassName;
        private long entityPrimaryKey;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public AttachCollectionItemEntityAction() : base()
        {
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="entityClassName">Entity class name</param>
        /// <param name="entityPrimaryKey">Surrogate key of container entity</param>
        /// <param name="entityPkAdded">Added item primary entity</param>
        /// <param name="attributeName">Attribute name</param>
        public AttachCollectionItemEntityAction(string entityClassName, long entityPrimaryKey, long entityPkAdded, string attributeName) : base(entityPkAdded, attributeName)
        {
            this.entityClassName = entityClassName;
            this.entityPrimaryKey = entityPrimaryKey;
        }

        /// <summary>
        /// Gets the entity class name
        /// </summary>   
        public string getEntityClassName()
        {
            return this.entityClassName;
        }

        /// <summary>
        /// Gets the surrogate key of container entity
        /// </summary>    
        public long getEntityPrimaryKey()
        {
            return this.entityPrimaryKey;
        }

        /// <summary>
        /// Sets the entity class name
        /// </summary>
        public void setEntityClassName(string entityClassName)
        {
            this.entityClassName = entityClassName;
        }

        /// <summary>
        /// Sets the surrogate key of container entity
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
            // The base fields are written first. Then the container class and key are added under
            // names shared by all entity actions.
            base.AddJSONValues(ref valuesobject);
            valuesobject.put("entityClassName", entityClassName);
            valuesobject.put("entityPrimaryKey", entityPrimaryKey);
        }
    }
}
