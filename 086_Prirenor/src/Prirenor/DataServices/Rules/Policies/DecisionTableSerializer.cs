/*
 * Converts a DecisionTableVO to and from XML through the single XmlCode property. Reading it
 * builds XML from the object's current width, height, columns and cells, and assigning it parses
 * XML back into that same object. The object passed to the constructor is therefore modified by
 * the setter.
 */
using System;
using System.Xml;
using System.IO;
using PrireNor.BusinessEntities.Rules.Policies;
using Vision.Defs;

namespace PrireNor.DataServices.Rules.Policies
{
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

		/// <summary>
		/// The factory's serializers write columns and then cells in list order, which matches the
		/// child positions the loader expects: columns at index 0 and cells at index 1. For
		/// example, width 3 and height 2 start the output with &lt;decisionTable width="3"
		/// height="2"&gt;.
		/// </summary>
		private string buildXmlCode()
		{
			ICellSerializer cellSerializer = _factory.GetCellSerializer();
			IColumnSerializer columnSerializer = _factory.GetColumnSerializer();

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

		/// <summary>
		/// A missing width or height attribute leaves the current value in place, and the root must
		/// be the document's first child.
		/// </summary>
		private void loadDecisionTable(string decisionTableCode)
		{
			XmlDocument oDocument = new XmlDocument();
			oDocument.XmlResolver = null;
			StringReader srdReader = new System.IO.StringReader(decisionTableCode);
			oDocument.Load(srdReader);
			XmlNode oDecisionTableNode = oDocument.ChildNodes[0];
			if(oDecisionTableNode.Attributes["width"]!=null)
			{
				_decisionTable.Width = Convert.ToInt32(oDecisionTableNode.Attributes["width"].Value);
			}
			if(oDecisionTableNode.Attributes["height"]!=null)
			{
				_decisionTable.Height = Convert.ToInt32(oDecisionTableNode.Attributes["height"].Value);
			}
			XmlNode oColumnsNode = oDecisionTableNode.ChildNodes[0];
			XmlNode oCellsNode = oDecisionTableNode.ChildNodes[1];
			_decisionTable.Columns = XmlUtil.loadColumns(oColumnsNode);
			_decisionTable.Cells = XmlUtil.loadCells(oCellsNode);
		}
	}
}
