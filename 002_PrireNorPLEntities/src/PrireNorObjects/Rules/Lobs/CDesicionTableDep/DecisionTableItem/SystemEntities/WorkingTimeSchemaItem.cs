using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.Defs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities
{
    /// <summary>
    /// Wraps a WorkingTimeSchema as a decision-table system entity, with Id and Name taken from
    /// idWorkingTimeSchema and wtsName.
    /// </summary>
    public class WorkingTimeSchemaItem : IPrireNorSystemEntityInstance
    {
        #region Properties

        /// <summary>
        /// Stored working time schema item.
        /// </summary>
        private WorkingTimeSchema _workingTimeSchema;

        /// <summary>
        /// working time schema property.
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public WorkingTimeSchema WorkingTimeSchema
        {
            get
            {
                return _workingTimeSchema;
            }
            set
            {
                _workingTimeSchema = value;
            }
        }

        /// <summary>
        /// Gets or sets working time schema Id.
        /// </summary>
        public int Id
        {
            get
            {
                return _workingTimeSchema.idWorkingTimeSchema;
            }
            set
            {
                // Setting Id writes into the wrapped schema, not into this item.
                _workingTimeSchema.idWorkingTimeSchema = value;
            }
        }

        /// <summary>
        /// Gets or sets working time schema name.
        /// </summary>
        public string Name
        {
            get
            {
                return _workingTimeSchema.wtsName;
            }
            set
            {
                // Setting Name renames the wrapped schema entity itself.
                _workingTimeSchema.wtsName = value;
            }
        }
        #endregion

        /// <summary>
        /// Constructor for the class.
        /// </summary>
        /// <param name="workingTimeSchema"></param>
        public WorkingTimeSchemaItem(WorkingTimeSchema workingTimeSchema)
        {
            // The schema is stored without a null check, and Id and Name assume it is set.
            _workingTimeSchema = workingTimeSchema;
        }
    }
}
