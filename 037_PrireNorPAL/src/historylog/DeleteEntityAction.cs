using Prirenor.UtilCommon.JSON;
using System;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for a general entity deleted action
    /// </summary>
    public class DeleteEntityAction : AttributeAction
    {
        /// <summary>
        /// Surrogate key of the deleted record.
        /// </summary>
        private long entityPkDeleted;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public DeleteEntityAction()
        {

        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="entityPkDeleted">Deleted item primary entity</param>
        /// <param name="attributeName">Attribute name</param>
        public DeleteEntityAction(long entityPkDeleted, string attributeName) : base(attributeName, null, null)
        {
            this.entityPkDeleted = entityPkDeleted;
        }

        /// <summary>
        /// Gets the deleted item primary entity
        /// </summary>   
        public long getEntityPkDeleted()
        {
            return this.entityPkDeleted;
        }

        /// <summary>
        /// Sets the deleted item primary entity
        /// </summary>   
        public void setEntityPkDeleted(long entityPkDeleted)
        {
            this.entityPkDeleted = entityPkDeleted;
        }

        /// <summary>
        /// Overrides the dirty entity deletion properties to be serialized
        /// </summary>
        /// <param name="valuesobject">JSON object to be serialized</param>
        public override void AddJSONValues(ref JSONObject valuesobject)
        {
            base.AddJSONValues(ref valuesobject);
            // The key casing "entityPkDeleted" differs from "entityPKAdded" in the add actions.
            valuesobject.put("entityPkDeleted", entityPkDeleted);
        }
    }
}
