/*
 * Checks the UI asserts of a scenario request against the rendered response. For every UI-type
 * assert it opens a Chrome driver through the facade and renders the raw response. It then reads
 * each asserted property by xpath and passes the expected and actual values to Assert.UI, which
 * throws on the first mismatch.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.AutoTesting.Scenario.Runner.VarContainer;
using Prirenor.AutoTesting.Scenario.WebDriver;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json.Linq;

namespace Prirenor.AutoTesting.Scenario.Operations
{
    // Validate if the rendered form matches the UI asserts expected in the scenario
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    class ExecuteUiAssert : IOperation
    {
        private readonly IWebDriverFacade _webDriverFacade;

        private readonly DriverType _driverType = DriverType.Chrome;

        public ExecuteUiAssert(IWebDriverFacade webDriverFactory)
        {
            _webDriverFacade = webDriverFactory;
        }

        public void Execute(RequestModel request, ResponseModel response, IVarContainer varContainer)
        {
            var uiAsserts = request.ScenarioRequest.Assert.Where(assert => assert.Type == Assert.AssertType.UI);

            foreach (var uiAssert in uiAsserts)
            {
                ProcessUiAssertions(uiAssert.Elements, response);
            }
        }

        /// <summary>
        /// Each UI assert entry gets its own driver. The finally block disposes it even when
        /// Assert.UI throws partway through the assertions.
        /// </summary>
        private void ProcessUiAssertions(IEnumerable<JObject> assertions, ResponseModel response)
        {
            var responseRaw = response.ToString();

            try
            {
                _webDriverFacade.CreateWebDriver(_driverType);
                _webDriverFacade.RenderForm(responseRaw);

                foreach (var assertion in assertions)
                {
                    // Only the first property of each assertion is read: its name is the xpath and
                    // its value an object. Within that object only the first property is used: its
                    // name is the property and its value the expected text. The cast throws if the
                    // xpath maps to anything other than a JSON object.
                    var xpath = assertion.Properties().FirstOrDefault();

                    if (xpath != null)
                    {
                        var properties = (JObject)xpath.Value;

                        var property = properties.Properties().FirstOrDefault();

                        if (property != null)
                        {
                            var expected = property.Value.ToString();

                            var actual = _webDriverFacade.CheckProperty(xpath.Name, property.Name);

                            Assert.UI(xpath.Name, property.Name, expected, actual);
                        }
                    }
                }
            }
            finally
            {
                _webDriverFacade.DisposeWebDriver();
            }
        }
    }
}
