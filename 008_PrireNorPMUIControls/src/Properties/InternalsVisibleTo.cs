// The modeler UI (007) reads the resource class SimulationResultsColor of this assembly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("PrireNor.PM.UI")]
