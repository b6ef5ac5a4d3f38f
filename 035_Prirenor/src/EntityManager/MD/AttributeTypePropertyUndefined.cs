using System;

namespace PrireNor.EntityManager.MD
{
	/// <summary>
	/// Excepción de propiedad de attributeType no definida.
	/// </summary>
	public class AttributeTypePropertyUndefined : Exception
	{
		/// <summary>
		/// Se inicializa la excepción.
		/// </summary>
		public AttributeTypePropertyUndefined() { }
	}
}
