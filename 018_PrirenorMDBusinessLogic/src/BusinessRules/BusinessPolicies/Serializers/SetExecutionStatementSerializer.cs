// Port of PrireNor.DataServices.Rules.Policies.SetExecutionStatementSerializer (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the Prirenor.BusinessEntities ones.
using Prirenor.BusinessEntities.Rules.Policies;
using XmlUtil = PrireNor.DataServices.Rules.Policies.XmlUtil;
namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Writes a set statement as an executionStatement element whose content is the definition's
    /// XML followed by the argument's XML.
    /// </summary>
    public class SetExecutionStatementSerializer : IExecutionStatementSerializer
    {
        #region Attributes

        private ISerializerFactory _factory;

        #endregion

        #region Constructors

        public SetExecutionStatementSerializer(ISerializerFactory factory)
        {
            _factory = factory;
        }

        #endregion

        #region IExecutionStatementSerializer Members

        /// <summary>
        /// Takes the definition serializer and argument serializer from the factory on each call
        /// and adds their output in that order.
        /// </summary>
        public string GetXmlCode(SetExecutionStatementVO statement)
        {
            IDefinitionSerializer definitionSerializer = _factory.GetDefinitionSerializer();
            IArgumentSerializer argumentSerializer = _factory.GetArgumentSerializer();

            string result;
            // The cast writes the numeric value of EExecutionStatementType.Set as the
            // executionStatementType attribute.
            result = "<executionStatement executionStatementType=\"" + (int)EExecutionStatementType.Set + "\" >";
            result += definitionSerializer.GetXmlCode(statement.Definition);
            result += argumentSerializer.GetXmlCode(statement.Argument);
            result += "</executionStatement>";

            return result;
        }

        #endregion

        #region IExecutionStatementSerializer Members


        /// <summary>
        /// The as cast turns any statement that is not a SetExecutionStatementVO into null, and
        /// reading statement.Definition then throws NullReferenceException.
        /// </summary>
        string IExecutionStatementSerializer.GetXmlCode(Prirenor.BusinessEntities.Rules.Policies.Interfaces.IExecutionStatementVO statement)
        {
            return this.GetXmlCode(statement as SetExecutionStatementVO);
        }

        #endregion
    }
}
