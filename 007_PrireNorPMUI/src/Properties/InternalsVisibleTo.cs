using System.Runtime.CompilerServices;

// The container makes the internal factories of this part as Castle proxies.
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]
