using Prirenor.UtilCommon.JSON;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for an entity addition - for an entity
    /// </summary>
    public class AddRelationEntityAction : AddRelationAction, EntityAction
    {
        /// <summary>
        /// Together with entityPrimaryKey, this forms the ActionHash lookup key "classname@pk".
        /// </summary>
        private string entityClassName;
        private long entityPrimaryKey;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public AddRelationEntityAction() : base()
        {
        }

        /// <summary>
        /// Contructor with parameters
        /// </summary>
        /// <param name="entityClassName">Entity class name</param>
        /// <param name="entityPrimaryKey">Entity to be added</param>
        /// <param name="entityPkAdded">Surrogate key of container entity</param>
        /// <param name="attributeName">Atribute name</param>
        public AddRelationEntityAction(string entityClassName, long entityPrimaryKey, long entityPkAdded, string attributeName) : base(entityPkAdded, attributeName)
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
            // The base class writes the attribute, the values and entityPKAdded. This override
            // appends the container identity.
            base.AddJSONValues(ref valuesobject);
            valuesobject.put("entityClassName", entityClassName);
            valuesobject.put("entityPrimaryKey", entityPrimaryKey);
        }
    }
}
