/*
 * Lists the system dimensions from the catalog service as resource-label keys rather than display
 * text. Their items come from running a query built by ISystemDefinitionManager for the current
 * user. If that query returns no rows, the same dimension is queried again for the user's boss,
 * and so on up the chain, until rows appear or no boss is recorded. The manager then turns the
 * resulting table into item values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Prirenor.DA;
using PrireNor.Analysis.ClientFacade.Reports.Services;
using PrireNor.BusinessEntities;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.Log;
using PrireNor.UI;
using Prirenor.Metadata.Analytics;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class SystemDimensionList : IDimensionSelector
    {
        private CConfiguration _configuration;
        private ISystemDefinitionManager _manager;
        /// <summary>
        /// A format template passed to the manager's GetQuery, which builds the final statement
        /// from it.
        /// </summary>
        private const string _dimensionQuery = "SELECT {0} FROM {1} {2}";
        private readonly ICatalogServiceFacade _catalogServiceFacade;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemDimensionList"/> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="manager">Instance of the ISystemDefinitionManager Class</param>
        /// <param name="catalogServiceFacade">ICatalogServiceFacade service</param>
        public SystemDimensionList(CConfiguration configuration, ISystemDefinitionManager manager, ICatalogServiceFacade catalogServiceFacade)
        {
            _configuration = configuration;
            _manager = manager;
            _catalogServiceFacade = catalogServiceFacade;
        }

        /// <summary>
        /// Will return the system dimensions
        /// </summary>
        /// <param name="credential">active credential</param>
        /// <param name="processId">processId</param>
        public List<Dimension> GetDimensions(ICredential credential, int processId)
        {
            var systemDimensions = _catalogServiceFacade.GetAllSystemDimension();
            var dimensions = new List<Dimension>();

            for (int i = 0; i < systemDimensions.Count; i++)
            {
                Dimension model = BuildDimensionModel(systemDimensions[i]);
                dimensions.Add(model);
            }
            return dimensions;
        }

        /// <summary>
        /// System dimensions are looked up by guid.
        /// </summary>
        public List<DimensionItemValue> GetDimensionItemsByDimensionId(ICredential credential, int id)
        {
            throw new NotSupportedException("System dimensions are looked up by guid.");
        }

        public List<DimensionItemValue> GetDimensionItemsByDimensionGuid(Defs.ICredential credential,
                                                                     string guid)
        {
            // The query is built for the requesting user. FindUserEntityMembers may rebuild it for
            // the boss chain, but GetModel only receives the guid and the rows found.
            string query = _manager.GetQuery(guid, credential.UserId, _dimensionQuery);
            DataTable data = FindUserEntityMembers(credential.UserId, guid, query);

            return _manager.GetModel(guid, data);
        }

        private DataTable FindUserEntityMembers(int idUser, string guid, string query)
        {
            using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                DataSet data = provider.RunQuery(query, "Dimension");
                DataTable dataTable = data.Tables["Dimension"];

                // An empty result triggers the boss lookup. The recursion stops at the first level
                // that returns rows, or when GetBossId returns 0. The outer provider stays open
                // while the nested calls run.
                if (dataTable.Rows.Count < 1)
                {
                    int bossId = GetBossId(idUser);

                    if (bossId != 0)
                    {
                        query = _manager.GetQuery(guid, bossId, _dimensionQuery);
                        dataTable = FindUserEntityMembers(bossId, guid, query);

                        if (dataTable.Columns.Contains("fullName"))
                        {
                            // Sorting is applied to DefaultView, not to the Rows collection, so
                            // only readers that use the view see rows ordered by fullName. It is
                            // only set on tables that come from the boss fallback.
                            dataTable.DefaultView.Sort = "fullName";
                        }
                    }
                }
                return dataTable;
            }
        }

        /// <summary>
        /// Fills the model.
        /// </summary>
        private Dimension BuildDimensionModel(Prirenor.Metadata.Analytics.Dimension currentSystemDimension)
        {
            Dimension model = new Dimension();
            // Note: for Description and Name these properties are actually
            // resource labels to allow me sent resource labels instead of names    
            string normalizedCatalogName = currentSystemDimension.CatalogName.Trim().Replace(" ", string.Empty).ToLower(CultureInfo.InvariantCulture);
            // Names are trimmed, stripped of spaces and lowercased with the invariant culture.
            // Example: a catalog name " Case Status " becomes
            // "bz-rp-components-dimension-casestatus-description". Name uses DisplayName and
            // Description uses CatalogName.
            model.Description = $"bz-rp-components-dimension-{normalizedCatalogName}-description";
            model.Name = $"bz-rp-components-dimension-{currentSystemDimension.DisplayName.Trim().Replace(" ", string.Empty).ToLower(CultureInfo.InvariantCulture)}-label";
            model.Type = "system";
            model.Guid = currentSystemDimension.Id.ToString();
            return model;
        }

        private int GetBossId(int idUser)
        {
            using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                string query = "SELECT idBossUser FROM WFUSER WHERE idUser = @idUser AND idBossUser IS NOT NULL";
                provider.AddParameter("@idUser", idUser);

                DataSet data = provider.RunQuery(query, "BossUser");
                var idBossUserTable = data.Tables["BossUser"];

                // A missing row, or a null idBossUser (excluded by the WHERE clause), gives 0,
                // which callers read as no boss. The cast requires the column to come back as a
                // boxed int.
                return (idBossUserTable.Rows.Count > 0) ? (int)idBossUserTable.Rows[0]["idBossUser"] : 0;
            }
        }
    }
}
