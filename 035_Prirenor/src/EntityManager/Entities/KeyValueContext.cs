/*
 * Read-only entity view over the key/value actions stored in its history log. Reading an attribute
 * gives the new value of the last KeyValueAction recorded for it. The special name "All" returns a
 * Hashtable of every such attribute mapped to its latest value. XPath reads pass the tokenizer's
 * current path to GetPropertyValue. containsAttribute always answers false, and mutating or
 * identity operations throw InvalidOperationException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PrireNor.PAL;
using PrireNor.PAL.historylog;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.XPath;
using PrireNor.PALII.PrireNor.PAL.historylog;

namespace PrireNor.EntityManager.Entities
{
    internal class KeyValueContext : BaseEntity
    {
        /// <summary>
        /// Matched ignoring case, so "all" and "ALL" also request the full table.
        /// </summary>
        public const String AllKeyValues = "All";

        /// <summary>
        /// This constructor sets no history log, and every property read depends on one.
        /// </summary>
        public KeyValueContext()
        {

        }

        internal KeyValueContext(IHistoryLog historyLog)
        {
            // The history log given here is the only source of values this entity returns.
            setHistoryLog(historyLog);
        }

        public override string getEntityName()
        {
            return "KeyValueContext";
        }

        public override string getClassName()
        {
            return "PrireNor.EntityManager.Entities.KeyValueContext";
        }

        public override string getSurrogateKey()
        {
            return string.Empty;
        }

        public override Dictionary<string, object> getVirtualBusinessKey()
        {
            return new Dictionary<string, object>();
        }

        public override bool containsAttribute(string propertyName)
        {
            // Reports no attributes, even though reads through GetPropertyValueByName can return
            // values.
            return false;
        }

        public string getDisplayAttrib()
        {
            return null;
        }

        public override object getXPath(PropertyTokenizer xPathTokenizer)
        {
            String path = xPathTokenizer.getCurrentPath();
            // The whole current path is passed as the property name, so a path of "All" returns
            // the full table.
            return GetPropertyValue(path);
        }

        public object GetBAContext()
        {
            // Returns the object itself.
            return this;
        }

        /// <summary>
        /// Return the property value for an attribute.
        /// Search the value in the historylog related to the attribute
        /// </summary>
        /// <param name="propertyName">attribute</param>
        /// <returns>object value</returns>
        protected override object GetPropertyValueByName(string propertyName)
        {

            object valueToReturn = null;
            if (propertyName.Equals(AllKeyValues, StringComparison.OrdinalIgnoreCase))
            {
                // Actions are matched by exact runtime type, so subclasses of KeyValueAction are
                // left out. A fresh KeyValueAction is created only to get that type.
                List<IScopeAction> listKeyValue = getHistoryLog().getActions().FindAll(scope => scope.GetType() == (new KeyValueAction()).GetType());
                Hashtable htKeyValue = new Hashtable();
                // Example: actions color=red, size=2, color=blue give the table {color: blue,
                // size: 2}, and an empty log gives an empty table.
                foreach (KeyValueAction keyValue in listKeyValue)
                {
                    // A later action for the same attribute overwrites the earlier one, so the
                    // latest value wins.
                    htKeyValue[((AttributeAction)keyValue).getAttributeName()] = ((AttributeAction)keyValue).getNewValue();
                }
                valueToReturn = htKeyValue;
            }
            else
            {
                // Only this attribute's actions are read. The foreach casts each non-null entry to
                // KeyValueAction, so an action of another type in the list throws
                // InvalidCastException.
                var listValueKeys = getHistoryLog().getAttributeActions(propertyName);

                foreach (KeyValueAction kva in listValueKeys)
                {
                    if (kva != null)
                    {
                        // The last non-null action wins; with none, the method returns null.
                        valueToReturn = ((AttributeAction)kva).getNewValue();
                    }
                }
            }
            return valueToReturn;
        }

        public override int? getEntityType()
        {
            // This and every remaining override reject the operation, so the context can only be
            // read.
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
            throw new InvalidOperationException("Operation ExistsFactOwnerAttribute is not allowed in this context.");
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
            throw new InvalidOperationException("Operation toXML is not allowed in this context.");
        }
    }
}
