using System;

namespace PrireNor.UI.AJAX
{
	/// <summary>
	/// Excepciones emitidas por AJXActions
	/// </summary>
	public class AJAXActionException : Exception
	{
		/// <summary>
		/// Crea una nueva instancia de la clase sin mensaje de error
		/// </summary>
		public AJAXActionException() : base() {}
	
		/// <summary>
		/// Crea una nueva instancia de la clase con un mensaje de error específico
		/// </summary>
		/// <param name="message"></param>
		public AJAXActionException(string message): base(message) {}
	
		/// <summary>
		/// Crea una nueva instancia de la clase con un mensaje de error específico
		/// </summary>
		/// <param name="cause">La causa que está emitiendo la excepción</param>
		public AJAXActionException(Exception cause):base(cause.Message,cause){}
		
		/// <summary>
		/// Crea una nueva instancia de la clase con un mensaje de error específico
		/// </summary>
		/// <param name="message"></param>
		public AJAXActionException(string message,Exception cause):base(message,cause) {}
	}
}
