/*
 * Builds an action response that carries a list of messages and an alert flag. It also carries the
 * response context value object that ResponseContextVOFactory derives from the request context: a
 * case value object for case scopes, and null for other scopes.
 */
using System;
using System.Collections.Generic;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Response.Ajax;

namespace PrireNor.Render.JQuery.Model.Response
{
    /// <summary>
    /// Validation response builder
    /// </summary>
    internal class ValidationResponseBuilder : ActionResponseBuilder
    {

        List<string> _messages;
        private bool _showValidationMessagesAsAlert;

        public ValidationResponseBuilder(RequestInfo requestInfo, List<string> messages, bool showValidationMessagesAsAlert = false)
            : base(requestInfo)
        {
            // Only the list reference is stored, so changes the caller makes before serialization
            // appear in the response.
            _messages = messages;
            // Defaults to false when the caller omits the argument.
            _showValidationMessagesAsAlert = showValidationMessagesAsAlert;
        }

        protected override void BuildValue()
        {
            ValidationResponseVO responseVO = new ValidationResponseVO();

            responseVO.Action = RequestInfo.Action;
            responseVO.Messages = _messages;
            responseVO.ShowMessagesAlert = _showValidationMessagesAsAlert;
            // Null for non-case scopes, and that null is stored unchanged.
            ResponseContextVO responseContextVO = ResponseContextVOFactory.GetResponseContextVO(RequestInfo.RequestContext);
            responseVO.ResponseContextVO = responseContextVO;
            ((ResponseValueInfo)ResponseInfo).Value = responseVO;
        }
    }
}
