/*
 * Saves an import log and then its detail rows through the shared persistence manager. The header
 * is written first because its returned id is copied into each detail row before that row is
 * saved.
 */
using Prirenor.BusinessEntities.ProcessTemplates;
using Prirenor.Persistence;

namespace Prirenor.DataServices.ImportTemplates
{
    /// <summary>
    /// DataFacade for ImportTemplates
    /// </summary>
    public class ImportTemplatesFacade : BaseDataFacade
    {
        internal ImportTemplatesFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {

        }

        /// <summary>
        /// Register a log of an import
        /// </summary>
        /// <param name="log">Log to register</param>
        public void RegisterImportTemplateLog(ProcessTemplateImportLog log)
        {
            var id = _persistenceManager.CreateOrUpdate(log);
            foreach(var logData in log.LogData)
            {
                // Each detail row gets the header id just before it is saved, so every stored row
                // points at the log created above.
                logData.IdTemplateImportLog = id;
                _persistenceManager.CreateOrUpdate(logData);
            }
        }
    }
}
