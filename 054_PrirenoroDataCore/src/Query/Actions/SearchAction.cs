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
    /// The search query option restricts the result to include only those entities matching the specified search expression. 
    /// The syntax is defined in the ABNF Augmented Backus-Naur Form [RFC5234]
    /// </summary>
    class SearchAction : Action
    {
        #region Properties
        /// <summary>
        /// The parser is static and shared by all SearchAction instances and threads.
        /// </summary>
        static SearchParser parser = new SearchParser();
        string Condition
        {
            get { return Parameters.ToString(); }
        }
        #endregion

        /// <summary>
        /// Evaluation is deferred until the result is enumerated. A non-boolean result throws
        /// during enumeration, not inside Perform.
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
            
            // The evaluator result is compared through its string form, so only "True" or "False"
            // (in any case) is accepted.
            if (!bool.TryParse(SearchEvaluatorExtension.ParseAndEval(parser, j, Condition).ToString(), out evalValue))
                { throw new oDataEvaluationResultNotBooleanException(Condition); }
            
            return evalValue;
        } 
    }
}
