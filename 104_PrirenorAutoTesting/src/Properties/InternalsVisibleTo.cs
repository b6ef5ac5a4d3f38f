using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Prirenor.AutoTesting.Tests")]
// The container builds the internal map providers (IOperationFactory, ICallerFactory, ...) as dynamic proxies.
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]
