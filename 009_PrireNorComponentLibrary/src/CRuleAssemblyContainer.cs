using System;

namespace PrireNor.ComponentLibrary
{
	/// <summary>
	/// Esta clase representa un contenedor de los ensamble.
	/// Se utiliza para en las reglas de negocio ya que desde la ejecucion local se inicial
	/// y se pasa el CLibraryLoader(El objeto que carga los assemblies) a esta clase para cargar 
	/// los ensambles a dentro en la operacion de ejecucion de las reglas.
	/// </summary>
	public class CRuleAssemblyContainer : MarshalByRefObject
	{
		#region Class constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="CRuleAssemblyContainer"/> class.
		/// </summary>
		public CRuleAssemblyContainer()
		{
		}
		#endregion
	}
}
