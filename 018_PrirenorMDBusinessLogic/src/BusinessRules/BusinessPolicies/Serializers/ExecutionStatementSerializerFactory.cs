// Port of PrireNor.DataServices.Rules.Policies.ExecutionStatementSerializerFactory (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.DA.Defs;

namespace Prirenor.Metadata.BusinessRules.Policies
{
	/// <summary>
	/// Picks the statement serializer from StatementType. Set goes to
	/// SetExecutionStatementSerializer; Action and any other value go to
	/// ActionExecutionStatementSerializer.
	/// </summary>
	public class ExecutionStatementSerializerFactory : IExecutionStatementSerializer
	{
		private ISerializerFactory _factory;
		public ExecutionStatementSerializerFactory(ISerializerFactory factory)
		{
			_factory = factory;
		}

		#region IExecutionStatementSerializer Members

		public string GetXmlCode(IExecutionStatementVO statement)
		{
			// A new serializer is created for each call and invoked through
			// IExecutionStatementSerializer. For actions, its explicit implementation casts the
			// statement to the action type before writing.
			switch(statement.StatementType)
			{
				case EExecutionStatementType.Set :
					IExecutionStatementSerializer setStatement = new SetExecutionStatementSerializer(_factory);
					return setStatement.GetXmlCode(statement);
				case EExecutionStatementType.Action :
				default:
					IExecutionStatementSerializer actionStatement = new ActionExecutionStatementSerializer(_factory);
					return actionStatement.GetXmlCode(statement);
			}
		}
		#endregion
	}
}
