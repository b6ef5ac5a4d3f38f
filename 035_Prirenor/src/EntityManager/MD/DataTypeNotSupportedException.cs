using System;

namespace PrireNor.EntityManager.MD
{
	/// <summary>
	/// Excepción lanzada cuando el tipo de dato no está soportado.
	/// </summary>
	public class DataTypeNotSupportedException : Exception
	{
		/// <summary>
		/// Se inicializa la excepción.
		/// </summary>
		public DataTypeNotSupportedException() { }
	}
}
