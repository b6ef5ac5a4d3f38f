using PrireNor.BusinessEntities.Rules.Policies.Interfaces;
using System.Text;namespace PrireNor.DataServices.Rules.Policies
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
