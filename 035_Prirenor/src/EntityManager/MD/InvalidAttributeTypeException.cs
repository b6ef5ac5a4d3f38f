using System;

namespace PrireNor.EntityManager.MD
{
	/// <summary>
	/// Excepción de attributeType inválido
	/// </summary>
	internal class InvalidAttributeTypeException : Exception
	{
		/// <summary>
		/// Inicializa la excepción.
		/// </summary>
		public InvalidAttributeTypeException() { }
	}
}
