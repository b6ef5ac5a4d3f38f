/*
 * Lists all environments and loads a single one by id through the persistence manager.
 * `GetEnvironment` turns a missing id into an exception rather than returning null.
 */
using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Environments;
using Environment = Prirenor.BusinessEntities.Environments.Environment;
using Vision.Persistence;

namespace PrireNor.DataServices.Environments
{
	public sealed class EnvironmentDataFacade : BaseDataFacade
	{

		internal EnvironmentDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
			: base(persistenceManager, parentDataContext)
		{
		}

		public List<Environment> GetAllEnvironments()
		{
			List<Environment> listEnvironment = _persistenceManager.Query<Environment>(string.Empty);

			return listEnvironment;
		}
		public Environment GetEnvironment(int idEnvironment)
		{
			// When the load yields null, callers get a plain `Exception` instead, so they never
			// receive a null environment from this method.
			Environment environment = _persistenceManager.Load<Environment>(idEnvironment);

			if (environment == null)
			{
				throw new Exception("Environment Identifier not found.");
			}
			return environment;
		}
	}
}
