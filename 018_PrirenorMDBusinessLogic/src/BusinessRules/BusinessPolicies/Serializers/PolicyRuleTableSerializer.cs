// Port of PrireNor.DataServices.Rules.Policies.PolicyRuleTableSerializer (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
using System.Xml;
using System.IO;

using Prirenor.BusinessEntities.Rules.Policies;
using XmlUtil = PrireNor.DataServices.Rules.Policies.XmlUtil;
namespace Prirenor.Metadata.BusinessRules.Policies
{

	/// <summary>
	/// Builds the ruleTable XML for one PolicyRuleTableVO by asking the factory for a column
	/// serializer and a rule code serializer and joining their output in order: table size,
	/// columns, then one ruleCode element per rule.
	/// </summary>
	public class PolicyRuleTableSerializer
	{
		#region Attributes

		private PolicyRuleTableVO _ruleTable;
		private ISerializerFactory _factory;

		#endregion

		#region Constructors

		public PolicyRuleTableSerializer(ISerializerFactory factory, PolicyRuleTableVO ruleTable)
		{
			_factory = factory;
			_ruleTable = ruleTable;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The getter rebuilds the XML on every read; the setter passes the text to loadRuleTable,
		/// which throws NotSupportedException.
		/// </summary>
		public string XmlCode
		{
			get
			{
				return buildXmlCode();
			}
			set
			{
				loadRuleTable(value);
			}
		}

		#endregion

		#region Private Methods

		private string buildXmlCode()
		{
			IRuleCodeSerializer ruleSerializer = _factory.GetRuleCodeSerializer();
			IColumnSerializer columnSerializer = _factory.GetColumnSerializer();

			string result = "";

			result += "<ruleTable width=\"" + _ruleTable.Width + "\" height=\"" + _ruleTable.Height + "\">";

			// Missing columns are created here and stored on the rule table, so reading XmlCode
			// changes the VO and later reads reuse these columns.
			if(_ruleTable.Columns == null)
			{
				int maxLength = 0;
				foreach(RuleCodeVO ruleCode in _ruleTable.RulesCode)
				{
					// Each rule needs 4 columns plus one per execution statement and else
					// statement; for example, 2 statements and 1 else statement give 4 + 2 + 1 =
					// 7, and the largest count over all rules sets the number of columns.
					int currentLength = 4 + ruleCode.ExecutionStatements.Count + ((ruleCode.ElseExecutionStatements != null) ? ruleCode.ElseExecutionStatements.Count : 0);

					maxLength = (currentLength > maxLength)?currentLength:maxLength;
				}

				var columns = new System.Collections.Generic.List<GenericColumnVO>();
				// Columns get indexes 0 to maxLength - 1; with no rules, maxLength stays 0 and the
				// columns element is written empty.
				for(int i = 0; i < maxLength; i++)
				{
					GenericColumnVO columnVO = new GenericColumnVO(i,0);
					columns.Add(columnVO);
				}

				_ruleTable.Columns = columns;
			}

			result += "<columns>";
			foreach(GenericColumnVO column in _ruleTable.Columns)
			{
				result += columnSerializer.GetXmlCode(column);
			}
			result += "</columns>";

			result += "<rulesCode>";
			// Each policyRule from RuleCodeSerializer is wrapped in its own ruleCode element,
			// keeping the order of RulesCode.
			foreach(RuleCodeVO ruleCode in _ruleTable.RulesCode)
			{
				result += "<ruleCode>";
				result += ruleSerializer.GetXmlCode(ruleCode);
				result += "</ruleCode>";
			}
			result += "</rulesCode>";

			result += "</ruleTable>";

			return result;
		}

		private void loadRuleTable(string ruleTableCode)
		{
			// Reading goes through 086's serializers (PrireNor.DataServices.Rules.Policies) on the
			// PrireNor.BusinessEntities value objects; this port only writes XML.
			throw new System.NotSupportedException("Policy XML is read by PrireNor.DataServices.Rules.Policies.");
		}

		#endregion

	}
}
