/*
 * Picks an extract facade for a configuration by provider type, and backs up or restores the
 * target database with SQL Server statements. The extraction type is read from DataStoreInfo,
 * where any flag value above zero means a complete extract. Backup and restore each create their
 * own provider with the same long timeout used elsewhere in extraction.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace Prirenor.DataStore.Extract
{
	[DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
	public class ExtractManager : IExtractManager
	{
		readonly IExtractFacadeFactory _extractFacadeFactory;

		public ExtractManager(IExtractFacadeFactory extractFacadeFactory)
		{
			this._extractFacadeFactory = extractFacadeFactory;
		}

		public IExtractFacade GetExtractFacade(CConfiguration configuration)
		{
			return _extractFacadeFactory.GetInstance(configuration.ProviderType);
		}

		private ExtractFacadeType GetExtractionType(CConfiguration configuration)
		{
			if (DataStoreInfoService.IsFullExtract(configuration))
			{
				return ExtractFacadeType.Complete;
			}
			return ExtractFacadeType.Incremental;
		}

		public void DoBackup(CConfiguration configuration, string backupName, string pathFile, bool overrideBackup)
		{
			// INIT overwrites existing backup sets on the device; NOINIT, used when overrideBackup
			// is false, appends to them.
			var strInit = "INIT";
			if (!overrideBackup) strInit = "NOINIT";

			// A null path or name becomes empty, and single quotes in both are doubled so they
			// stay inside the N'...' literals. The script switches to master before the backup.
			var script = string.Format(
				"use master; BACKUP DATABASE [{0}] TO  DISK = N'{1}' WITH NOFORMAT, {3},  NAME = N'{2}', SKIP, NOREWIND, NOUNLOAD,  STATS = 10",
				configuration.Database,
				(pathFile ?? string.Empty).Replace("'", "''"),
				(backupName ?? string.Empty).Replace("'", "''"), strInit);

			var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(configuration);
			provider.CommandTimeout = 518400;
			provider.RunQuery(script);
		}

		/// <summary>
		/// The database is put in single-user mode with open transactions rolled back, restored,
		/// then reopened to all users. The multi-user step runs even if the restore throws.
		/// </summary>
		public void DoRestore(CConfiguration configuration, string pathFile)
		{
			var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(configuration);
			provider.CommandTimeout = 518400;
			var database = configuration.Database;

			var script = string.Format("ALTER DATABASE [{0}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE", database);
			provider.ExecuteQuery(script);

			try
			{
				var backupName = (pathFile ?? string.Empty).Replace("'", "''");
				// The path is substituted into the script with quotes escaped.
				script = Resources.RestoreDatabaseFromBackupFileSQL2008.Replace("%Database%", database);
				script = script.Replace("%BackupDatabasePath%", backupName);
				provider.ExecuteQuery(script);
			}
			finally
			{
				script = string.Format("ALTER DATABASE [{0}] SET MULTI_USER WITH NO_WAIT", database);
				provider.ExecuteQuery(script);
			}
		}
	}
}
