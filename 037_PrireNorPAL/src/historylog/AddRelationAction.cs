using Prirenor.UtilCommon.JSON;
using System;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for a relationship addition
    /// </summary>
    public class AddRelationAction : AttributeAction
    {
        private long entityPkAdded;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public AddRelationAction()
        {

        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="entityPkAdded">Surrogate key of entity to add</param>
        /// <param name="attributeName">Attribute name</param>
        public AddRelationAction(long entityPkAdded, string attributeName) : base(attributeName, null, null)
        {
            // Old and new values are null. The relation is described only by the added key and the
            // attribute.
            this.entityPkAdded = entityPkAdded;
        }

        /// <summary>
        /// Gets surrogate key of entity to add
        /// </summary>
        public long getEntityPkAdded()
        {
            return this.entityPkAdded;
        }

        /// <summary>
        /// Sets surrogate key of entity to add
        /// </summary>
        public void setEntityPkAdded(long entityPkAdded)
        {
            this.entityPkAdded = entityPkAdded;
        }

        /// <summary>
        /// Overrides the dirty entity addition properties to be serialized
        /// </summary>
        /// <param name="valuesobject">JSON object to be serialized</param>
        public override void AddJSONValues(ref JSONObject valuesobject)
        {
            base.AddJSONValues(ref valuesobject);
            // The key "entityPKAdded" matches the attach action but not the casing of the delete
            // keys.
            valuesobject.put("entityPKAdded", entityPkAdded);
        }
    }
}
