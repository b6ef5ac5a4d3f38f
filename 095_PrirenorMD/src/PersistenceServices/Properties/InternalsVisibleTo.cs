using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Prirenor.MD.PersistenceServices.Tests")]
