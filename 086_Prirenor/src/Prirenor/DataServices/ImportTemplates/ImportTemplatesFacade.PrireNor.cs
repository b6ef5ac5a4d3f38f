using Prirenor.BusinessEntities.ProcessTemplates;
using PrireNor.PL.Entities.PrireNorObjects.Forms;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using Vision.DA;
using Vision.Defs;
using Vision.Persistence;
using Vision.Persistence.Parameter;
using Vision.Trace;
using PrireNor.BusinessEntities.Organization;

namespace PrireNor.DataServices.ImportTemplates
{
    /// <summary>
    /// Import template data services
    /// </summary>
    public class ImportTemplatesFacade : BaseDataFacade
    {
        #region Constructors

        /// <summary>
        /// Init an instance of a ImportTemplatesFacade class
        /// </summary>        
        /// <param name="persistenceManager">The persistence manager implementation</param>
        /// <param name="parentDataContext">The parent data context</param>
        internal ImportTemplatesFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }
        #endregion
        #region Import Template Logs

        /// <summary>
        /// Save the log of a template import.
        /// </summary>        
        /// <param name="log">Log to save</param>
        public void RegisterImportTemplateLog(ProcessTemplateImportLog log)
        {
            // The parent log is saved first because its returned id is the foreign key every data
            // row needs; reversing the order would store rows with no valid parent.
            int id = _persistenceManager.CreateOrUpdate(log);

            // An empty LogData collection saves only the parent log. Each row is saved one by one,
            // so a failure partway leaves the earlier rows stored.
            foreach (ProcessTemplateImportLogData logdata in log.LogData)
            {
                // Overwrites any id the row already carried, so every row always points at the log
                // just saved.
                logdata.IdTemplateImportLog = id;
                _persistenceManager.CreateOrUpdate(logdata);
            }
        }
        #endregion
    }
}
