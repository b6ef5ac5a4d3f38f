/*
 * Read-only entity wrapping an id, name, display name and Guid, built either from a DataRow or
 * from direct values. Property reads go through the static, case-insensitive gets map:
 * containsAttribute tests its keys and GetPropertyValueByName calls the matching delegate. XPath
 * reads hand the entity itself to XPathUtil. Setting values, relations, facts, entity identity and
 * XML output all throw InvalidOperationException.
 */
namespace PrireNor.EntityManager.Entities
{
    using System;
    using System.Collections.Generic;

    using PrireNor.PAL;
    using PrireNor.PAL.BeanUtils;
    using PrireNor.PAL.XPath;

    internal class GenericMetadataEntity : BaseEntity
    {
        private readonly string _name;

        private readonly string _displayName;

        /// <summary>
        /// Shared by all instances. Keys ignore case, so "NAME" and "name" both reach GetName.
        /// These four names are the only readable properties.
        /// </summary>
        private static Dictionary<string, Func<GenericMetadataEntity, object>> gets = new Dictionary<string, Func<GenericMetadataEntity, object>>(StringComparer.OrdinalIgnoreCase) {
           {"id", be => be.getId() },
           {"Name",       be =>  be.GetName() },
           {"DisplayName",    be =>  be.GetDisplayName()},
           {"Guid",    be =>  be.GetGuid() } };

        /// <summary>
        /// Columns are read by position: 0 id, parsed as an int; 1 name; 2 display name; 3 Guid
        /// text. A non-numeric id, including a database null, which becomes empty text, or
        /// malformed Guid text throws FormatException.
        /// </summary>
        public GenericMetadataEntity(System.Data.DataRow values) : this(int.Parse(values[0].ToString()), values[1].ToString(), values[2].ToString())
        {
            this.SetGuid(new Guid(values[3].ToString()));
        }

        public GenericMetadataEntity(int id, string name, string displayName) 
        {
           // Calling this constructor directly sets no Guid; only the DataRow constructor sets
           // one.
           this.id = id;
           this._name = name;
           this._displayName = displayName;
        }

        public override string getEntityName()
        {
            return "GenericMetadataEntity";
        }

        public override string getClassName()
        {
            return "PrireNor.EntityManager.Entities.GenericMetadataEntity";
        }

        private object GetName()
        {
            return this._name;
        }

        private object GetDisplayName()
        {
            return this._displayName;
        }

        public override string getSurrogateKey()
        {
            // There is no surrogate key, and the virtual business key below is always empty.
            return string.Empty;
        }

        public override Dictionary<string, object> getVirtualBusinessKey()
        {
            return new Dictionary<string, object>();
        }

        public override bool containsAttribute(string propertyName)
        {
           // True only for the four keys in gets, compared ignoring case.
           return gets.ContainsKey(propertyName);
        }

        public override object getXPath(PropertyTokenizer xPathTokenizer)
        {
            string currentPath = xPathTokenizer.getCurrentPath();
            // The tokenizer's current path is evaluated against this object, so XPath steps end up
            // reading the properties listed in gets.
            return XPathUtil.evaluateXPath(this, currentPath);
        }

        protected override object GetPropertyValueByName(string propertyName)
        {
          // An unknown name throws KeyNotFoundException from the dictionary indexer;
          // containsAttribute answers the same question without throwing.
          return gets[propertyName](this);
        }

        public override int? getEntityType()
        {
            // This and every remaining override reject the operation, which keeps the entity
            // read-only.
            throw new InvalidOperationException("Operation getEntityType is not allowed in this context.");
        }

        public override IBaseEntity addRelation(string path, long id)
        {
            throw new InvalidOperationException("Operation addRelation is not allowed in this context.");
        }

        public override IBaseEntity addRelationWithId(string path, long id, bool createBackRelationScopeAction, bool createHistoryLogActions, bool isAttach = false)
        {
            throw new InvalidOperationException("Operation addRelationWithId is not allowed in this context.");
        }

        public override void SetPropertyValue(string propertyName, object newValue)
        {
            throw new InvalidOperationException("Operation SetPropertyValue is not allowed in this context.");
        }

        public override string GetFactOwnerAttribute(string factKey)
        {
            throw new InvalidOperationException("Operation GetFactOwnerAttribute is not allowed in this context.");
        }

        public override bool ExistsFactOwnerAttribute(string factKey)
        {
            throw new InvalidOperationException("Operation ExistsFactOwnerAttribute is not allowed in this context");
        }

        public override int getIdEnt()
        {
            throw new InvalidOperationException("Operation getIdEnt is not allowed in this context.");
        }

        public override Guid getGuidEnt()
        {
            throw new InvalidOperationException("Operation getGuidEnt is not allowed in this context.");
        }

        public override string toXML()
        {
            throw  new InvalidOperationException("this operation is not allowed in this context");
        }
    }
}
