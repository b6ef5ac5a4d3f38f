/*
 * Base template element; each new instance gets a fresh random Guid along with its element type.
 */
using System;

namespace Prirenor.Interfaces.Templates.Model
{

	public class TemplateElement
	{
		public Guid Id { get; set; }
		public EElementType ElementType { get; set; }

		public TemplateElement(EElementType elementType)
		{
			Id = Guid.NewGuid();
			ElementType = elementType;
		}
	}
}
