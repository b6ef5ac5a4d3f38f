/*
 * Serializes a cell and, by recursion, its whole subtree of following cells, so one top-level call
 * yields the nested XML for an entire decision path.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    [Serializable]
    public class CellParserItem
    {
        public string getXML(CellItem cell, List<ColumnItem> columns, int order)
        {
            string xmlCell = "<cell>";
            // Operator and argument are each optional, and a cell missing either omits that
            // element. The <nextCells> wrapper is always written, and it stays empty for a leaf
            // cell.
            if (cell.Operator != null)
            {
                OperatorParser operatorParser = new OperatorParser();
                xmlCell += operatorParser.getXML(cell.Operator);
            }
            if (cell.Argument != null)
            {
                ArgumentParser argumentParser = new ArgumentParser();
                xmlCell += argumentParser.getXML(cell.Argument);
            }
            xmlCell += "<nextCells>";
            foreach (CellItem nextCell in cell.NextCells)
            {
                CellParserItem parser = new CellParserItem();
                xmlCell += parser.getXML(nextCell, columns, (order = order + 1));
            }
            xmlCell += "</nextCells>";
            xmlCell += "</cell>";
            return xmlCell;
        }
    }
}
