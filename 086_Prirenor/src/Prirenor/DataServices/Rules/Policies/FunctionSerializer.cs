/*
 * Writes a function call as a function element with its arguments as children. It rebuilds a call
 * from XML by looking up the id in FunctionManager's catalog and merging the parsed arguments with
 * the catalog's.
 */
using System;
using System.Xml;
using System.Collections;
using PrireNor.BusinessEntities.Rules.Policies;
using PrireNor.BusinessEntities.Rules.Policies.Exceptions;
using PrireNor.DataServices.Rules.Policies;

namespace PrireNor.DataServices.Rules.Policies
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

			string xml = "<function id=\"" + function.Id + "\" name=\"" + function.Name + "\" dataType=\"" + (int) function.DataType + "\" numberOfArguments=\"" + function.NumberOfParameters + "\" >";
			foreach(ArgumentVO ar in function.Arguments)
			{
				xml += argumentSerializer.GetXmlCode(ar);
			}

			xml += "</function>";
			return xml;
		}
		/// <summary>
		/// The catalog entry decides how many arguments there are: child i is loaded for each
		/// catalog argument i, extra children are ignored, and missing ones become blank arguments
		/// with the catalog's data type and related entity. For example, two catalog arguments and
		/// one child give a parsed first and a blank second argument. Display names always come
		/// from the catalog, and a missing id attribute is looked up as 0.
		/// </summary>
		public FunctionVO loadFunction(XmlNode functionNode)
		{
			IArgumentSerializer argumentSerializer = _factory.GetArgumentSerializer();

			int id = (functionNode.Attributes["id"] != null) ? Convert.ToInt32(functionNode.Attributes["id"].Value) : 0;
		
			FunctionVO wFunction =  FunctionManager.getInstance().getFunction(id);
			if(wFunction == null)
			{
				// An unknown id ends loading here, and the assembler's catch blocks rewrap this
				// exception with the failing rule or precondition.
				throw new BusinessPolicyCantLoadException(
					PoliciesBaseApplicationException.ENumberError.e877 ,
					"Business Library Rule (" + id + ") does not exist");
			}
			ArrayList newArgs = new ArrayList();
			for(int i=0;i<wFunction.Arguments.Count;i++)
			{
				
				ArgumentVO arg;
				if(i<functionNode.ChildNodes.Count)
				{
					XmlNode argumentNode = functionNode.ChildNodes[i];
					arg = argumentSerializer.loadArgument(argumentNode);
				}
				else
				{
					arg = new ArgumentVO();
					arg.DataType = ((ArgumentVO)wFunction.Arguments[i]).DataType;
					arg.IdRelatedEntity = ((ArgumentVO)wFunction.Arguments[i]).IdRelatedEntity;
				}
				arg.DisplayName = ((ArgumentVO)wFunction.Arguments[i]).DisplayName;
				newArgs.Add(arg);
			}
			wFunction.Arguments = newArgs;
			
			return wFunction;
		}
	}
}
