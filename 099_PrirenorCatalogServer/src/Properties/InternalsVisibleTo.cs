using System.Runtime.CompilerServices;

// The tests drive the internal query and change set services the way the module binds them.
[assembly: InternalsVisibleTo("Prirenor.Catalog.Server.Tests")]
