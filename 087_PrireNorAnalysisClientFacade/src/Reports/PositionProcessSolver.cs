/*
 * Adds a position filter on the creator of each case (alias c) to a query template. It keeps cases
 * whose creator holds one of the chosen positions and, when empty values are included, also cases
 * whose creator holds none. DimensionFilterBase.GetFilter picks between the two methods.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class PositionProcessSolver : DimensionFilterBase, IDimensionFilterSolver
    {
        /// <summary>
        /// Overridden method to build filter with values
        /// </summary>
        /// <param name="filterMD"></param>
        protected override string GetFilterWithValues(FilterMD filterMD, string template)
        {
            var itemIds = GetValues(filterMD.DimensionParam.Values);
            // GetValues gives a comma-separated id list, so ids 3 and 7 make "IN (3, 7)".
            string filter = @" AND EXISTS (     SELECT idUser     FROM USERPOSITION usrPosition     WHERE usrPosition.idUser = c.idCreatorUser     AND usrPosition.idPosition IN ({0}) ) ";

            filter = string.Format(filter, itemIds);

            // The placeholder stays in front of the new condition, so later filters can still
            // append at the same spot.
            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + filter);
        }

        /// <summary>
        /// Overridden method to build filter with null values
        /// </summary>
        /// <param name="filterMD"></param>
        protected override string GetFilterWithNullValues(FilterMD filterMD, string template)
        {
            string filter;
            string cond1 = @" NOT EXISTS (     SELECT idUser     FROM USERPOSITION usrPosition     WHERE usrPosition.idUser = c.idCreatorUser )";
            string cond2 = @" EXISTS (     SELECT idUser     FROM USERPOSITION usrPosition     WHERE usrPosition.idUser = c.idCreatorUser     AND usrPosition.idPosition IN ({0}) )";

            // With no ids, only creators without any position match; with ids, a case passes
            // either test.
            if (filterMD.DimensionParam.Values.Count == 0)
                filter = string.Format(" AND ({0}) ", cond1);
            else
            {
                var itemIds = GetValues(filterMD.DimensionParam.Values);
                cond2 = string.Format(cond2, itemIds);
                filter = string.Format(" AND ({0} OR {1}) ", cond2, cond1);
            }

            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + filter);
        }
    }
}
