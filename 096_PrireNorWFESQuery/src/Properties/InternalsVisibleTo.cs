using System.Runtime.CompilerServices;

// The tests drive the internal query builder and parameter assembler the way the query facades run them.
[assembly: InternalsVisibleTo("PrireNor.WFES.Query.Tests")]
