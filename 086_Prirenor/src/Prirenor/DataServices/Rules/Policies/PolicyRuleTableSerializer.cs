/*
 * Converts a PolicyRuleTableVO to and from XML through the XmlCode property. Reading the property
 * builds the text with column and rule-code serializers taken from the factory. Setting it parses
 * the text back into the same table object, and only the width, the height and the columns are
 * read back.
 */
using System.Xml;
using System.IO;

using PrireNor.BusinessEntities.Rules.Policies;
namespace PrireNor.DataServices.Rules.Policies
{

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

			// With no columns, the getter creates placeholder columns and stores them on the
			// table, so reading XmlCode changes the table. Each rule needs 4 columns plus its
			// statements plus its else statements. For example, rules needing 4+2+0=6 and 4+1+3=8
			// yield 8 columns with order 0 to 7 and width 0.
			if(_ruleTable.Columns == null)
			{
				int maxLength = 0;
				foreach(RuleCodeVO ruleCode in _ruleTable.RulesCode)
				{
					int currentLength = 4 + ruleCode.ExecutionStatements.Count + ((ruleCode.ElseExecutionStatements != null) ? ruleCode.ElseExecutionStatements.Count : 0);

					maxLength = (currentLength > maxLength)?currentLength:maxLength;
				}

				System.Collections.ArrayList columns = new System.Collections.ArrayList();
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
			foreach(RuleCodeVO ruleCode in _ruleTable.RulesCode)
			{
				// Each rule serializer's policyRule output is wrapped in its own ruleCode element.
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
			// An empty string leaves the table unchanged.
			if (ruleTableCode.Length == 0)
				return;

			XmlDocument ruleTableXml = new XmlDocument();
			// With no resolver, external resources such as DTDs are not resolved while loading.
			ruleTableXml.XmlResolver = null;
			StringReader reader = new StringReader(ruleTableCode);
			ruleTableXml.Load(reader);

			XmlNode ruleTableNode = ruleTableXml.ChildNodes[0];
			if (ruleTableNode.Attributes["width"] != null)
				_ruleTable.Width = System.Convert.ToInt32(ruleTableNode.Attributes["width"].Value);
			if (ruleTableNode.Attributes["height"] != null)
				_ruleTable.Height = System.Convert.ToInt32(ruleTableNode.Attributes["height"].Value);

			// The columns element must be the root's first child, and the root must be the
			// document's first node.
			XmlNode columnsNode = ruleTableNode.ChildNodes[0];
			_ruleTable.Columns = XmlUtil.loadColumns(columnsNode);
		}

		#endregion

	}
}
