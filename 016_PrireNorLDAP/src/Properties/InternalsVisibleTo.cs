using System.Runtime.CompilerServices;

// The tests reach the licence counter and the batching of the enable/disable updates.
[assembly: InternalsVisibleTo("PrireNor.LDAP.Tests")]
