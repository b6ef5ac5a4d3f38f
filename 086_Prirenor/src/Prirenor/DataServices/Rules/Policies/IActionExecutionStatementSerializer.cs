/*
 * Extends the execution statement serializer contract with turning an action execution statement
 * into XML text.
 */
using PrireNor.BusinessEntities.Rules.Policies;

namespace PrireNor.DataServices.Rules.Policies
{
    public interface IActionExecutionStatementSerializer : IExecutionStatementSerializer
    {
        string GetXmlCode(ActionExecutionStatementVO statement);
    }
}
