using System.Runtime.CompilerServices;

// The tests drive the internal relational objects and script generators the way the adapters use them.
[assembly: InternalsVisibleTo("Prirenor.Metadata.Adapter.Tests")]
