using System.Runtime.CompilerServices;

// The server-side catalog assemblies build objects with the builder's internal readers and writers.
[assembly: InternalsVisibleTo("Prirenor.Cloud.Catalog.Server.Store.Sql")]
[assembly: InternalsVisibleTo("Prirenor.Cloud.Catalog.Server.Store.Oracle")]
