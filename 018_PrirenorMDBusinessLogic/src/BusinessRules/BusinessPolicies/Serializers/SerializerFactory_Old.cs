// Port of PrireNor.DataServices.Rules.Policies.SerializerFactory_Old (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
namespace Prirenor.Metadata.BusinessRules.Policies
{
	/// <summary>
	/// Every Get method builds a new serializer on each call and passes this factory in, so each
	/// serializer fetches its helpers from the same factory; SerializerFactory_0 inherits all of
	/// this unchanged.
	/// </summary>
	public class SerializerFactory_Old : ISerializerFactory
	{
		public IDefinitionSerializer GetDefinitionSerializer()
		{
			return new DefinitionSerializer_Old(this);
		}

		public IArgumentSerializer GetArgumentSerializer()
		{
			return new ArgumentSerializer(this);
		}

		public IFunctionSerializer GetFunctionSerializer()
		{
			return new FunctionSerializer(this);
		}

		/// <summary>
		/// RuleCodeSerializer and PreconditionCodeSerializer pass each IConditionVO to the object
		/// returned here.
		/// </summary>
		public IConditionSerializer GetConditionSerializer()
		{
			return new ConditionSerializerFactory(this);
		}

		public ICellSerializer GetCellSerializer()
		{
			return new CellSerializer(this);
		}

		public IColumnSerializer GetColumnSerializer()
		{
			return new ColumnSerializer(this);
		}

		/// <summary>
		/// RuleCodeSerializer passes every statement in a rule's main and else lists to the object
		/// returned here.
		/// </summary>
		public IExecutionStatementSerializer GetExecutionStatementSerializer()
		{
			return new ExecutionStatementSerializerFactory(this);
		}

		public IRuleCodeSerializer GetRuleCodeSerializer()
		{
			return new RuleCodeSerializer(this);
		}

		public IPreconditionCodeSerializer GetPreconditionCodeSerializer()
		{
			return new PreconditionCodeSerializer(this);
		}
	}
}
