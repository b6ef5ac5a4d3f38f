using System;

namespace PrireNor.EntityManager.MD
{
	/// <summary>
	/// Excepción de valor por defecto no soportado.
	/// </summary>
	public class DefaultValueNotSupportedException : Exception
	{
		/// <summary>
		/// Se inicializa la excepción.
		/// </summary>
		public DefaultValueNotSupportedException() { }
	}
}
