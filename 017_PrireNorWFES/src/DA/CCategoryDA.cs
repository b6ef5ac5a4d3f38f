/*
 * Looks up the application that owns a category, either by the category's integer id or by its
 * guid, and returns the result as a DataTable named APPLICATION. Both lookups follow the same
 * path. Each opens a provider from the default configuration, builds a join from CATEGORY to
 * APPLICATION and binds the key as a named parameter. It then runs the query and wraps any
 * ProviderException in a DataAccessException carrying the consult-failure code. Each call opens
 * and disposes its own provider, so no state is shared between calls.
 */
#region Namespaces
using System;
using System.Data;
using System.Text;
using PrireNor.Defs;
using PrireNor.WFES.ExceptionManagement.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
#endregion

namespace PrireNor.WFES.DA
{
    public class CCategoryDA
    {
        #region CCategoryDA Methods

        /// <summary>
        /// Gets the application info for a given category
        /// </summary>
        /// <param name="iCategId">Category's id</param>
        /// <returns>A DataTable with the applicationInfo or empty</returns>
        public DataTable getApplicationInfo(int iCategId)
        {
            // The using block disposes the provider on every exit, including when the catch
            // rethrows as a DataAccessException.
            using (var layer = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(Prirenor.DA.CConfiguration.DefaultConfiguration))
            {
                try
                {
                    var sql = new StringBuilder(" SELECT APPLICATION.idApplication, APPLICATION.appName, ");
                    sql.Append(" APPLICATION.appDisplayName, APPLICATION.appCreationDate, ");
                    sql.Append(" APPLICATION.idAllocPrinciple, ");
                    sql.Append(" APPLICATION.guidApplication ");
                    // Because this is an inner join, an unknown category id, or a category whose
                    // application row is missing, yields no rows rather than an error.
                    sql.Append(" FROM CATEGORY, APPLICATION ");
                    sql.Append(" WHERE CATEGORY.idApplication = APPLICATION.idApplication ");
                    sql.Append(" AND CATEGORY.idCategory = @idCategory");
                    
                    // The id is bound as a parameter rather than concatenated into the SQL text.
                    layer.AddParameter("@idCategory", EDataType.Int, 0, iCategId);

                    // The table is read back under the same name passed to RunQuery, so these two
                    // strings must stay in step.
                    return layer.RunQuery(sql.ToString(), "APPLICATION").Tables["APPLICATION"];
                }
                catch (ProviderException provEx)
                {
                    // Only ProviderException is translated, and its message and the original
                    // exception are kept as the inner cause.
                    throw new DataAccessException(BaseApplicationException.ENumberError.DataServiceConsultFailiture, provEx.Message, provEx);
                }
            }
        }

        /// <summary>
        /// Gets the application info for a given category's id
        /// </summary>
        /// <param name="guidCategory">Category's guid</param>
        /// <returns>A DataTable with the applicationInfo or empty</returns>
        public DataTable GetApplicationInfo(Guid guidCategory)
        {
            using (var layer = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(Prirenor.DA.CConfiguration.DefaultConfiguration))
            {
                try
                {
                    var sql = new StringBuilder(" SELECT APPLICATION.idApplication, APPLICATION.appName, ");
                    sql.Append(" APPLICATION.appDisplayName, APPLICATION.appCreationDate, ");
                    sql.Append(" APPLICATION.idAllocPrinciple, ");
                    sql.Append(" APPLICATION.guidApplication ");
                    sql.Append(" FROM CATEGORY, APPLICATION ");
                    sql.Append(" WHERE CATEGORY.idApplication = APPLICATION.idApplication ");
                    // This is the same query as the int overload except for the filter column, so
                    // keep both select lists identical and callers will see the same columns.
                    sql.Append(" AND CATEGORY.guidCategory = @guidCategory");

                    layer.AddParameter("@guidCategory", EDataType.Guid, 0, guidCategory);

                    return layer.RunQuery(sql.ToString(), "APPLICATION").Tables["APPLICATION"];
                }
                catch (ProviderException provEx)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.DataServiceConsultFailiture, provEx.Message, provEx);
                }
            }
        }

        #endregion

        #region IDisposable Impl

        public void Dispose()
        {
            
        }

        #endregion

    }
}
