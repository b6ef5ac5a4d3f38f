using System.Runtime.CompilerServices;

// The tests drive the internal grant factory and grants the way the server resolves them.
[assembly: InternalsVisibleTo("PrireNor.OAuth2.Tests")]
