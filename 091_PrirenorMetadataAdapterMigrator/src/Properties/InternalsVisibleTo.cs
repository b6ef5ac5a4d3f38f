using System.Runtime.CompilerServices;

// The tests drive the internal mappers the way the migrator uses them.
[assembly: InternalsVisibleTo("Prirenor.Metadata.Adapter.Migrator.Tests")]
