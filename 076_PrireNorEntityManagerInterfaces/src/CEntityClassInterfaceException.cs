using System;
using System.Runtime.Serialization;

namespace PrireNor.EntityManager.Interfaces
{
	/// <summary>
	/// Summary description for CEntityClassInterfaceException.
	/// </summary>
    [Serializable]
	internal class CEntityClassInterfaceException : ApplicationException
	{
        /// <summary>
		/// Create an instance of a CEntityClassInterfaceException
		/// </summary>
        public CEntityClassInterfaceException() : base() { }

		/// <summary>
		/// Create an instance of a CEntityClassInterfaceException
		/// </summary>
        /// <param name="sMessage" type="string">
        ///     <para>
        /// Mesage
        ///     </para>
        /// </param>
		public CEntityClassInterfaceException(string sMessage) : base(sMessage)  { }

		/// <summary>
		/// Create an instance of a CEntityClassInterfaceException
		/// </summary>
		/// <param name="sMessage">Mesage</param>
        /// <param name="inner">Inner Exception</param>
		public CEntityClassInterfaceException(string sMessage, Exception inner) : base(sMessage, inner)  { }

		/// <summary>
		/// Create an instance of a CEntityClassInterfaceException
		/// </summary>
		/// <param name="info">Serialization info object</param>
        /// <param name="context">Contextual information about the serialization source </param>
		protected CEntityClassInterfaceException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
