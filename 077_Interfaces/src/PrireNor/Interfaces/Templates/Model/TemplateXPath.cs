/*
 * Describes one template XPath and its element type. XPath and ElementType are fixed after
 * construction, while Name and both data types stay settable.
 */
using Prirenor.DA.Defs;

namespace Prirenor.Interfaces.Templates.Model
{
	public class TemplateXPath
	{
		public string XPath { get; private set; }
		public EElementType ElementType { get; private set; }
		public string Name { get; set; }
		public EDataType AttribType { get; set; }
		public EDataType AttribSubType { get; set; }

		public TemplateXPath(string xpath, EElementType elementType)
		{
			XPath = xpath;
			ElementType = elementType;
		}

		/// <summary>
		/// Sets only AttribSubType; AttribType keeps its default value.
		/// </summary>
		public TemplateXPath(string xpath, EElementType elementType, EDataType attribSubtype)
		{
			XPath = xpath;
			ElementType = elementType;
			AttribSubType = attribSubtype;
		}

		public TemplateXPath(string name, string xpath, EElementType elementType)
		{
			Name = name;
			XPath = xpath;
			ElementType = elementType;
		}

		/// <summary>
		/// Sets AttribType but leaves AttribSubType at its default, the reverse of the constructor
		/// that takes attribSubtype.
		/// </summary>
		public TemplateXPath(string name, string xpath, EElementType elementType, EDataType attribType)
		{
			Name = name;
			XPath = xpath;
			ElementType = elementType;
			AttribType = attribType;
		}
	}
}
