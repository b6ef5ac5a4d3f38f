/*
 * Checks the JSON that a form submit answers with when validation fails. The factory picks a
 * response builder from the request, the builder builds its response, and the response's Value is
 * written by the same JSON formatter the Ajax view uses. One request carries a case scope, so the
 * answer also carries the case's ids. The other request has no scope context and asks for an
 * alert, so the answer holds only its type, action and messages.
 */
using System.Collections.Generic;
using System.Globalization;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.Response;
using PrireNor.Render.JQuery.View;
using Xunit;

namespace PrireNor.Render.JQuery.Tests
{
    /// <summary>
    /// Submitting forms: the JSON a submit answers when the form's validations failed, as the response builder
    /// the controller picks builds it and the Ajax view writes it (FormatUtil.GetJSONValue).
    /// </summary>
    public class ResponseBuilderTests
    {
        /// <summary>
        /// Build must run before ResponseInfo is read. Value is then read by reflection, so the
        /// helper works whatever response type the chosen builder made.
        /// </summary>
        private static string AnswerTo(RequestInfo request, List<string> messages, bool asAlert)
        {
            AbstractResponseBuilder builder = ResponseBuilderFactory.GetResponseBuilder(request, messages, asAlert);
            builder.Build();
            object value = builder.ResponseInfo.GetType().GetProperty("Value").GetValue(builder.ResponseInfo);
            // Formats with the invariant culture, so numbers such as 57 are written the same on
            // every machine.
            return new FormatUtil(CultureInfo.InvariantCulture, null).GetJSONValue(value).ToString();
        }

        [Fact]
        public void FailedValidationsOfACaseFormAnswerTheirMessagesWithTheCase()
        {
            var request = new RequestInfo(null)
            {
                Action = Actions.NEXT,
                RequestContext = new RequestContext(new Dictionary<string, object>(), new CaseScopeContext { IdCase = 57 })
            };

            string json = AnswerTo(request, new List<string> { "Amount is required", "Date is in the past" }, false);

            // Only IdCase was set on the scope context, so IdScope stays 0 and CaseNumber null.
            // The messages keep the order they were given in.
            Assert.Equal("{\"type\":\"validationMessages\",\"action\":\"NEXT\",\"IdCase\":57,\"IdScope\":0,\"CaseNumber\":null," +
                         "\"messages\":[\"Amount is required\",\"Date is in the past\"]}", json);
        }

        [Fact]
        public void FailedValidationsOutsideACaseAnswerOnlyTheMessagesAsAnAlertWhenAsked()
        {
            var request = new RequestInfo(null)
            {
                Action = Actions.SAVE,
                RequestContext = new RequestContext(new Dictionary<string, object>(), null)
            };

            string json = AnswerTo(request, new List<string> { "Name is too long" }, true);

            // With asAlert true and no scope context, the type becomes alertMessages and no case
            // fields are written.
            Assert.Equal("{\"type\":\"alertMessages\",\"action\":\"SAVE\",\"messages\":[\"Name is too long\"]}", json);
        }
    }
}
