// Port of PrireNor.DataServices.Rules.Policies.ColumnSerializer (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
using Prirenor.BusinessEntities.Rules.Policies;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    public class ColumnSerializer : IColumnSerializer
    {
        /// <summary>
        /// Supplies the definition and function serializers. GetXmlCodeColumn asks it for both on
        /// every call, even when the column has neither part.
        /// </summary>
        private ISerializerFactory _factory;

        public ColumnSerializer(ISerializerFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Chooses the path by runtime type. A null columnVO is not a ColumnVO, so it reaches
        /// GetXmlCodeGenericColumn and fails there when Order is read.
        /// </summary>
        public string GetXmlCode(GenericColumnVO columnVO)
        {
            // ColumnVO instances get definition and function content; any other GenericColumnVO
            // gets only order and width.
            if (columnVO is ColumnVO)
            {
                return this.GetXmlCodeColumn(columnVO as ColumnVO);
            }

            return this.GetXmlCodeGenericColumn(columnVO);
        }

        private string GetXmlCodeColumn(ColumnVO column)
        {
            IDefinitionSerializer definitionSerializer = _factory.GetDefinitionSerializer();
            IFunctionSerializer functionSerializer = _factory.GetFunctionSerializer();

            string xmlCadena = "<column order=\"" + column.Order + "\" " +
                "width=\"" + column.Width + "\" >";

            // Definition markup is always appended before function markup, so the children come in
            // that order. A null part is simply left out, with no placeholder.
            if (column.Definition != null)
            {
                xmlCadena = xmlCadena + definitionSerializer.GetXmlCode(column.Definition);
            }

            if (column.Function != null)
            {
                xmlCadena = xmlCadena + functionSerializer.GetXmlCode(column.Function);
            }

            xmlCadena = xmlCadena + "</column>";

            return xmlCadena;
        }


        private string GetXmlCodeGenericColumn(GenericColumnVO columnVO)
        {
            // Order and Width are written in their default string forms. For order 1 and width 80
            // the result is a column element with order="1" and width="80", a space before the
            // bracket, and no children.
            string xmlCadena = "<column order=\"" + columnVO.Order + "\" " +
                "width=\"" + columnVO.Width + "\" >";
           
            xmlCadena = xmlCadena + "</column>";

            return xmlCadena;
        }
    }
}
