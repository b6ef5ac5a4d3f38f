/*
 * Runs every Data-type assertion of a request against values extracted from the response. Execute
 * first stores an extractor, chosen from the request's Action, and an exclusion list read from the
 * variable container; ProcessDataAssertions depends on both fields, so they must be set before it
 * runs. Each assertion element is read as {check: {name: expected}}, and each name that is not
 * excluded and is present in the extracted values goes to Assert.Data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.AutoTesting.Scenario.Definitions;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.AutoTesting.Scenario.Runner.VarContainer;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json.Linq;

namespace Prirenor.AutoTesting.Scenario.Operations
{
  /// <summary>
  /// Handle data assertions
  /// </summary>
  [DefaultLifetimeScope(LifetimeScopeType.Transient)]
  internal class ExecuteDataAssert : IOperation
  {
    #region Fields

    private readonly IDataExtractionFactoryWrapper _dataExtractionFactory;
    private IDataExtraction _dataExtractor;
    private List<string> _dataAssertExclusions;


    #endregion

    #region Constructors

    public ExecuteDataAssert(IDataExtractionFactoryWrapper dataExtractionFactory)
    {
      _dataExtractionFactory = dataExtractionFactory;
    }

    #endregion

    #region IOperation Implementation

    /// <summary>
    /// Executes the Data assertions 
    /// </summary>
    /// <param name="request">The request</param>
    /// <param name="response">The response</param>
    /// <param name="varContainer">The varContainer</param>
    public void Execute(RequestModel request, ResponseModel response, IVarContainer varContainer)
    {
      _dataExtractor = GetExtractor(request.ScenarioRequest.Action, varContainer);
      _dataAssertExclusions = GetDataAssertExclusions(varContainer);
      var dataAssertions = request.ScenarioRequest.Assert.Where(assert => assert.Type == Assert.AssertType.Data);
      foreach (var assertion in dataAssertions)
      {
        ProcessDataAssertions(assertion.Elements, request, response);
      }
    }

    #endregion


    private void ProcessDataAssertions(IEnumerable<JObject> assertions, RequestModel request, ResponseModel response)
    {
      // Extraction runs again for each Data assertion model, not once per Execute call.
      var values = _dataExtractor.ExtractData(request, response);

      foreach (var assertionValue in assertions)
      {
        var jProperties = assertionValue.Properties();
        // Only the first property of an element is used as the check; any further properties are
        // ignored.
        var assertMethod = jProperties.FirstOrDefault();

        if (assertMethod == null)
        {
          continue;
        }

        // Parsing ignores case, so "equals" and "Equals" both work. An unknown name leaves assert
        // at the enum's default value, and processing continues with it.
        Enum.TryParse(assertMethod.Name, true, out Assert.AssertCheck assert);
        // First is the property's value token; a value that is not an object, such as a plain
        // string, makes the cast null and the element is skipped.
        var assertParameters = assertMethod.First as JObject;

        if (assertParameters == null)
        {
          continue;
        }
        foreach (var param in assertParameters.Properties())
        {
          var name = param.Name;
          // Exclusions match names without regard to case, so "Total" in the list also skips
          // "total".
          if (_dataAssertExclusions.Contains(name, StringComparer.InvariantCultureIgnoreCase))
          {
            continue;
          }

          // A string value gives its raw text without quotes; an object or array gives its JSON
          // text.
          var expected = param.Value.ToString();

          // Names the extractor did not return are skipped quietly instead of failing the
          // assertion.
          if (!values.ContainsKey(name))
          {
            continue;
          }

          var renderInfo = values[name];
          var serializedData = renderInfo.Values;
          Assert.Data(assert, renderInfo, name, expected, serializedData, response.ToString());
        }
      }
    }
    
    private List<string> GetDataAssertExclusions(IVarContainer varContainer)
    {
      varContainer.TryGet("DataExlusions", out List<string> exclusions);
      // A missing entry yields an empty list, which lets the Contains check in
      // ProcessDataAssertions run without a null test.
      return exclusions ?? new List<string>();
    }

    private IDataExtraction GetExtractor(string action, IVarContainer varContainer)
    {
      Enum.TryParse(action, out DataExtractionType extractionType);
      var extractor = _dataExtractionFactory.GetInstance(extractionType, varContainer);
      return extractor;
    }
  }
}
