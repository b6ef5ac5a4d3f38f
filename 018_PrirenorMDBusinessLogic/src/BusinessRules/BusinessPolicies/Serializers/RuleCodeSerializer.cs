// Port of PrireNor.DataServices.Rules.Policies.RuleCodeSerializer (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
namespace Prirenor.Metadata.BusinessRules.Policies
{
	/// <summary>
	/// Writes one rule as a policyRule element: its conditions, its execution statements and, if
	/// present, its else statements.
	/// </summary>
	public class RuleCodeSerializer : IRuleCodeSerializer
	{
		#region Attributes

		private ISerializerFactory _factory;

		#endregion

		#region Constructors

		public RuleCodeSerializer(ISerializerFactory factory)
		{
			_factory = factory;
		}

		#endregion

		#region IRuleCodeSerializer Members

		public string GetXmlCode(RuleCodeVO ruleCode)
		{
			// Both serializers are fetched once per call and reused for every condition and
			// statement of this rule.
			IConditionSerializer conditionSerializer = _factory.GetConditionSerializer();
			IExecutionStatementSerializer executionStatmentSerializer = _factory.GetExecutionStatementSerializer();

			string result;
			result = "<policyRule>";
			// The ConditionsOperator value is written as the operator attribute without escaping,
			// and each condition's XML follows in list order.
			result += "<conditions operator=\"" + ruleCode.ConditionsOperator + "\" >";
			foreach (IConditionVO condition in ruleCode.Conditions)
			{
				result += conditionSerializer.GetXmlCode(condition);
			}
			result += "</conditions>";
			
			// This element is always written, so a rule with no execution statements still has an
			// empty executionStatements element.
			result += "<executionStatements>";
			foreach (IExecutionStatementVO executionStatement in ruleCode.ExecutionStatements)
			{
				result += executionStatmentSerializer.GetXmlCode(executionStatement);
			}
			result += "</executionStatements>";

			// A null or empty else list writes no else element at all; otherwise the else
			// statements get their own executionStatements element inside else.
			if (ruleCode.ElseExecutionStatements != null && ruleCode.ElseExecutionStatements.Count > 0)
			{
				result += "<else>";
				result += "<executionStatements>";
				foreach (IExecutionStatementVO executionStatement in ruleCode.ElseExecutionStatements)
				{
					result += executionStatmentSerializer.GetXmlCode(executionStatement);
				}
				result += "</executionStatements>";
				result += "</else>";
			}
			result += "</policyRule>";

			return result;
		}

		#endregion
	}
}
