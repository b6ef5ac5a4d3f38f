/*
 * Gathers one getter for each rule-policy serializer, from definitions through precondition code,
 * so callers reach every serializer through a single factory object.
 */
using System.Text;using PrireNor.DataServices.Rules.Policies;
namespace PrireNor.DataServices.Rules.Policies
{
    /// <summary>
    /// Responsable for all serializers creation
    /// </summary>
    public interface ISerializerFactory
    {
        IDefinitionSerializer GetDefinitionSerializer();
        IArgumentSerializer GetArgumentSerializer();
        /// <summary>
        /// Returns the base condition contract, which both the normal and the one-parameter
        /// condition serializer interfaces extend.
        /// </summary>
        IConditionSerializer GetConditionSerializer();
        IFunctionSerializer GetFunctionSerializer();
        ICellSerializer GetCellSerializer();
        IColumnSerializer GetColumnSerializer();
        IExecutionStatementSerializer GetExecutionStatementSerializer();
        IRuleCodeSerializer GetRuleCodeSerializer();
        IPreconditionCodeSerializer GetPreconditionCodeSerializer();
    }
}
