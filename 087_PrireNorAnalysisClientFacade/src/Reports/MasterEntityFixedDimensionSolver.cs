/*
 * Reads the items of a master-table dimension. It selects the id and display columns from the
 * entity's table through a data provider built from the stored configuration, then converts the
 * rows with BuildDimensionItemModel.
 */
#region Using Statements

using System.Collections.Generic;
using System.Data;
using PrireNor.Analysis.ClientFacade.Reports;
using Prirenor.DA;

#endregion

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class MasterEntityFixedDimensionSolver : EntityTypeBase, IEntityType
    {
        #region Properties

        private readonly CConfiguration _configuration;

        #endregion

        #region Constructors

        public MasterEntityFixedDimensionSolver(CConfiguration configuration)
        {
            _configuration = configuration;
        }

        #endregion

        #region Public methods

        public List<DimensionItemValue> GetItemsModel(EntityHelperModel columnModel, string type)
        {
            // The provider is disposed when the using block ends, which is after the rows have
            // been converted.
            using (var database = CDatabaseFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                // For example, IdColumnName ID, DisplayColumnName NAME and TableName T give
                // "SELECT ID, NAME FROM T ".
                var query = string.Format("SELECT {0}, {1} FROM {2} ",
                    columnModel.IdColumnName, columnModel.DisplayColumnName, columnModel.TableName);

                DataTable dtDimension = database.RunQuery(query, "dimension").Tables["Dimension"];

                return BuildDimensionItemModel(dtDimension, columnModel, type);
            }
        }

        #endregion
    }
}
