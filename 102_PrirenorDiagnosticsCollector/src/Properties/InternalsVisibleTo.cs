using System.Runtime.CompilerServices;

// The tests drive the internal storages, queues and settings the way the collector uses them.
[assembly: InternalsVisibleTo("Prirenor.Diagnostics.Collector.Tests")]
