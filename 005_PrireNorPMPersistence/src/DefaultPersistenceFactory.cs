/*
 * Default persistence factory
 */
using System;
using PrireNor.PM.BusinessEntities.Interfaces;

namespace PrireNor.PM.Persistence
{
  /// <summary>
  /// Picks the persistence manager from the "Persistence" app setting; only "FileSystem" is
  /// supported at present.
  /// </summary>
  public class DefaultPersistenceFactory : IPersistenceFactory<PrireNor.PM.BusinessEntities.DiagramModel, PrireNor.PM.BusinessEntities.BPMN20.ElementType>
  {
      public IPersistenceManager<PrireNor.PM.BusinessEntities.DiagramModel, PrireNor.PM.BusinessEntities.BPMN20.ElementType> CreatePersistenceManager(BusinessEntities.ApplicationType applicationType)
    {
        // A missing or empty setting falls back to "FileSystem", so an application with no
        // configuration still gets a manager.
        string persistence = System.Configuration.ConfigurationManager.AppSettings["Persistence"];
        
        if (string.IsNullOrEmpty(persistence))
        {
            persistence = "FileSystem";
        }

        // The comparison is ordinal and case-sensitive, so any other value, including
        // "filesystem", throws NotImplementedException instead of using the default.
        if (persistence == "FileSystem")
        {
            return new PrireNor.PM.Persistence.Providers.FileSystemPersistenceManagerV5() { ApplicationType = applicationType };
        }
        else
        {
            throw new NotImplementedException(String.Format("{0} persistence mode not implemented", persistence));
        }
    }
  }
}
