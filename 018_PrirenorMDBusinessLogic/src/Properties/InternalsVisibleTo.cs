using System.Runtime.CompilerServices;

// The interop part's e-mail protocol factory (039 EmailProtocolFactory) binds the POP3 protocol to Pop3Connector.
[assembly: InternalsVisibleTo("PrireNor.Interop")]
