using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PrireNor.ContentManager.Tests")]
