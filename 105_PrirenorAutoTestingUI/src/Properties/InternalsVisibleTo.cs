using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Prirenor.AutoTesting.UI.Tests")]
