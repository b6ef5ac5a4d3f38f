using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Forms;
using Prirenor.DataServices.Entities;
using Prirenor.Persistence;

namespace Prirenor.DataServices.QueryForms.Migration
{
    /// <summary>
    /// Class that defines all required methods to handle the information of query form test objects.
    /// </summary>
    interface IQueryFormDataMigration
    {
        #region Interface methods

        /// <summary>
        /// Migrates all query form bound data respecting CopyAllColumns setting
        /// </summary>
        /// <param name="guidQueryFormDefinition">Query form guid</param>
        /// <param name="guidDuplicatedFrom">Duplicated query guid</param>
        /// <returns>Duplicated query form data</returns>
        List<StoredQueryForm> MigrateQueryFormData(Guid guidQueryFormDefinition, Guid guidDuplicatedFrom);

        #endregion Interface methods
    }
}
