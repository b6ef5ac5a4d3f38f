using System;
using PrireNor.ComponentLibrary.ExceptionManagement;


namespace PrireNor.ComponentLibrary
{
    /// <summary>
    /// Clase para cargar librerias desde el directorio externo "Libraries"
    /// </summary>
    public class CRemoteAssemblyLoader : MarshalByRefObject 
	{
        #region construtors

        /// <summary> 
		/// Constructor por defecto
		/// </summary>
		public CRemoteAssemblyLoader()
		{
		}
        #endregion	

	}
}
