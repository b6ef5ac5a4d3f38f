/*
 * Describes a relational object only by the fields needed to delete it by its Guid. Building one
 * from a catalog object is not supported.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    public class RelationalObjectForDelete : IQueryParamsForRelationalObject, IRelationalObject
    {
        public bool? IsSystem { get; set; }
        public Guid Id { get; set; }
        public Objects Type { get; set; }
        public ScriptActionType ScriptActionType { get; set; } 
        public String TableName { get; set; }     

        /// <summary>
        /// The parameter shadows the property of the same name, so the check uses the argument and
        /// ignores the ScriptActionType property.
        /// </summary>
        public List<string> getParametersForQuery(ScriptActionType ScriptActionType)
        {
            List<string> parameters = new List<string>();
            // Only Delete yields parameters, the object's Guid; every other action gives an
            // empty list.
            if (ScriptActionType.Equals(ScriptActionType.Delete))
            {
                ObtainParametersForDeleteObjectByGuid(parameters);
            }
            return parameters;
        }

        private void ObtainParametersForDeleteObjectByGuid(List<String> parameters)
        {
            // Guid.ToString gives the hyphenated 32-digit form.
            parameters.Add(Id.ToString());
        }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            throw new NotSupportedException();
        }

        public bool Deleted { get; set; }
    }
}
