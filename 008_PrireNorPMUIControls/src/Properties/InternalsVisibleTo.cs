// The modeler UI (007) reads the resource class SimulationResultsColor of this assembly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("PrireNor.PM.UI")]
// The container makes the internal factories of this part as Castle proxies.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("DynamicProxyGenAssembly2")]
