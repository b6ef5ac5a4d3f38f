/*
 * Entity-manager exception that also records which entity, attribute and value were rejected. The
 * three are fixed at construction and exposed read-only, while the error number and message go to
 * the base, which sets the EntityManager prefix.
 */
using System;

namespace PrireNor.Defs
{

    [Serializable]
    public class CEntityManagerInvalidAttributeException : CEntityManagerException
    {

        private string _entityName;
        private string _attributeName;
        /// <summary>
        /// Typed as object so any attribute value, null included, is kept as given.
        /// </summary>
        private object _attributeValue;

        public CEntityManagerInvalidAttributeException(string entityName, string attributeName, object attributeValue, ENumberError idError, string sMessage) : base(idError, sMessage)
        {
            this._entityName = entityName;
            this._attributeName = attributeName;
            this._attributeValue = attributeValue;
        }

        public string EntityName
        {
            get
            {
                return _entityName;
            }
        }

        public string AttributeName
        {
            get
            {
                return _attributeName;
            }
        }

        public object AttributeValue
        {
            get
            {
                return _attributeValue;
            }
        }
    }
}
