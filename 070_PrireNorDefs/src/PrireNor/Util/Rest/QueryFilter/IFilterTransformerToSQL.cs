/*
 * Declares how query filters, given as raw text or already parsed, become plain SQL or SQL with
 * separate parameters.
 */
namespace Prirenor.Util.Rest.QueryFilter {
    using Prirenor.oData.Core.Query.Actions.Parsers.Elements;

    public interface IFilterTransformerToSQL {
        string Transform(string filters, bool filterNotInLambda = false);

        string Transform(Element<Filter> parsedFilters, bool filterNotInLambda = false);

        ParametrizedSQL TransformWithParameters(Element<Filter> parsedFilters,
            bool filterNotInLambda = false);
    }
}
