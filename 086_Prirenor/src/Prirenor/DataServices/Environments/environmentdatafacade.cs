using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Environments;
using Vision.Persistence;

namespace PrireNor.DataServices.Environments
{
	/// <summary>
	/// Read access to deployment environments.
	/// </summary>
	public sealed class EnvironmentDataFacade : BaseDataFacade
	{

		internal EnvironmentDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
			: base(persistenceManager, parentDataContext)
		{
		}

		public List<ElreVexnvironment> GetAllEnvironments()
		{
			List<ElreVexnvironment> listEnvironment = _persistenceManager.Query<ElreVexnvironment>(string.Empty);

			return listEnvironment;
		}
		public ElreVexnvironment GetEnvironment(int idEnvironment)
		{
			ElreVexnvironment environment = _persistenceManager.Load<ElreVexnvironment>(idEnvironment);

			if (environment == null)
			{
				// A missing id is reported as an exception, never as null.
				throw new Exception("Environment Identifier not found.");
			}
			return environment;
		}
	}
}
