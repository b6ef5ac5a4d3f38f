using System;
using System.Collections.Generic;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.AutoTesting.Scenario.Runner.VarContainer;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.AutoTesting.Scenario.Operations
{
    /// <summary>
    /// Workflow assert operation
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.InstancePerDependency)]
    internal class ExecuteWorkflowAssert : IOperation
    {
        /// <summary>
        /// The expected status comes from the response, not from the assertion; every assertion is
        /// compared against that same value.
        /// </summary>
        private void ProcessWorkFlowAssertions(IEnumerable<JObject> assertions, ResponseModel response)
        {
            foreach (var assertion in assertions)
            {
                var expectedStatus = ResponseType.Other;
                // Maybe is necessary to refactor the framework to avoid this functionality
                var expectedHttpStatus = response.Query("status");
                var expectedType = response.Query("type");

                // The "status" value takes precedence; "type" is parsed only when "status" does
                // not parse to a ResponseType.
                if (expectedHttpStatus != null || expectedType != null)
                {
                    if (!Enum.TryParse(expectedHttpStatus, true, out expectedStatus))
                        Enum.TryParse(expectedType, true, out expectedStatus);
                }

                var equal = assertion.Property("equals");
                ResponseType resultStatus;
// ReSharper disable once PossibleNullReferenceException
                Enum.TryParse(equal.Value["type"].ToString(), true, out resultStatus);
                Assert.WorkFlow(resultStatus, expectedStatus, response.ToString());

            }
        }

        /// <summary>
        /// Executes the operation in the current request and uses run context
        /// </summary>
        /// <param name="request">Request model</param>
        /// <param name="response">Response Model</param>
        /// <param name="varContainer">Run context</param>
        public void Execute(RequestModel request,ResponseModel response, IVarContainer varContainer)
        {
            // Only Workflow asserts are handled here; other assert types are left to their own
            // operations.
            foreach (var assert in request.ScenarioRequest.Assert)
            {
                if (assert.Type == Assert.AssertType.Workflow)
                {
                    ProcessWorkFlowAssertions(assert.Elements, response);
                }
            }
        }
    }
}
