/*
 * Template element bound to an XPath and an entity Guid, with the element type chosen by the
 * caller.
 */
using System;

namespace Prirenor.Interfaces.Templates.Model
{
	public class TemplateElementXpath : TemplateElement
	{
		public string Xpath { get; set; }
		public Guid EntityGuid { get; set; }

		public TemplateElementXpath(EElementType elementType, string xpath, Guid entityGuid) : base(elementType)
		{
			Xpath = xpath;
			EntityGuid = entityGuid;
		}
	}
}
