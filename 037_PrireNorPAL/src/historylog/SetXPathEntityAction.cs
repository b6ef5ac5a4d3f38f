/*
 * Attribute change tied to an entity by class name and primary key. It adds those two fields to
 * the JSON form. It also carries an optional flag for whether the entity existed when the change
 * was recorded.
 */
using Prirenor.UtilCommon.JSON;

namespace PrireNor.PAL.historylog {
    public class SetXPathEntityAction : SetXPathAction, EntityAction, IEntityActionForExistingEntity
    {
		private string entityClassName;
		private long entityPrimaryKey;

        /// <summary>
        /// Null until set; InMemoryHistoryLog.add sets it to the opposite of entity.isNew().
        /// </summary>
        private bool? entityExist;

		public SetXPathEntityAction()
		{ }

		public SetXPathEntityAction(string entityClassName, long entityPrimaryKey, string attributeName, object newValue, object oldValue)
			: base(attributeName, newValue, oldValue)
		{
			this.entityClassName = entityClassName;
			this.entityPrimaryKey = entityPrimaryKey;
		}

		public string getEntityClassName() {
			return entityClassName;
		}

		public long getEntityPrimaryKey() {
			return entityPrimaryKey;
		}

		public void setEntityClassName(string entityClassName) {
			this.entityClassName = entityClassName;
		}

		public void setEntityPrimaryKey(long entityPrimaryKey) {
			this.entityPrimaryKey = entityPrimaryKey;
		}

        public override void AddJSONValues(ref JSONObject valuesobject)
        {
            // Base values are added first, then the class name and primary key.
            base.AddJSONValues(ref valuesobject);

            valuesobject.put("entityClassName", this.entityClassName);
            valuesobject.put("entityPrimaryKey", this.entityPrimaryKey);
        }

        #region IEntityActionForExistingEntity Members

        public bool? EntityExist
        {
            get { return entityExist; }
            set { entityExist = value; }
        }

        #endregion
    }
}
