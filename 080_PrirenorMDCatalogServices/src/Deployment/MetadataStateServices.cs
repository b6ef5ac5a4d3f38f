/*
 * Reads and updates each metadata object's deployment state in the BAMETADATASTATE table, using
 * data providers from the injected factory. GetDeploymentState reads one object's stored value as
 * a MetadataState and falls back to a default when nothing is stored. The public Mark methods all
 * delegate to SetDplyStateInDevRows with a MetadataChange. That method first makes sure a state
 * row exists for each id, then sets or clears bit flags in MtdState through database-side bitwise
 * functions. Each method that queries takes a fresh provider and disposes it in a finally block.
 */
#region

using System;
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Registration;
using Prirenor.MD.Deployment;
using Prirenor.MD.Persistence;

#endregion

namespace Prirenor.MD.CatalogServices.Deployment
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class MetadataStateServices : IMetadataStateServices
    {
        /// <summary>
        /// Supplies the provider for each call and the configuration used to choose the database
        /// function prefix.
        /// </summary>
        private readonly IDataProviderFactory _dataProviderFactory;

        public MetadataStateServices(IDataProviderFactory dataProviderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
        }

        #region Implementation of IMetadataStateServices

        /// <summary>
        /// Gets the deployment state for a metadata object
        /// </summary>
        /// <param name="guid">Metadata's guid</param>
        /// <returns>The deployment state</returns>
        public MetadataState GetDeploymentState(Guid guid)
        {
            // Guid.Empty is rejected before any provider is requested.
            if (guid.Equals(Guid.Empty))
            {
                throw new ArgumentException("Invalid guid", "guid");
            }

            // When no state row exists, or its value is NULL, the object counts as ExistsInDev.
            MetadataState state = MetadataState.ExistsInDev;
            IDataProvider provider = GetDataProvider();

            const string query = @"SELECT mtdState FROM BAMETADATASTATE WHERE objectId = @objectId";

            // The guid is bound as a parameter here rather than formatted into the SQL text.
            provider.AddParameter("@objectId", EDataType.VarChar, 0, guid);

            try
            {
                var queryState = provider.RunQueryScalar(query);
                // Any stored value is read as an Int32 and cast straight to MetadataState. Because
                // the update path sets and clears single bits, the result can be a combination of
                // flags rather than one named value.
                if (queryState != null && queryState != DBNull.Value)
                {
                    state = (MetadataState)Convert.ToInt32(queryState);
                }

                return state;
            }
            finally
            {
                // The provider is disposed in finally, so it is released whether the query
                // succeeds or throws.
                provider.Dispose();
            }
        }

        /// <summary>
        /// For each listed object, clears IsInDeploy and sets ExistsInProd, creating any missing
        /// state row first.
        /// </summary>
        public void MarkAllProdRowsInDev(List<Guid> objectsId)
        {
            this.SetDplyStateInDevRows(objectsId, MetadataChange.RegisterProdPkg);
        }

        /// <summary>
        /// Sets the IsInDeploy flag on each listed object and keeps the other bits.
        /// </summary>
        public void MarkAllDplyPkgRowsInDev(List<Guid> objectsId)
        {
            this.SetDplyStateInDevRows(objectsId, MetadataChange.RegisterDeployPkg);
        }

        /// <summary>
        /// Takes the same path as MarkAllProdRowsInDev: clears IsInDeploy and sets
        /// ExistsInProd.
        /// </summary>
        public void MarkAllDplyRowsInDev(List<Guid> objectsId)
        {
            this.SetDplyStateInDevRows(objectsId, MetadataChange.RegisterProdPkg);
        }

        /// <summary>
        /// Clears IsInDeploy on each listed object; the other flags stay as stored.
        /// </summary>
        public void MarkAllCancelDplyPkgRowsInDev(List<Guid> objectsId)
        {
            this.SetDplyStateInDevRows(objectsId, MetadataChange.RegisterCancelDeployPkg);
        }

        /// <summary>
        /// Sets the deployment state to specified objects
        /// </summary>
        /// <param name="objectsId">List of guids of objects</param>
        /// <param name="state">Deployment state</param>
        private void SetDplyStateInDevRows(List<Guid> objectsId, MetadataChange state)
        {
            // One provider serves the whole list. An empty list runs no statement, but the
            // provider is still created and disposed.
            IDataProvider provider = GetDataProvider();

            try
            {
                foreach (Guid objGuid in objectsId)
                {
                    // First time, set new objects to in Development mode
                    string query =
                        "INSERT INTO BAMETADATASTATE(ObjectId, MtdState) " +
                        "SELECT ObjectId = '{0}', MtdState = {1} WHERE (SELECT COUNT (*) FROM BAMETADATASTATE WHERE ObjectId='{0}') = 0";
                    // Oracle requires a FROM clause on SELECT, hence the DUAL form. Both forms
                    // insert only when no row exists yet for the id.
                    if (provider.ProviderType == EProviderType.Oracle)
                    {
                        query =
                            "INSERT INTO BAMETADATASTATE(ObjectId, MtdState) " +
                            "SELECT '{0}', {1} FROM DUAL WHERE (SELECT COUNT (*) FROM BAMETADATASTATE WHERE ObjectId='{0}') = 0";
                    }

                    // The guid and the ExistsInDev value are formatted into the SQL text. The
                    // insert runs before the update so that the update has a row to change.
                    provider.RunQuery(string.Format(query, objGuid,
                                Convert.ToInt32(MetadataState.ExistsInDev)));

                    string value = string.Empty;
                    if (state == MetadataChange.RegisterDeployPkg)
                    {
                        // Add scheduled-on-package flag
                        value = string.Format("{0}fnBA_UTL_BitwiseTurnON(MtdState, {1})", provider.DatabaseProperties.GetFunctionPrefix(_dataProviderFactory.GetConfiguration()), Convert.ToInt32(MetadataState.IsInDeploy));
                    }
                    else if (state == MetadataChange.RegisterProdPkg)
                    {
                        // Remove scheduled-on-package flag and add packaged flag
                        value = string.Format("{0}fnBA_UTL_BitwiseTurnON({0}fnBA_UTL_BitwiseTurnOFF(MtdState, {1}), {2})", provider.DatabaseProperties.GetFunctionPrefix(_dataProviderFactory.GetConfiguration()),
                                              Convert.ToInt32(
                                                  MetadataState
                                                      .IsInDeploy),
                                              Convert.ToInt32(
                                                  MetadataState
                                                      .ExistsInProd));
                    }
                    else if (state == MetadataChange.RegisterCancelDeployPkg)
                    {
                        // Remove scheduled-on-package flag
                        value = string.Format("{0}fnBA_UTL_BitwiseTurnOFF(MtdState, {1})", provider.DatabaseProperties.GetFunctionPrefix(_dataProviderFactory.GetConfiguration()), Convert.ToInt32(MetadataState.IsInDeploy));
                    }

                    // For a guid g this produces "update BAMETADATASTATE set MtdState = <value>
                    // where ObjectId in ('g')", which applies the chosen bitwise expression to
                    // that one row.
                    query = string.Format
                        ("update {0} set {1} = {2} where {3} in ({4})",
                         "BAMETADATASTATE",
                         "MtdState", //1
                         value, //2
                         "ObjectId", //3
                         string.Format("'{0}'",
                                       objGuid)); //4

                    provider.RunQuery(query);
                }
            }
            finally
            {
                provider.Dispose();
            }
        }

        private IDataProvider GetDataProvider()
        {
            return _dataProviderFactory.GetDataProvider();
        }

        #endregion
    }
}
