/*
 * Reads and writes project-level settings through the persistence manager inherited from the base
 * facade. Info entries are found by key with a parameterized query, returned either as the entity
 * or as its value in text. The project record is saved by copying the id of the first stored
 * project onto the incoming one, so the save reuses that id.
 */
namespace PrireNor.DataServices
{
    using System.Collections.Generic;

    using Vision.Defs;
    using Vision.Persistence;
    using Vision.Persistence.Parameter;

    using PrireNor.BusinessEntities;
    using PrireNor.BusinessEntities.Processes;

    public sealed class ProjectDataFacade : BaseDataFacade, IProjectDataFacade
    {
        public ProjectDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        public PrireNorInfo GetPrireNorInfo(PrireNorInfoKey key)
        {
            var @params = new List<VisionParameter>();
            // The key's string form is matched against the Info column as a VarChar parameter of
            // length 20.
            @params.Add(new VisionParameter("@key", EDataType.VarChar, 20, key.ToString()));

            return base._persistenceManager.LoadFirst<PrireNorInfo>("Info = @key", @params);
        }

        public string GetPrireNorInfo(string key)
        {
            var @params = new List<VisionParameter>();
            @params.Add(new VisionParameter("@key", EDataType.VarChar, 20, key));

            PrireNorInfo info = base._persistenceManager.LoadFirst<PrireNorInfo>("Info = @key", @params);

            // A missing entry yields an empty string rather than null.
            if (info != null)
            {
                return info.Value.ToString();
            }

            return string.Empty;
        }
        public int CreateOrUpdatePrireNorProject(PrireNorProject prireNorProject)
        {
            // Empty criteria load the first stored project, whichever row that is.
            PrireNorProject existPrireNorProject = base._persistenceManager.LoadFirst<PrireNorProject>(string.Empty);

            if (existPrireNorProject != null)
            {
                prireNorProject.Id = existPrireNorProject.Id;
            }

            return base._persistenceManager.CreateOrUpdate(prireNorProject);
        }

        public PrireNorProject GetPrireNorProject()
        {
            // Loads the project with the fixed id 1.
            return base._persistenceManager.Load<PrireNorProject>(1);
        }
    }
}
