using System.Runtime.CompilerServices;

// The commands, the simulation engine and the Visio factory helpers are internal; their tests reach them.
[assembly: InternalsVisibleTo("PrireNor.PM.BusinessLogic.Tests")]
// The container makes the internal map-provider factories (IElementStatisticsMapperFactory, ...) as Castle proxies.
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]
