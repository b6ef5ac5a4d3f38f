/*
 * Turns values extracted from a response into equality data assertions and appends them to the
 * request's own assertion list. Execute first picks an extractor from the factory using the
 * request's Action, then adds one Data-type assertion for each extracted entry whose
 * IncludeDataAssert flag is set, so later operations that read the assertion list see them.
 */
using System;
using System.Collections.Generic;
using Prirenor.AutoTesting.Scenario.Definitions;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.AutoTesting.Scenario.Runner.VarContainer;
using Prirenor.Injection.MapFactory;
using Newtonsoft.Json.Linq;

namespace Prirenor.AutoTesting.Scenario.Operations
{
    internal class BuildDataAssert : IOperation
    {
        private readonly IDataExtractionFactory _dataExtractionFactory;
        private IDataExtraction _dataExtraction;

        public BuildDataAssert(IDataExtractionFactory dataExtractionFactory )
        {
            _dataExtractionFactory = dataExtractionFactory;
        }

        public void Execute(RequestModel request, ResponseModel response, IVarContainer varContainer)
        {
            var dataValues = GetDataValuesFromResponse(request, response, varContainer);
            foreach (var dataPoint in dataValues)
            {
                if (dataPoint.Value.IncludeDataAssert)
                {
                    // The key is the lowercased name of AssertCheck.Equals, which gives the shape
                    // {"equals": {name: values}}. ExecuteDataAssert reads the same shape: the
                    // first property names the check and its object value holds name/expected
                    // pairs.
                    var dataAssertion = new JObject{{Assert.AssertCheck.Equals.ToString().ToLowerInvariant(), 
                        new JObject{ {dataPoint.Key , dataPoint.Value.Values }}
                    }};
            
                    var assertion = new AssertionModel
                    {
                        Type = Assert.AssertType.Data,
                        Elements = new List<JObject>{dataAssertion},
                    };
                    request.ScenarioRequest.Assert.Add(assertion);
                }
            }
        }

        private Dictionary<string, RenderDataModel> GetDataValuesFromResponse(RequestModel request, ResponseModel response, IVarContainer varContainer)
        {
            // If Action does not parse, TryParse leaves extractionType at the enum's default
            // value, and that value still goes to the factory.
            Enum.TryParse(request.ScenarioRequest.Action, out DataExtractionType extractionType);
            _dataExtraction = _dataExtractionFactory.GetInstance(extractionType);
            return _dataExtraction.ExtractData(request, response);
        }
    }
}
