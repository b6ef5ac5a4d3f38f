using Prirenor.Trace;

namespace PrireNor.Saml2
{
    /// <summary>
    /// Writes the library's messages to the authentication trace, prefixed like the
    /// authenticators' own lines.
    /// </summary>
    internal static class Saml2Logger
    {
        public static void TraceInfo(string message)
        {
            TraceManager.GetTrace(PrireNorTraces.Authentication).TraceInformation("[SAML2] " + message);
        }

        public static void TraceError(string message)
        {
            TraceManager.GetTrace(PrireNorTraces.Authentication).TraceError("[SAML2] " + message);
        }
    }
}
