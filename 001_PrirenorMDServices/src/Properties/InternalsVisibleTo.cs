using System.Runtime.CompilerServices;

// The tests drive the internal initializer and in-memory sources the way the metadata store uses them.
[assembly: InternalsVisibleTo("Prirenor.MD.Services.Tests")]
// The container builds the internal map providers (IGenerateFormFactory) as dynamic proxies.
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]
