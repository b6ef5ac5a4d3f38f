using System.Runtime.CompilerServices;

// The tests reach the internal time-range solvers and extractors.
[assembly: InternalsVisibleTo("Prirenor.DataStore.Tests")]
