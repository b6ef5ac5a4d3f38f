using System.Runtime.CompilerServices;

// The catalog server implements this assembly's internal store and response builder interfaces
// (IQLDataStore, IJsonResponseBuilder).
[assembly: InternalsVisibleTo("Prirenor.Catalog.Server")]
[assembly: InternalsVisibleTo("Prirenor.Catalog.Client.CatalogQL")]
