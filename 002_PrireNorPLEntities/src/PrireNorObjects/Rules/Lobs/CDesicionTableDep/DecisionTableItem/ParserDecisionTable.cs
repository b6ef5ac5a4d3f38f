/*
 * Assembles the full XML for a decision table. The root element carries width and height, followed
 * by a <columns> section built by ColumnParserItem, then a <cells> section where CellParserItem
 * serializes each top-level cell together with its nested subtree.
 */
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    public class ParserDecisionTable
    {
        public ParserDecisionTable()
        {
        }

        public static string buildXmlCode(CDesicionTableDepVO desicionTableVO)
        {
            string xmlCode = "<decisionTable width=\"" + desicionTableVO.Width + "\" height=\"" + desicionTableVO.Height + "\">";
            xmlCode += "<columns>";
            foreach (ColumnItem column in desicionTableVO.Columns)
            {
                ColumnParserItem parser = new ColumnParserItem();
                xmlCode += parser.GetXML(column);
            }
            xmlCode += "</columns>";
            xmlCode += "<cells>";
            foreach (CellItem cell in desicionTableVO.Cells)
            {
                CellParserItem parser = new CellParserItem();
                // Each top-level cell starts at order 0, the position of the first column.
                xmlCode += parser.getXML(cell, desicionTableVO.Columns, 0);
            }
            xmlCode += "</cells>";
            xmlCode += "</decisionTable>";
            return xmlCode;
        }
    }
}
