using System.Runtime.CompilerServices;

// The tests drive the internal replication steps (source read, temporary table fill) the way the replication service runs them.
[assembly: InternalsVisibleTo("PrireNor.EntityManager.Tests")]
// The query engine (096) resolves entity destinations through CEntityClassInterface and ICustomQueryDAFacade.
[assembly: InternalsVisibleTo("PrireNor.WFES.Query")]
// The workflow engine (017) maps interface items to entity data types with EntityMapTableLoader.GetEntityAttribDataType.
[assembly: InternalsVisibleTo("PrireNor.WFES")]
