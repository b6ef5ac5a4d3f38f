/*
 * Represents a stakeholder as a read-only entity holding an id, a name, a display name and a
 * display attribute, all fixed at construction. Property reads go through a static,
 * case-insensitive table of getter lambdas. Writes, relations, entity-type and metadata operations
 * throw InvalidOperationException.
 */
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.XPath;
using System;
using System.Collections.Generic;
using System.Data;

namespace PrireNor.EntityManager.Entities
{
    internal class StakeholderEntity : BaseEntity
    {
        #region properties

        /// <summary>
        /// Shared by all instances and keyed case-insensitively; only these four names are
        /// readable.
        /// </summary>
        private static Dictionary<string, Func<StakeholderEntity, object>> gets
            = new Dictionary<string, Func<StakeholderEntity, object>>(StringComparer.OrdinalIgnoreCase)
            {
                {"Id", (StakeholderEntity be) => be.getId()},
                {"Name", (StakeholderEntity be) => be.GetName()},
                {"DisplayName", (StakeholderEntity be) => be.GetDisplayName()},
                {
                    "DisplayAttribute", (StakeholderEntity baseEntity) => baseEntity.GetDisplayAttribute()
                }
            };

        private readonly string _name;
        private readonly string _displayName;
        private readonly string _displayAttrib;

        #endregion properties

        #region constructors

        public StakeholderEntity(DataRow values)
        {
            // Columns are read by position 0 to 3. The first must parse as an int, otherwise
            // int.Parse throws. DBNull columns become empty strings through ToString.
            this.id = int.Parse(values[0].ToString());
            _name = values[1].ToString();
            _displayName = values[2].ToString();
            _displayAttrib = values[3].ToString();
        }

        public StakeholderEntity(int id, string name, string displayName, string displayAttrib)
        {
            this.id = id;
            _name = name;
            _displayName = displayName;
            _displayAttrib = displayAttrib;
        }

        #endregion constructors

        public override string getEntityName()
        {
            // The name and class name are fixed strings rather than coming from metadata.
            return "StakeholderEntity";
        }

        public override string getClassName()
        {
            return "PrireNor.EntityManager.Entities.StakeholderEntity";
        }

        public override string getSurrogateKey()
        {
            // There is no surrogate key; String.Empty is returned.
            return String.Empty;
        }

        public override Dictionary<string, object> getVirtualBusinessKey()
        {
            // The business key is empty on every call.
            return new Dictionary<string, object>();
        }

        #region helpMethods

        private object GetDisplayAttribute()
        {
            return _displayAttrib;
        }

        private object GetName()
        {
            return _name;
        }

        private object GetDisplayName()
        {
            return _displayName;
        }

        #endregion helpMethods

        #region abstractMethods

        public override bool containsAttribute(string propertyName)
        {
            // True only for Id, Name, DisplayName and DisplayAttribute, in any casing.
            return gets.ContainsKey(propertyName);
        }

        public override object getXPath(PropertyTokenizer xPathTokenizer)
        {
            var xPath = xPathTokenizer.getCurrentPath();
            // The tokenizer's current path is evaluated with this stakeholder as the root.
            return XPathUtil.evaluateXPath(this, xPath);
        }

        protected override object GetPropertyValueByName(string propertyName)
        {
            // An unknown name throws KeyNotFoundException from the dictionary indexer.
            return gets[propertyName].Invoke(this);
        }

        public override Nullable<int> getEntityType()
        {
            // This and the overrides below reject every operation this entity does not support by
            // throwing InvalidOperationException.
            throw new System.InvalidOperationException("Operation getEntityType is not allowed in this context.");
        }

        public override IBaseEntity addRelation(string path, long id)
        {
            throw new System.InvalidOperationException("Operation addRelation is not allowed in this context.");
        }

        public override IBaseEntity addRelationWithId(string path, long id, bool createBackRelationScopeAction, bool createHistoryLogActions, bool isAttach = false)
        {
            throw new System.InvalidOperationException("Operation addRelationWithId is not allowed in this context.");
        }

        public override void SetPropertyValue(string propertyName, object newValue)
        {
            throw new System.InvalidOperationException("Operation SetPropertyValue is not allowed in this context.");
        }

        public override string GetFactOwnerAttribute(string factKey)
        {
            throw new System.InvalidOperationException("Operation GetFactOwnerAttribute is not allowed in this context.");
        }

        public override bool ExistsFactOwnerAttribute(string factKey)
        {
            throw new System.InvalidOperationException("Operation ExistsFactOwnerAttribute is not allowed in this context");
        }

        public override int getIdEnt()
        {
            throw new System.InvalidOperationException("Operation getIdEnt is not allowed in this context.");
        }

        public override Guid getGuidEnt()
        {
            throw new System.InvalidOperationException("Operation getGuidEnt is not allowed in this context.");
        }

        #endregion abstractMethods

        public override string toXML()
        {
            // XML serialization is rejected as well.
            throw new System.InvalidOperationException("this operation is not allowed in this context");
        }
    }
}
