// Port of PrireNor.DataServices.Rules.Policies.IActionExecutionStatementSerializer (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
using Prirenor.BusinessEntities.Rules.Policies;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Extends the execution statement serializer for action statements.
    /// </summary>
    public interface IActionExecutionStatementSerializer : IExecutionStatementSerializer
    {
        /// <summary>
        /// Produces the XML text for the given action statement.
        /// </summary>
        string GetXmlCode(ActionExecutionStatementVO statement);
    }
}
