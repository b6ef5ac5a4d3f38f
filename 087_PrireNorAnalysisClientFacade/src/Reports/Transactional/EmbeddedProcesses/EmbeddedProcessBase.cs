/*
 * Shared base for the embedded-process reports, holding the dimension filter manager and the
 * configuration service they are built with. ApplyFilters turns each report dimension into a
 * filter keyed on c.idCreatorUser. It then clears any dimension placeholders still left, so the
 * SQL templates stay runnable with no dimensions. GetData runs a prepared sentence with its
 * parameters through the default ODS data provider and returns one named table.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.WFES.Query.DA.Ods;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    internal abstract class EmbeddedProcessBase
    {
        private readonly IFilterDimensionManager _dimensionSolver;
        private readonly IConfigurationService _configurationService;

        protected EmbeddedProcessBase(IFilterDimensionManager dimensionSolver, IConfigurationService configurationService)
        {
            _dimensionSolver = dimensionSolver;
            _configurationService = configurationService;
        }

        protected IFilterDimensionManager DimensionSolver
        {
            get
            {
                return _dimensionSolver;
            }
        }

        protected IConfigurationService ConfigurationService
        {
            get
            {
                return _configurationService;
            }
        }

        /// <summary>
        /// A null filter, missing report filters or missing dimensions give an empty filter list.
        /// The manager still processes the query, and the trailing replacements then strip the
        /// placeholders.
        /// </summary>
        protected string ApplyFilters(FilterParameter filters, string query, string reportType, bool includeClosedValues)
        {
            List<FilterMD> filterMd = new List<FilterMD>();
            if (filters != null && filters.ReportFilters != null && filters.ReportFilters.Dimension != null)
            {
                filterMd.AddRange(filters.ReportFilters.Dimension.Select(dimension => new FilterMD("c", "idCreatorUser", includeClosedValues, dimension)));
            }

            return DimensionSolver.ApplyFilters(query, reportType, filterMd).Replace("{DIMENSION_CONDITION}", string.Empty)
                                                                          .Replace("{DIMENSION_JOIN}", string.Empty);
        }

        protected DataTable GetData(QuerySentence sentence, string tableName)
        {
            DataTable data;
            // The provider is disposed when the using block ends, after the table has been read
            // out.
            using (var provider = PrireNor.WFES.Query.DA.Ods.OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Default, CConfiguration.DefaultConfiguration))
            {
                foreach (QueryParam param in sentence.Params)
                {
                    provider.AddParameter(param.Name, param.DataType, param.Size, param.Value);
                }
                data = provider.RunQuery(sentence.Query, tableName).Tables[tableName];
            }
            return data;
        }
    }
}
