/*
 * Converts authentication type values to and from their names. When a name does not parse or a
 * value is not defined, it returns a fallback instead of throwing.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace Prirenor.DA.Defs
{
    public class EDBAuthenticationTypeNames
    {
        /// <summary>
        /// Never assigned, so it holds the enum's zero value and serves as the fallback for both
        /// methods.
        /// </summary>
        static EDBAuthenticationType m_oDefaultAuthentication;

        public static EDBAuthenticationType GetDBAuthenticationTypeByName(String sAuthenticationName)
        {
            EDBAuthenticationType EDBAuthenticationType;
            try
            {
                EDBAuthenticationType = (EDBAuthenticationType)Enum.Parse(typeof(EDBAuthenticationType), sAuthenticationName);
                return EDBAuthenticationType;
            }
            catch
            {
                // Null, empty and misspelled names all end up here.
                return m_oDefaultAuthentication;
            }
        }

        public static String GetDBAuthenticationTypeName(EDBAuthenticationType oAuthenticationType)
        {

            if (Enum.IsDefined(typeof(EDBAuthenticationType), oAuthenticationType))
            {
                return Enum.GetName(typeof(EDBAuthenticationType), oAuthenticationType);
            }
            else
            {
                return Enum.GetName(typeof(EDBAuthenticationType), m_oDefaultAuthentication);
            }
        }


    }
}
