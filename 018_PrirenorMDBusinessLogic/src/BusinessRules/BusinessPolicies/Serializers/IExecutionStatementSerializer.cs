// Port of 086's IExecutionStatementSerializer to the Prirenor.BusinessEntities value objects the JSON policy mappers use.
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using System.Text;namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// This serializer only works with AssignmentVO
    /// </summary>
    public interface IExecutionStatementSerializer
    {
        /// <summary>
        /// Recover the Xml code from a statement (AssignmentVO)
        /// </summary>
        string GetXmlCode(IExecutionStatementVO statement);
    }
}
