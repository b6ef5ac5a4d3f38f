/*
 * Adds a position filter on open work items (alias wi) to a query template. The check runs on the
 * item's current assignees whose assignment row has deleted = 0, joined to their USERPOSITION
 * rows, and when empty values are included it also keeps items with no such assignee position.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class PositionTaskOpenSolver : DimensionFilterBase, IDimensionFilterSolver
    {
        /// <summary>
        /// Overridden method to build filter with values
        /// </summary>
        /// <param name="filterMD"></param>
        protected override string GetFilterWithValues(FilterMD filterMD, string template)
        {
            var itemIds = GetValues(filterMD.DimensionParam.Values);
            // A work item matches when at least one non-deleted current assignee holds one of the
            // listed positions; ids 3 and 7 give "IN (3, 7)".
            string filter = @" AND EXISTS (   SELECT idWorkItem   FROM CURRENTASSIGNEE cassig   INNER JOIN USERPOSITION usrPosition ON usrPosition.IdUser = cassig.idUser   WHERE cassig.deleted = 0   AND cassig.idWorkItem = wi.idWorkItem   AND usrPosition.idPosition IN ({0}) ) ";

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
            // Matches work items with no non-deleted current assignee that has a position row,
            // which also covers items with no current assignee at all.
            string cond1 = @" NOT EXISTS (    SELECT idWorkItem    FROM CURRENTASSIGNEE cassig    INNER JOIN USERPOSITION usrPosition ON usrPosition.IdUser = cassig.idUser    WHERE cassig.deleted = 0    AND cassig.idWorkItem = wi.idWorkItem ) ";
            string cond2 = @" EXISTS (     SELECT idWorkItem     FROM CURRENTASSIGNEE cassig     INNER JOIN USERPOSITION usrPosition ON usrPosition.IdUser = cassig.idUser     WHERE cassig.deleted = 0     AND cassig.idWorkItem = wi.idWorkItem     AND usrPosition.idPosition IN ({0}) ) ";

            // With no ids only that test remains; with ids a work item passes either test.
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
