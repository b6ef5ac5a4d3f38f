using System.Collections.Generic;

using Vision.Persistence;
using Vision.Persistence.Parameter;
using Vision.Defs;

using PrireNor.BusinessEntities.Systems;

namespace PrireNor.DataServices.Systems
{
	/// <summary>
	/// Facade for reading external systems and providers.
	/// </summary>
	public sealed class PrireNorSystemsFacade : BaseDataFacade
	{
		#region Constructor
		internal PrireNorSystemsFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
			: base(persistenceManager, parentDataContext)
		{
		}
		#endregion

		#region Load Methods
		/// <summary>
		/// Gets systems by a defined query filter
		/// </summary>
		/// <param name="queryFilter">Filter to execute</param>
		/// <returns>List of Systems</returns>
		public List<PrireNorSystem> GetSystems(string queryFilter)
		{
			return _persistenceManager.Query<PrireNorSystem>(queryFilter);
		}

		/// <summary>
		/// Gets all systems
		/// </summary>
		/// <returns>PrireNor Systems</returns>
		public List<PrireNorSystem> GetAllSystems()
		{
			return this.GetSystems(string.Empty);
		}


		/// <summary>
		/// Gets the providers with the given name
        /// </summary>
        /// <param name="providerName">Provider name</param>
        /// <returns>List of providers</returns>
		public List<Provider> GetProvyderByName(string providerName)
		{
            // A null name is searched as an empty string, which keeps the parameter's size and
            // value from being null.
            string name = providerName ?? string.Empty;
            List<VisionParameter> parList = new List<VisionParameter>();
            parList.Add(new VisionParameter("@providerName", EDataType.VarChar, name.Length, name));

            return _persistenceManager.Query<Provider>("ProviderName = @providerName", parList);            
        }
		#endregion Load Methods
	}
}
