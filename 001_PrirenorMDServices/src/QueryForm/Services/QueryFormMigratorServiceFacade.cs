/*
 * Migrates a query form into the catalog as one change set. It saves the form, migrates its stored
 * queries, and copies process links from the query form definition given by Guid onto the new
 * form; an empty Guid skips the copy.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.QueryForm.Entities;
using PrireNor.BusinessEntities.Forms;
using PrireNor.DataServices;
using StoredQueryForm = Prirenor.BusinessEntities.Forms.StoredQueryForm;

namespace Prirenor.MD.Services.QueryForm.Services
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class QueryFormMigratorServiceFacade : IQueryFormMigratorServiceFacade
    {
        #region Properties
        /// <summary>
        /// Owns the change-set calls; saving itself goes through the query form facade.
        /// </summary>
        private ICatalogQLClientServices _catalogQlClientServices;
        private IQueryFormServiceFacade _queryFormServiceFacade;

        #endregion

        #region Constructors

        public QueryFormMigratorServiceFacade(ICatalogQLClientServices catalogQlServices,
            IQueryFormServiceFacade queryFormServiceFacade)
        {
            _catalogQlClientServices = catalogQlServices;
            _queryFormServiceFacade = queryFormServiceFacade;
        }

        #endregion

        #region IQueryFormMigratorServiceFacade implementation

        /// <summary>
        /// Migrates a query form with capability of cancel changeset.
        /// </summary>
        public void MigrateQueryForm(Entities.QueryForm queryForm, List<StoredQueryForm> storedQueryForms, Guid guidQueryFormDefinition)
        {
            // The change set must be open before any save; every step runs inside it and is
            // committed only after all of them succeed.
            _catalogQlClientServices.BeginChangeSet();
            try
            {
                // Save Query Form
                _queryFormServiceFacade.Save(queryForm);

                // Save stored queries
                DataContext.QueryForms.MigrateStoredQueryForms(storedQueryForms);

                // Update associated processes and forms
                if (guidQueryFormDefinition != Guid.Empty)
                    _queryFormServiceFacade.CopyProcessesBetweenQueryForms(guidQueryFormDefinition, queryForm.Id);

                _catalogQlClientServices.CommitChangeSet();
            }
            catch
            {
                // Any exception rolls back the catalog change set and is rethrown with its
                // original stack trace by the bare throw.
                _catalogQlClientServices.RollbackChangeSet();
                throw;
            }
        }
        #endregion
    }
}
