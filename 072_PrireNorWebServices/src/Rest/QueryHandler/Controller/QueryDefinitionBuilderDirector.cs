/*
 * Runs a builder's steps in the one order they depend on: create the definition and reserved
 * names, read the request, fill the model, then add dynamic filters, output columns and sorting.
 */
namespace PrireNor.Web.Services.Rest.QueryHandler.Controller
{
    class QueryDefinitionBuilderDirector
    {
        public void Construct(QueryDefinitionBuilder builder)
        {
            builder.BuildQueryDefinition();
            builder.BuildStandardParameters();
            builder.ExtractDefinitionData();
            builder.FillQueryDefinitionModel();
            builder.FillDynamicFilter();
            builder.FillDynamicOutputColumns();
            builder.SetSortColumns();
        }
    }
}
