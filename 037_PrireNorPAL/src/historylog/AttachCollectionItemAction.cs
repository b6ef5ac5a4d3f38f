using Prirenor.UtilCommon.JSON;
using System;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for a general collection item attach action
    /// </summary>
    public class AttachCollectionItemAction : AttributeAction
    {
        /// <summary>
        /// Surrogate key of the item attached to the collection.
        /// </summary>
        private long entityPkAdded;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public AttachCollectionItemAction()
        {

        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="entityPkAdded">Added item primary entity</param>
        /// <param name="attributeName">Attribute name</param>
        public AttachCollectionItemAction(long entityPkAdded, string attributeName) : base(attributeName, null, null)
        {
            this.entityPkAdded = entityPkAdded;
        }

        /// <summary>
        /// Gets the added item primary entity
        /// </summary>   
        public long getEntityPkAdded()
        {
            return this.entityPkAdded;
        }

        /// <summary>
        /// Sets the added item primary entity
        /// </summary>   
        public void setEntityPkAdded(long entityPkAdded)
        {
            this.entityPkAdded = entityPkAdded;
        }

        /// <summary>
        /// Overrides the dirty collection insertion properties to be serialized
        /// </summary>
        /// <param name="valuesobject">JSON object to be serialized</param>
        public override void AddJSONValues(ref JSONObject valuesobject)
        {
            base.AddJSONValues(ref valuesobject);

            // The key is "entityPKAdded" with capital PK. It differs from the "entityPkDeleted"
            // casing used by the delete actions.
            valuesobject.put("entityPKAdded", entityPkAdded);
        }

    }
}
