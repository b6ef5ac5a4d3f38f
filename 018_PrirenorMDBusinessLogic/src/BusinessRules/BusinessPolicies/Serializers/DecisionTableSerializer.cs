// Port of PrireNor.DataServices.Rules.Policies.DecisionTableSerializer (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
using System;
using System.Xml;
using System.IO;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DA.Defs;

using XmlUtil = PrireNor.DataServices.Rules.Policies.XmlUtil;
namespace Prirenor.Metadata.BusinessRules.Policies
{
	/// <summary>
	/// Converts a DecisionTableVO to and from XML. Setting XmlCode replaces the table's width,
	/// height, columns and cells; reading it rebuilds the text each time.
	/// </summary>
	public class DecisionTableSerializer
	{
		private DecisionTableVO _decisionTable;
		private ISerializerFactory _factory;

		public DecisionTableSerializer(ISerializerFactory factory, DecisionTableVO decisionTableVO)
		{
			_factory = factory;
			_decisionTable = decisionTableVO;
		}

		public string XmlCode
		{
			get
			{
				return buildXmlCode();
			}
			set
			{
				loadDecisionTable(value);
			}
		}

		private string buildXmlCode()
		{
			ICellSerializer cellSerializer = _factory.GetCellSerializer();
			IColumnSerializer columnSerializer = _factory.GetColumnSerializer();

			// Values are concatenated without XML escaping. Columns are written before cells,
			// matching the order loadDecisionTable reads them in.
			string xml = "<decisionTable width=\"" + _decisionTable.Width + "\" height=\"" + _decisionTable.Height + "\">";
			xml += "<columns>";
			foreach(GenericColumnVO column in _decisionTable.Columns)
			{
				xml += columnSerializer.GetXmlCode(column);
			}
			xml += "</columns>";
			xml += "<cells>";
			foreach(CellVO cell in _decisionTable.Cells)
			{
				xml += cellSerializer.GetXmlCode(cell);
			}
			xml += "</cells>";
			xml += "</decisionTable>";
			return xml;
		}

		private void loadDecisionTable(string decisionTableCode)
		{
			// Reading goes through 086's serializers (PrireNor.DataServices.Rules.Policies) on the
			// PrireNor.BusinessEntities value objects; this port only writes XML.
			throw new System.NotSupportedException("Policy XML is read by PrireNor.DataServices.Rules.Policies.");
		}
	}
}
