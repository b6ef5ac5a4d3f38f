using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Forms;

namespace Prirenor.DataServices.QueryForms
{
    /// <summary>
    /// Service facade class for handling all QueryForm data operations.
    /// </summary>
    public interface IQueryFormDataServiceFacade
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
