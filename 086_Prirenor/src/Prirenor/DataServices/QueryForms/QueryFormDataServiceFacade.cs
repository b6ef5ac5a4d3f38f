/*
 * Singleton facade that forwards query-form migration to the injected IQueryFormDataMigration and
 * returns its list unchanged. It holds no state besides that dependency and adds no checks of its
 * own.
 */
using System;
using System.Collections.Generic;

using PrireNor.BusinessEntities.Forms;

using PrireNor.DataServices.QueryForms.Migration;

using Prirenor.Injection.Attributes;
using StoredQueryForm = Prirenor.BusinessEntities.Forms.StoredQueryForm;

namespace PrireNor.DataServices.QueryForms
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class QueryFormDataServiceFacade : IQueryFormDataServiceFacade
    {
        private IQueryFormDataMigration _queryFormDataMigration;

        internal QueryFormDataServiceFacade(IQueryFormDataMigration queryFormDataMigration)
        {
            this._queryFormDataMigration = queryFormDataMigration;
        }

        /// <summary>
        /// Both Guids pass through as given, so the empty-list and exception behaviour is the
        /// migration's.
        /// </summary>
        public List<StoredQueryForm> MigrateQueryFormData(Guid guidQueryFormDefinition, Guid guidDuplicatedFrom)
        {
            return this._queryFormDataMigration.MigrateQueryFormData(guidQueryFormDefinition, guidDuplicatedFrom);
        }
    }
}
