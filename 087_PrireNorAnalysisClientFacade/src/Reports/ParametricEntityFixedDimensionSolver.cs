/*
 * Reads the items of a parametric dimension. It joins the entity's table with its companion table,
 * whose name adds an _EK suffix, on the primary key column that the metadata helper looks up, then
 * converts the rows with BuildDimensionItemModel.
 */
#region Using Statements

using System.Collections.Generic;
using System.Data;
using Prirenor.DA;

#endregion

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class ParametricEntityFixedDimensionSolver : EntityTypeBase, IEntityType
    {
        #region Properties

        private readonly CConfiguration _configuration;
        private readonly IMetadataHelper _metadataHelper;

        #endregion

        #region Constructors

        public ParametricEntityFixedDimensionSolver(CConfiguration configuration, IMetadataHelper helper)
        {
            _metadataHelper = helper;
            _configuration = configuration;
        }

        #endregion

        #region Public methods

        public List<DimensionItemValue> GetItemsModel(EntityHelperModel columnModel, string type)
        {
            using (var database = CDatabaseFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                // The metadata helper supplies the join column, keyed by the entity id held in
                // columnModel.
                var primaryKeyColumn = _metadataHelper.GetParametricEntityPrimaryKeyFromIdEnt(columnModel.Id);

                var query = "SELECT     {IDEKCOLUMNNAME},     {DISPLAYCOLUMNNAME} FROM {TABLE} INNER JOIN {TABLEEK} ON {TABLEEK}.{COLUMNNAME} = {TABLE}.{COLUMNNAME} ";

                query = query.Replace("{IDEKCOLUMNNAME}", columnModel.IdColumnName);
                query = query.Replace("{DISPLAYCOLUMNNAME}", columnModel.DisplayColumnName);
                query = query.Replace("{TABLE}", columnModel.TableName);
                query = query.Replace("{TABLEEK}", columnModel.TableName + "_EK");
                query = query.Replace("{COLUMNNAME}", primaryKeyColumn);

                DataTable dtDimension = database.RunQuery(query, "dimension").Tables["dimension"];

                return BuildDimensionItemModel(dtDimension, columnModel, type);
            }
        }

        #endregion
    }
}
