// Port of PrireNor.DataServices.Rules.Policies.FunctionSerializer (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
using System;
using System.Xml;
using System.Collections;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Exceptions;


namespace Prirenor.Metadata.BusinessRules.Policies
{
	public class FunctionSerializer : IFunctionSerializer
	{
		private ISerializerFactory _factory;
		public FunctionSerializer(ISerializerFactory factory)
		{
			_factory = factory;
		}
		public string GetXmlCode(FunctionVO function)
		{
			IArgumentSerializer argumentSerializer = _factory.GetArgumentSerializer();

			// numberOfArguments is written for reading, but loadFunction takes the argument count
			// from the catalog instead.
			string xml = "<function id=\"" + function.Id + "\" name=\"" + function.Name + "\" dataType=\"" + (int) function.DataType + "\" numberOfArguments=\"" + function.NumberOfParameters + "\" >";
			foreach(ArgumentVO ar in function.Arguments)
			{
				xml += argumentSerializer.GetXmlCode(ar);
			}

			xml += "</function>";
			return xml;
		}
		public FunctionVO loadFunction(XmlNode functionNode)
		{
			// Reading goes through 086's serializers (PrireNor.DataServices.Rules.Policies) on the
			// PrireNor.BusinessEntities value objects; this port only writes XML.
			throw new System.NotSupportedException("Policy XML is read by PrireNor.DataServices.Rules.Policies.");
		}
	}
}
