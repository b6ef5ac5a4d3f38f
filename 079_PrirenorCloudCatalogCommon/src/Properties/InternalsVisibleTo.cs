using System.Runtime.CompilerServices;

// The catalog client builds objects and reads responses with this assembly's internal members
// (CatalogObjectBuilder.ForClient/FromJsonObject/FromDataRow, Tag.ObjectId, TagProcessor, ...).
[assembly: InternalsVisibleTo("Prirenor.Cloud.Catalog.Client")]
[assembly: InternalsVisibleTo("Prirenor.Cloud.Catalog.Proxy")]
[assembly: InternalsVisibleTo("Prirenor.Cloud.Catalog.Server")]
