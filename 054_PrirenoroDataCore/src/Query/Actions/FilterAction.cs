using Prirenor.oData.Controllers;
using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Query.Actions.Evaluators;
using Prirenor.oData.Core.Query.Actions.Parsers;
using Prirenor.oData.Core.Routing;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.oData.Core.Query.Actions
{
    /// <summary>
    /// The filter query option allows clients to filter a collection of resources that are addressed by a request URL. 
    /// The expression specified with the filter option is evaluated for each resource in the collection, 
    /// and only items where the expression evaluates to true are included in the response.
    /// </summary>
    class FilterAction : Action
    {
        #region Properties

        /// <summary>
        /// The parser is static and shared by all FilterAction instances and threads.
        /// </summary>
        static FilterParser parser = new FilterParser();
        string Condition
        {
            get { return Parameters.ToString(); }
        }

        #endregion

        /// <summary>
        /// Filtering is lazy. Each item is parsed and evaluated only when the sequence is
        /// enumerated.
        /// </summary>
        protected override IEnumerable<JToken> Perform(oDataRouteResponse original, IEnumerable<JToken> source)
        {
            return source.Where(j =>
                    Evaluate(j)
            );
        }
                
        private bool Evaluate(JToken j)
        {
            bool evalValue;

            // Any result whose string form is not a boolean literal throws, so arithmetic or
            // string expressions cannot be used as filters.
            if (!bool.TryParse(FilterEvaluatorExtension.ParseAndEval(parser, j, Condition).ToString(), out evalValue))
                { throw new oDataEvaluationResultNotBooleanException(Condition); }

            return evalValue;
        }        
    }
}
