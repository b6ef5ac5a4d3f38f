/*
 * Base for all extract steps. It runs SQL on a target through a provider from
 * ConfigurationService, each call in its own transaction with the shared command timeout.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace Prirenor.DataStore.Extract
{
	public abstract class ExtractBase
	{
		protected string DefaultSchema => "dbo";

		int _providerTimeout = 518400; // this time depends of volumetry 

		public int ProviderTimeout
		{
			get
			{
				return this._providerTimeout;
			}
			set
			{
				this._providerTimeout = value;
			}
		}

		protected void ExecuteSingleQuery(CConfiguration target, string script)
		{
			using (
				IDataProvider provider =
					((IConfigurationService)new ConfigurationService()).GetDataProvider(target))
			{
				try
				{
					provider.CommandTimeout = this._providerTimeout;
					provider.BeginTransaction();
					provider.ExecuteQuery(script);
					provider.Commit();
				}
				catch (Exception)
				{
					// On failure the transaction is rolled back and the original exception is
					// rethrown; the provider is disposed either way.
					provider.Rollback(true);
					throw;
				}
			}
		}

		/// <summary>
		/// All scripts share one transaction and run in sequence order, so a failure in any one
		/// undoes the earlier ones. An empty sequence commits nothing.
		/// </summary>
		protected void ExecuteDependantQueries(CConfiguration target, IEnumerable<string> scripts)
		{
			using (
				IDataProvider provider =
					((IConfigurationService)new ConfigurationService()).GetDataProvider(target))
			{
				try
				{
					provider.CommandTimeout = this._providerTimeout;
					provider.BeginTransaction();
					foreach (string script in scripts)
					{
						provider.ExecuteQuery(script);
					}
					provider.Commit();
				}
				catch (Exception)
				{
					provider.Rollback(true);
					throw;
				}
			}
		}
	}
}
