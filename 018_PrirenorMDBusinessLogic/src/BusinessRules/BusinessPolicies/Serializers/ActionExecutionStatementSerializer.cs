// Port of PrireNor.DataServices.Rules.Policies.ActionExecutionStatementSerializer (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Writes an action statement as an executionStatement element whose only child is the
    /// statement's function. The function serializer is fetched from the shared factory on every
    /// call, so nested function and argument serializers come from the same factory.
    /// </summary>
    public class ActionExecutionStatementSerializer : IActionExecutionStatementSerializer, IExecutionStatementSerializer
    {
        private ISerializerFactory _factory;

        public ActionExecutionStatementSerializer(ISerializerFactory factory)
        {
            _factory = factory;
        }

        public string GetXmlCode(BusinessEntities.Rules.Policies.ActionExecutionStatementVO statement)
        {

            //Configure the serializer for differents versions.
            IFunctionSerializer functionSerializer = _factory.GetFunctionSerializer();
          
            // The type attribute is always the fixed value 2, and the element holds exactly one
            // function element, written by the factory's function serializer.
            string xmlCadena = "<executionStatement executionStatementType=\"2\">";
            xmlCadena += functionSerializer.GetXmlCode(statement.Function);
            xmlCadena += "</executionStatement>";

            return xmlCadena;

        }
             
        /// <summary>
        /// ExecutionStatementSerializerFactory calls through this general interface. The statement
        /// is cast to ActionExecutionStatementVO and then handed to the typed overload above.
        /// </summary>
        string IExecutionStatementSerializer.GetXmlCode(BusinessEntities.Rules.Policies.Interfaces.IExecutionStatementVO statement)
        {
            return this.GetXmlCode(statement as ActionExecutionStatementVO);
        }
       
    }
}
