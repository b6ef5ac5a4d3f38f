/*
 * Exposes user and organization data as named, read-only properties of a context entity so that
 * XPath expressions can navigate them. A static, case-insensitive table maps each property name to
 * a loader. containsAttribute checks that table, and GetPropertyValueByName runs the matching
 * loader. Collection properties query entity tables through the persistence manager, filtered by
 * the shared Filter string. CurrentUser loads the WFUSER row for the user id given at construction
 * and keeps it. Every loader goes through getPersistenceManager(), so reading a property depends
 * on the manager the owner has set on this entity.
 */
using Prirenor.Injection;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.XPath;
using PrireNor.Web.Interfaces.PAL;
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrireNor.EntityManager.Entities
{
    internal class BAContext : BaseEntity, IFilterable
    {

        /// <summary>
        /// User id that CurrentUser is looked up by; BAContextManager passes 0 when its cache holds
        /// no user id.
        /// </summary>
        private readonly int _idUser;
        private IBaseEntity _currentUser;

        /// <summary>
        /// Filter text applied to every collection lookup; all of them share it, and GetEntity may
        /// rewrite it in place.
        /// </summary>
        public string Filter
        {
            get;
            set;
        }

        public BAContext(int idUser)
        {
            _idUser = idUser;
        }


        public override string getEntityName()
        {
            return "BAContext";
        }

        public override string getClassName()
        {
            return "PrireNor.EntityManager.Entities.BAContext";
        }

        public override string getSurrogateKey()
        {
            // A context has no key of its own: the surrogate key is empty, and the business key is
            // a new, empty dictionary on each call.
            return string.Empty;
        }

        public override Dictionary<string, object> getVirtualBusinessKey()
        {
            return new Dictionary<string, object>();
        }

        public override bool containsAttribute(string propertyName)
        {
            // Names match regardless of letter case, because Gets is built with
            // StringComparer.OrdinalIgnoreCase.
            return Gets.ContainsKey(propertyName);
        }

        public override object getXPath(PropertyTokenizer xPathTokenizer)
        {
            // Only the tokenizer's current path segment is evaluated, with this entity as the
            // XPath root.
            string currentXpath = xPathTokenizer.getCurrentPath();
            return XPathUtil.evaluateXPath(this, currentXpath);
        }

        public object GetCurrentUser()
        {            
            // Loads the user once and keeps it; if find returns null the field stays null, and the
            // next call queries again.
            return _currentUser ?? (_currentUser = getPersistenceManager().find("PrireNor.EntityManager.Entities.WFUSER", _idUser));
        }

        private ArrayList GetEntity(string entityName)
        {
            // A null filter becomes empty, and the empty string is stored back into Filter, so
            // later reads see "" instead of null.
            if (Filter == null)
            {
                Filter = "";
            }

            // The prefix test ignores case, and the rewritten text is stored back into Filter
            // before being passed on; for example, "id == 12" becomes "id = 12" for this and every
            // later lookup.
            if (Filter.StartsWith("id == ", StringComparison.CurrentCultureIgnoreCase))
            {
                Filter = Filter.Replace("id == ", "id = ");
            }

            return getPersistenceManager().getEntities(entityName, Filter);
        }


        #region Implementation of IBaseEntity

        protected override object GetPropertyValueByName(string propertyName)
        {
            // propertyName must be a key of Gets (see containsAttribute); any other name makes the
            // dictionary indexer throw KeyNotFoundException.
            return Gets[propertyName].Invoke(this);
        }

        /// <summary>
        /// Every collection property calls GetEntity with an entity table name, so they all share
        /// the current Filter; CurrentUser is the only entry that ignores it.
        /// </summary>
        private static readonly Dictionary<string, Func<BAContext, object>> Gets = new Dictionary<string, Func<BAContext, object>>(StringComparer.OrdinalIgnoreCase)
        {                           
            {"CurrentUser", (be) => be.GetCurrentUser()},
            {"Users", (be) => be.GetEntity("WFUSER")},
            {"Positions", (be) => be.GetEntity("ORGPOSITION")},
            {"Locations", (be) => be.GetEntity("LOCATION")},
            {"Areas", (be) => be.GetEntity("AREA")},
            {"Roles", (be) => be.GetEntity("ROLE")},
            {"Skills", (be) => be.GetEntity("SKILL")},
        };



        public override int? getEntityType()
        {
            throw new NotImplementedException();
        }
        
        public override IBaseEntity addRelation(string path, long id)
        {
            throw new NotImplementedException();
        }

        public override IBaseEntity addRelationWithId(string path, long id, bool createBackRelationScopeAction, bool createHistoryLogActions, bool isAttach = false)
        {
            throw new NotImplementedException();
        }

        public override void SetPropertyValue(string propertyName, object newValue)
        {
            throw new NotImplementedException();
        }

        public override string GetFactOwnerAttribute(string factKey)
        {
            throw new NotImplementedException();
        }

        public override bool ExistsFactOwnerAttribute(string factKey)
        {
            throw new NotImplementedException();
        }

        public override int getIdEnt()
        {
            throw new NotImplementedException();
        }

        public override Guid getGuidEnt()
        {
            throw new NotImplementedException();
        }

        public override String toXML()
        {
            throw new NotImplementedException();
        }

        #endregion

    }
}
