// Port of PrireNor.DataServices.Rules.Policies.CellSerializer (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
using System;

using Prirenor.BusinessEntities.Rules.Policies;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    public class CellSerializer : ICellSerializer
    {
        private ISerializerFactory _factory;

        public CellSerializer(ISerializerFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Gets the XML code for the cell and all the child cells.
        /// </summary>
        /// <param name="cell">The parent cell.</param>
        /// <returns>String containing the XML code.</returns>
        
        public string GetXmlCode(CellVO cell)
        {
            IArgumentSerializer argumentSerializer = _factory.GetArgumentSerializer();
            IFunctionSerializer functionSerializer = _factory.GetFunctionSerializer();

            string xmlCadena = "<cell>";

            if (cell.Operator != null)
            {
                xmlCadena = xmlCadena + cell.Operator.getXML();
            }

            if (cell.Argument != null)
            {
                xmlCadena = xmlCadena + argumentSerializer.GetXmlCode(cell.Argument);
            }

            if (cell.Function != null)
            {
                xmlCadena = xmlCadena + functionSerializer.GetXmlCode(cell.Function);
            }

            // Nested child cells.
            xmlCadena = xmlCadena + "<nextCells>";
            if (cell.NextCells != null)
            {
                foreach (CellVO childCell in cell.NextCells)
                {
                    xmlCadena = xmlCadena + this.GetXmlCode(childCell);
                }
            }
            xmlCadena = xmlCadena + "</nextCells>";
            xmlCadena = xmlCadena + "</cell>";

            return xmlCadena;
        }

    }
}
