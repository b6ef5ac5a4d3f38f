using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Prirenor.Cloud.Catalog.Client.Tests")]
[assembly: InternalsVisibleTo("Prirenor.Cloud.Catalog.Proxy")]
