using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Prirenor.Cloud.Catalog.Client.Tests")]
