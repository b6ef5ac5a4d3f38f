// Port of PrireNor.DataServices.Rules.Policies.ISerializerFactory (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
using System.Text;
namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Responsable for all serializers creation
    /// </summary>
    public interface ISerializerFactory
    {
        /// <summary>
        /// Only definition, argument, condition and function serializers can also load XML; the
        /// rest only write it.
        /// </summary>
        IDefinitionSerializer GetDefinitionSerializer();
        IArgumentSerializer GetArgumentSerializer();
        IConditionSerializer GetConditionSerializer();
        IFunctionSerializer GetFunctionSerializer();
        ICellSerializer GetCellSerializer();
        IColumnSerializer GetColumnSerializer();
        /// <summary>
        /// Statement serializer handles only AssignmentVO, as its own contract notes.
        /// </summary>
        IExecutionStatementSerializer GetExecutionStatementSerializer();
        IRuleCodeSerializer GetRuleCodeSerializer();
        IPreconditionCodeSerializer GetPreconditionCodeSerializer();
    }
}
