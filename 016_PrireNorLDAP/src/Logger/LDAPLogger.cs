/*
 * Writes LDAP component messages to a shared tracer that is fetched from TraceManager and kept in
 * a static field. Each public method fetches the tracer if the field is still null. It then writes
 * only when the tracer has that method's level enabled: Info or Error.
 */
using System.Diagnostics;
using Prirenor.Trace;

namespace Prirenor.LDAP.Logger
{
    public class LDAPLogger
    {
        static Tracer _oTraceLDAP;

        /// <summary>
        /// Builds one tab per indent level; for example, 3 gives three tab characters. Zero or a
        /// negative level gives an empty string.
        /// </summary>
        static string GetTabString(int indentLevel)
        {
            if (indentLevel <= 0)
                return "";

            char[] oSpaces = new char[indentLevel];
            for (int n = 0; n < indentLevel; n++)
                oSpaces[n] = '\t'; 

            return new string(oSpaces);
        }

        private static Tracer GetTraceLDAP()
        {
            if (_oTraceLDAP == null)
            {
                lock (typeof(Tracer))
                {
                    // This second null check skips the lookup when another thread stored the trace
                    // while this one waited for the lock.
                    if (_oTraceLDAP == null)
                    {
                        _oTraceLDAP = TraceManager.GetTrace(PrireNorTraces.LDAP);
                    }
                }
            }
            return _oTraceLDAP;
        }

        /// <summary>
        /// Writes to the trace a message meant to help the system administrator troubleshoot potential problems or to
        /// know what the LDAP component is processing.
        /// </summary>
        /// <param name="sLog">Message to log</param>
        public static void SetLDAPLogInfo(string sLog)
        {
            if (_oTraceLDAP == null)
            {
                _oTraceLDAP = GetTraceLDAP();
            }

            if (_oTraceLDAP.IsLevelEnabled(TraceLevel.Info))
            {
                _oTraceLDAP.TraceInformation(sLog);
            }
        }

        public static void SetLDAPLogInfoIdent(string sLog, int iNumberSpaces)
        {
            if (_oTraceLDAP == null)
            {
                _oTraceLDAP = GetTraceLDAP();
            }

            // The indent count puts tabs, not spaces, in front of the message through
            // GetTabString.
            if (_oTraceLDAP.IsLevelEnabled(TraceLevel.Info))
            {
                _oTraceLDAP.TraceInformation(GetTabString(iNumberSpaces) + sLog);
            }
        }

        public static void SetLDAPLogError(string sLog)
        {
            if(_oTraceLDAP == null)
            {
                _oTraceLDAP = GetTraceLDAP();
            }

            if(_oTraceLDAP.IsLevelEnabled(TraceLevel.Error))
            {
                _oTraceLDAP.TraceError(sLog);
            }
        }
    }
}
