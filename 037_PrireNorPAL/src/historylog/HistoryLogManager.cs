/*
 * Keeps the history log for each scope in two stores in CCacheManager.OperationCache and routes
 * lookup, clearing, removal and rollback through them. The first store is a dictionary of
 * in-memory logs, which is always checked first. The second is a Hashtable of persisted logs,
 * which are loaded from HistoryLogDA or created on demand. Once useInMemoryHistoryLog registers a
 * scope, lookups return its in-memory log, remove and clear act only on that object, and
 * RollBackByType does nothing for it. Removing or clearing a persisted log marks its scope as
 * deleted, so later lookups start a fresh log. Global cache entries for a scope are evicted when
 * the matching setting is "1".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PrireNor.PAL;
using PrireNor.Util;
using PrireNor.PAL.Util;
using PrireNor.PAL.BeanUtils;
using PrireNor.EntityManager.Persistence;

using PrireNor.Log;
using PrireNor.Cache;
using Prirenor.Settings;

namespace PrireNor.PAL.historylog
{
	public class HistoryLogManager
	{
		private static HistoryLog createHistoryLog(long idScope, EScopeType scopeType) {
			HistoryLog log = new HistoryLog(idScope, scopeType);
			return log;
		}

		/// <summary>
		/// Lookup order is the in-memory log, then the cached Hashtable, then storage (skipped for
		/// scopes marked as deleted), then a new empty log. The result is written back to the
		/// Hashtable so later calls return the same instance.
		/// </summary>
		public static IHistoryLog getCurrentLogHistory(long idScope, EScopeType scopeType) {
			var historyLog = getInMemoryHistoryLog(idScope);

			if (historyLog != null)
			{
				return historyLog;
			}
			Hashtable historyLogs = (Hashtable) CCacheManager.OperationCache.GetData("HISTLOG", "HISTORYLOGS");

            if (historyLogs == null)
            {
                historyLogs = new Hashtable();
            }

            HistoryLog log = (HistoryLog)historyLogs[idScope];

			if (log != null) {
				return log;
			}

			// A scope removed or cleared earlier is not read back from storage, so a new empty log
			// is created for it instead.
			if (!IsHistoryLogMarkedAsDeleted(idScope))
				log = HistoryLogDA.findHistoryLogByScope(idScope, scopeType);

			if (log == null) {
				log = createHistoryLog(idScope, scopeType);
			}

			historyLogs[idScope] = log;

			CCacheManager.OperationCache.Add("HISTLOG", "HISTORYLOGS", historyLogs);

			return log;
		}

        /// <summary>
        /// Stores the given log for its scope only if none is cached there yet. Otherwise the
        /// cached one is returned and the argument is ignored. The in-memory dictionary is not
        /// consulted.
        /// </summary>
        public static IHistoryLog OverrideHistoryLog(IHistoryLog historylog)
        {
            Hashtable historyLogs = (Hashtable)CCacheManager.OperationCache.GetData("HISTLOG", "HISTORYLOGS");

            if (historyLogs == null)
            {
                historyLogs = new Hashtable();
            }

            IHistoryLog log = (IHistoryLog)historyLogs[historylog.getIdScope()];

            if (log != null)
            {
                return log;
            }

            log = historylog;
            historyLogs[historylog.getIdScope()] = log;

            CCacheManager.OperationCache.Add("HISTLOG", "HISTORYLOGS", historyLogs);

            return log;
        }

		public static void removeHistoryLog(long idScope) {
			// In-memory scopes are only cleared and dropped from the dictionary. Storage and the
			// global caches are left untouched.
			if (getInMemoryHistoryLog(idScope) != null)
			{
				removeFromInMemoryHistoryLogs(idScope);
				return;
			}

			Hashtable historyLogs = (Hashtable)CCacheManager.OperationCache.GetData("HISTLOG", "HISTORYLOGS");

            if (historyLogs != null)
            {
                HistoryLog log = (HistoryLog)historyLogs[idScope];
                // Storage deletion happens only when the log is already loaded in the Hashtable.
                // Otherwise only the cache evictions below run.
                if (log != null)
                {
                    HistoryLogDA.removeHistoryLog(log);
                    historyLogs.Remove(idScope);
                    MarkHistoryLogAsDeleted(idScope);
                }
            }

            // Clear scope cache
            if (Prirenor.Settings.CSettingsFactory.Settings["EnableHistoryLogCache"] == "1")
                CCacheManager.GlobalCache.Remove("HIST_LOG_SCOPE", string.Format("{0}", idScope));

            // Clear scope entity cache cache
            if (Prirenor.Settings.CSettingsFactory.Settings["EnableScopeEntityCache"] == "1")
                CCacheManager.GlobalCache.Remove("SCOPE_ENTITY " + idScope, "*");

            if (historyLogs != null)
            {
                CCacheManager.OperationCache.Add("HISTLOG", "HISTORYLOGS", historyLogs);
            }
		}

        public static void clearHistoryLog(long idScope, EScopeType scopeType) {

			HistoryLog log = getInMemoryHistoryLog(idScope);
			if (log != null)
			{
				log.clear();
				return;
			}

            // Clear scope cache
            if (Prirenor.Settings.CSettingsFactory.Settings["EnableHistoryLogCache"] == "1")
                CCacheManager.GlobalCache.Remove("HIST_LOG_SCOPE", string.Format("{0}", idScope));

            // Clear scope entity cache cache
            if (Prirenor.Settings.CSettingsFactory.Settings["EnableScopeEntityCache"] == "1")
                CCacheManager.GlobalCache.Remove("SCOPE_ENTITY " + idScope, "*");

            // Storage is cleared before the cached instance is fetched and cleared, so holders of
            // that instance also see it empty. Marking comes last, so getCurrentLogHistory can
            // still load from storage here when nothing is cached.
            HistoryLogDA.clearHistoryLog(idScope);
			getCurrentLogHistory(idScope, scopeType).clear();

			MarkHistoryLogAsDeleted(idScope);
        }

		/// <summary>
		/// Asks each log in the Hashtable to serialize itself. Logs in the in-memory dictionary are
		/// not visited.
		/// </summary>
		public static void serialize() {

			Hashtable historyLogs = (Hashtable)CCacheManager.OperationCache.GetData("HISTLOG", "HISTORYLOGS");
			if (historyLogs != null) {
				foreach(long? key in historyLogs.Keys) {
					HistoryLog log = (HistoryLog)historyLogs[key];
					log.serialize();
				}
			}
        }

		/// <summary>
		/// Discards every in-memory log and evicts the global cache entries of each scope in the
		/// Hashtable. The Hashtable and its logs are left as they are.
		/// </summary>
		public static void rollbackCurrentScopes()
		{
			removeAllFromInMemoryHistoryLogs();

			Hashtable historyLogs = (Hashtable)CCacheManager.OperationCache.GetData("HISTLOG", "HISTORYLOGS");
			if (historyLogs != null) {

				foreach(long? key in historyLogs.Keys) {
					if (Prirenor.Settings.CSettingsFactory.Settings["EnableHistoryLogCache"] == "1")
						CCacheManager.GlobalCache.Remove("HIST_LOG_SCOPE", string.Format("{0}", key));

					// Clear scope entity cache cache
					if (Prirenor.Settings.CSettingsFactory.Settings["EnableScopeEntityCache"] == "1")
						CCacheManager.GlobalCache.Remove("SCOPE_ENTITY " + key, "*");
				}
			}
		}

        /// <summary>
        /// Reads the upload through the helper from UploadHelperFactory.GetUploadInstance. A null
        /// result is retried once with the fallback helper, and null is returned if both miss.
        /// </summary>
        public static sbyte[] findFileUploadLog(IFileUploadRecord record)
        {
            var result = UploadHelperFactory.GetUploadInstance()
                            .GetUpload(record);

            if (result == null)
            {
                result = UploadHelperFactory.GetFallbackUploadInstance()
                            .GetUpload(record);
            }

            return result;
        }

		/// <summary>
		/// In-memory scopes are skipped entirely. Example with three checkpoints: Single runs one
		/// rollback, All runs three, and ScopeAll runs two and leaves one. With no checkpoints
		/// nothing runs and nothing is flushed.
		/// </summary>
		public static void RollBackByType(long idScope, TypeRollBack type, EScopeType scopeType)
		{
			if (getInMemoryHistoryLog(idScope) != null)
			{
				return;
			}
			var historyLog = getCurrentLogHistory(idScope, scopeType);
			var flush = false;

			switch (type)
			{
				case TypeRollBack.Single:
					flush = RollBackLastCheckPoint(historyLog);
					break;
				case TypeRollBack.All:
					flush = RollBackAll(historyLog);
					break;
				case TypeRollBack.ScopeAll:
					flush = RollBackScopeAll(historyLog);
					break;
				default:
					throw new NotImplementedException();
			}

			// Since ExecuteRollBack always returns true, the flush happens exactly when at least
			// one rollback ran.
			if (flush)
			{
				ObjectCacheManager.cleanUpAll();
			}
		}

		#region Rollback actions

		static bool RollBackLastCheckPoint(IHistoryLog historyLog)
		{
			var result = false;
			if (historyLog.hasCheckPoints())
			{
				result = ExecuteRollBack(historyLog);
			}

			return result;
		}

		static bool RollBackAll(IHistoryLog historyLog)
		{
			var result = false;
			// The loop ends only if each rollback removes a checkpoint.
			while (historyLog.hasCheckPoints())
			{
				result = ExecuteRollBack(historyLog);
			}

			return result;
		}

		static bool RollBackScopeAll(IHistoryLog historyLog)
		{
			var result = false;
			while( historyLog.getCheckpointsCount() > 1 )
			{
				result = ExecuteRollBack(historyLog);
			}

			return result;
		}

		static bool ExecuteRollBack(IHistoryLog histLog)
		{
			histLog.rollback();
			return true;
		}
		#endregion

		/// <summary>
		/// The list is put in the cache once and then mutated in place. A scope marked twice
		/// appears twice, which Contains tolerates.
		/// </summary>
		static void MarkHistoryLogAsDeleted(long idScope)
		{
			var markedScopes = CCacheManager.OperationCache.GetData("HISTLOG", "MARKED_AS_DELETED") as List<long>;
			if (markedScopes == null)
			{
				markedScopes = new List<long>();
				CCacheManager.OperationCache.Add("HISTLOG", "MARKED_AS_DELETED", markedScopes);
			}

			markedScopes.Add(idScope);
		}

		static bool IsHistoryLogMarkedAsDeleted(long idScope)
		{
			var markedScopes = CCacheManager.OperationCache.GetData("HISTLOG", "MARKED_AS_DELETED") as List<long>;
			if (markedScopes == null)
			{
				return false;
			}

			return markedScopes.Contains(idScope);
		}

		/// <summary>
		/// Creates and caches an empty dictionary on first access, so even a plain lookup has that
		/// side effect.
		/// </summary>
		private static Dictionary<long, HistoryLog> getInMemoryHistoryLogs()
		{
			var historyLogs = (Dictionary<long, HistoryLog>)CCacheManager.OperationCache.GetData("HISTLOG", "INMEMORYHISTORYLOGS");

			if (historyLogs == null)
			{
				historyLogs = new Dictionary<long, HistoryLog>();
				CCacheManager.OperationCache.Add("HISTLOG", "INMEMORYHISTORYLOGS", historyLogs);
			}

			return historyLogs;
		}

		private static void addToInMemoryHistoryLogs(long idScope, HistoryLog historyLog)
		{
			var historyLogs = getInMemoryHistoryLogs();

			// Dictionary.Add throws on a duplicate scope id, so useInMemoryHistoryLog checks for
			// an existing entry first.
			historyLogs.Add(idScope, historyLog);

			CCacheManager.OperationCache.Add("HISTLOG", "INMEMORYHISTORYLOGS", historyLogs);
		}

		private static void removeFromInMemoryHistoryLogs(long idScope)
		{
			var historyLogs = getInMemoryHistoryLogs();
			var historyLog =  getInMemoryHistoryLog(idScope);
			if (historyLog != null)
			{
				historyLog.clear();
			}
			historyLogs.Remove(idScope);

			CCacheManager.OperationCache.Add("HISTLOG", "INMEMORYHISTORYLOGS", historyLogs);
		}

		private static void removeAllFromInMemoryHistoryLogs()
		{
			var historyLogs = getInMemoryHistoryLogs();

			foreach (var historyLog in historyLogs.Values)
			{
				historyLog.clear();
			}

			historyLogs.Clear();

			// The dictionary itself is removed from the cache, so the next access starts a new
			// one.
			CCacheManager.OperationCache.Remove("HISTLOG", "INMEMORYHISTORYLOGS");
		}

		private static HistoryLog getInMemoryHistoryLog(long idScope)
		{
			var historyLogs = getInMemoryHistoryLogs();

			HistoryLog historyLog = null;
			historyLogs.TryGetValue(idScope, out historyLog);
			return historyLog;
		}

		/// <summary>
		/// Registering the same scope twice keeps the first log, and the later persistence manager
		/// is ignored.
		/// </summary>
		public static void useInMemoryHistoryLog(long idScope, EScopeType scopeType, PersistenceManager pm)
		{
			if (getInMemoryHistoryLog(idScope) != null)
			{
				return;
			}

			var historyLog = new InMemoryHistoryLog(idScope, scopeType, pm);

			addToInMemoryHistoryLogs(idScope, historyLog);
		}
	}
}
