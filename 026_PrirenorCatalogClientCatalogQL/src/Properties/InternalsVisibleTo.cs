using System.Runtime.CompilerServices;

// The tests build the client services and the REST proxy, which are internal, as the module does.
[assembly: InternalsVisibleTo("Prirenor.Catalog.Client.CatalogQL.Tests")]
