using System.Collections.Generic;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.AutoTesting.Scenario.Definitions
{
    /// <summary>
    /// Implementation for the Json data extraction
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    class EmptyDataExtractor : IDataExtraction
    {
        private readonly IControlDefinitionService _controlDefinitionService;

        /// <summary>
        /// The control definition service is accepted so this class can be resolved the same way as
        /// the other extractors; the method below never uses it.
        /// </summary>
        public EmptyDataExtractor(IControlDefinitionService controlDefinitionService)
        {
            _controlDefinitionService = controlDefinitionService;
        }

        /// <summary>
        /// Extracts the specified data.
        /// </summary>
        /// <param name="request">
        /// The request.
        /// </param>
        /// <param name="response">The response.</param>
        public Dictionary<string, RenderDataModel> ExtractData(RequestModel request, ResponseModel response)
        {
            // Always returns a new empty dictionary, so a caller that merges the result adds
            // nothing and never receives null.
            return new Dictionary<string, RenderDataModel>();
        }

    }
}
