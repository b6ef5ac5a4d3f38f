using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PrireNor.Resources.Tests")]
