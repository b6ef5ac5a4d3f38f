/*
 * Writes one column header as a <column> element with its order and width, embedding the column's
 * definition through DefinitionParserItem when one is set.
 */
using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    [Serializable]
    public class ColumnParserItem
    {

        public string GetXML(ColumnItem column)
        {
            string xmlColumn = "<column order=\"" + column.Order + "\" width=\"" + column.Width + "\" >";
            // A column without a definition still produces an empty <column> element.
            if (column.Definition != null)
            {
                DefinitionParserItem definitionParser = new DefinitionParserItem();
                xmlColumn += definitionParser.getXML(column.Definition);
            }
            xmlColumn += "</column>";
            return xmlColumn;
        }
    }
}
