using System.Runtime.CompilerServices;

// The tests reach the audit services and the Log Analytics client, which are internal.
[assembly: InternalsVisibleTo("Prirenor.Trace.Tests")]
