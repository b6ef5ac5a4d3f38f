/*
 * Renders one template tag for a case work item by building an ExpressionTagHandler from the
 * item's inner work item and case id and returning its RenderTag result. The two overloads differ
 * only in whether a culture reaches the handler.
 */
using System.Globalization;
using Prirenor.Injection.Attributes;
using PrireNor.Web.Interfaces.MessageTemplate;

namespace PrireNor.WFES.Messaging.Util
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ExpressionResolver : IExpressionResolver
    {
        public string RenderTag(object apiWorkItem, string key, string userTimeZone)
        {
            // The argument must be a CAPIWorkItem. Any other type gives null here, and the next
            // line then throws a NullReferenceException.
            var caseWorkItem = apiWorkItem as CAPIWorkItem;
            var expressionTagHandler = new ExpressionTagHandler(caseWorkItem.workItem, caseWorkItem.IdCase, 1, userTimeZone);
            return expressionTagHandler.RenderTag(key);
        }

        public string RenderTag(object apiWorkItem, string key, string userTimeZone, CultureInfo cultureSpecific)
        {
            var caseWorkItem = apiWorkItem as CAPIWorkItem;
            // A null culture selects the constructor without one, so this call then behaves like
            // the overload above.
            var expressionTagHandler = cultureSpecific != null
                ? new ExpressionTagHandler(caseWorkItem.workItem, caseWorkItem.IdCase, 1, userTimeZone, cultureSpecific)
                : new ExpressionTagHandler(caseWorkItem.workItem, caseWorkItem.IdCase, 1, userTimeZone);
            return expressionTagHandler.RenderTag(key);
        }
    }
}
