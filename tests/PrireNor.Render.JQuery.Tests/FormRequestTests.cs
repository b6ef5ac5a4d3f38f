/*
 * Tests two steps of form loading. StartFormResponseBuilder passes a control its parameters from
 * the request context, and CaseScopeContextBuilder reads the case and work item ids from request
 * fields. ParametersOfControl stands in for the processor and only records the dictionary it
 * receives, so the test can inspect what reached control c1.
 */
using System.Collections.Generic;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.Response;
using RenderType = Prirenor.BusinessEntities.Forms.RenderType;
using Xunit;

namespace PrireNor.Render.JQuery.Tests
{
    /// <summary>
    /// Rendering forms: what a form request carries to the form it loads, the case of its scope
    /// (CaseScopeContextBuilder) and the parameters each control of a start form gets (StartFormResponseBuilder).
    /// </summary>
    public class FormRequestTests
    {
        /// <summary>The processor a start form's controls go through; it keeps the parameters a control gets.</summary>
        private sealed class ParametersOfControl : AbstractProcessor
        {
            /// <summary>
            /// Set by the four-argument Process; stays null until a control has been processed.
            /// </summary>
            public Dictionary<string, object> Parameters;

            public ParametersOfControl() : base(null, null, null)
            {
            }

            public override bool Process(BasicControl control, string contextXPath, string containerXPath)
            {
                // Forwards with null parameters, so a call through this overload records null.
                return Process(control, contextXPath, containerXPath, null);
            }

            public override bool Process(BasicControl control, string contextXPath, string containerXPath, Dictionary<string, object> pageCacheParameters)
            {
                Parameters = pageCacheParameters;
                return true;
            }
        }

        [Fact]
        public void AStartFormControlsOwnParameterWinsOverTheSharedOneOfTheSameName()
        {
            // all_mode is shared by every control and p_c1_mode is aimed at control c1; both set a
            // mode.
            var request = new RequestInfo(null)
            {
                Action = Actions.LOADSTARTFORM,
                RequestContext = new RequestContext(new Dictionary<string, object> { { "all_mode", "view" }, { "p_c1_mode", "edit" } }, null)
            };
            var processor = new ParametersOfControl();

            new StartFormResponseBuilder(request).ProcessControl(processor, new RenderControl("c1", RenderType.Text, null), "", "", "");

            // c1's own edit beats the shared view, and the key arrives stripped of its prefix, as
            // mode.
            Assert.Equal("edit", processor.Parameters["mode"]);
        }

        [Fact]
        public void ACaseFormLoadedFromAStartFormsPageGetsTheCaseAndTaskItWasAskedFor()
        {
            // The fields arrive as strings; Build must turn them into the scope's numeric ids.
            var builder = new CaseScopeContextBuilder(Actions.LOADFORM, new StartScopeContext(),
                new Dictionary<string, object> { { "h_idcase", "57" }, { "h_idworkitem", "3" } });

            builder.Build();

            // The cast throws if Build produced any scope other than a case scope.
            var scope = (CaseScopeContext)builder.ScopeContext;
            Assert.Equal(57, scope.IdCase);
            Assert.Equal(3L, scope.IdWorkItem);
        }
    }
}
