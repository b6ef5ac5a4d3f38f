/*
 * Converts provider enum values to and from their names, and maps each versioned provider subtype
 * to its provider family. The two name parsers behave differently: the provider type parser throws
 * ArgumentException on empty or unknown input, while the subtype parser quietly returns a default
 * subtype. Both name getters call Enum.IsDefined first, so a number cast into the enum that
 * matches no member gets the default's name instead of a null.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace Prirenor.DA.Defs
{
          #region EProviderTypeNames

    //helpers
    public class EProviderTypeNames
    {
        
        /// <summary>
        /// Used as a fallback by GetProviderTypeName only. The parser never uses it, so a bad name
        /// there is an error rather than NONE.
        /// </summary>
        static EProviderType m_oDefaultProvider = EProviderType.NONE;

        public static EProviderType GetProviderTypeByName(String sProviderName)
        {
            // Null and empty strings are rejected here, before Enum.Parse runs, so the caller gets
            // this message instead of the parser's own exception.
            if (sProviderName == null || sProviderName.Length == 0)
            {
                throw new System.ArgumentException("EProviderType specified is empty.");
            }
            else
            {
                try
                {
                    
                    // Enum.Parse is case-sensitive here, so "oracle" fails while "Oracle" parses.
                    // A numeric string such as "999" parses even if no member has that value.
                    return (EProviderType)Enum.Parse(typeof(EProviderType), sProviderName);

                }
                catch (System.Exception e)
                {

                    // Wraps the parser's failure, puts the bad name in the message and keeps the
                    // original exception as the inner exception.
                    throw new System.ArgumentException("EProviderType " + sProviderName + " specified is not valid. " + e.Message, e);
                }

            }
        }

        public static String GetProviderTypeName(EProviderType oProviderType)
        {

            if (Enum.IsDefined(typeof(EProviderType), oProviderType))
            {
                return Enum.GetName(typeof(EProviderType), oProviderType);
            }
            else
            {
                // For example, (EProviderType)999 is not defined, so the name of NONE is returned.
                return Enum.GetName(typeof(EProviderType), m_oDefaultProvider);
            }
        }
    }

    #endregion

    #region EProviderSubTypeNames

    //helpers
    public class EProviderSubTypeNames
    {
        /// <summary>
        /// Used both when a subtype name fails to parse and when a subtype value is not defined.
        /// </summary>
        static EProviderSubType m_oDefaultProvider = EProviderSubType.MSSqlClient_2000;

        public static EProviderSubType GetProviderSubTypeByName(String sProviderName)
        {
            EProviderSubType EProviderSubType;
            try
            {
                EProviderSubType = (EProviderSubType)Enum.Parse(typeof(EProviderSubType), sProviderName);
                return EProviderSubType;
            }
            catch
            {
                // Any failure, including a null, empty or misspelled name, gives the default
                // subtype and reports no error.
                return m_oDefaultProvider;
            }
        }

        public static String GetProviderSubTypeName(EProviderSubType oProviderType)
        {

            if (Enum.IsDefined(typeof(EProviderSubType), oProviderType))
            {
                return Enum.GetName(typeof(EProviderSubType), oProviderType);
            }
            else
            {
                return Enum.GetName(typeof(EProviderSubType), m_oDefaultProvider);
            }

        }

        /// <summary>
        /// Collapses versions into a family: every MSSqlClient_* subtype gives MSSqlClient and
        /// every Oracle_* subtype gives Oracle.
        /// </summary>
        public static EProviderType GetProviderTypeFromSubType(EProviderSubType providerSubType)
        {
            EProviderType internalType;
            switch (providerSubType)
            {
                case EProviderSubType.MSSqlClient_2000:
                    internalType = EProviderType.MSSqlClient;
                    break;
                case EProviderSubType.MSSqlClient_2005:
                    internalType = EProviderType.MSSqlClient;
                    break;
                case EProviderSubType.MSSqlClient_2008:
                    internalType = EProviderType.MSSqlClient;
                    break;
                case EProviderSubType.MSSqlClient_2012:
                    internalType = EProviderType.MSSqlClient;
                    break;
                case EProviderSubType.MSSqlClient_2014:
                    internalType = EProviderType.MSSqlClient;
                    break;
                case EProviderSubType.MSSqlClient_2016:
                    internalType = EProviderType.MSSqlClient;
                    break;
                case EProviderSubType.MSSqlClient_2017:
                    internalType = EProviderType.MSSqlClient;
                    break;
                case EProviderSubType.MSSqlClient_2019:
                    internalType = EProviderType.MSSqlClient;
                    break;
                case EProviderSubType.Oracle_9i:
                    internalType = EProviderType.Oracle;
                    break;
                case EProviderSubType.Oracle_10g:
                    internalType = EProviderType.Oracle;
                    break;
                case EProviderSubType.Oracle_11g:
                    internalType = EProviderType.Oracle;
                    break;
                case EProviderSubType.Oracle_12c:
                    internalType = EProviderType.Oracle;
                    break;
                case EProviderSubType.Oracle_18c:
                    internalType = EProviderType.Oracle;
                    break;
                case EProviderSubType.Oracle_19c:
                    internalType = EProviderType.Oracle;
                    break;
                    
                // Any other subtype, including a number cast into the enum, gives NONE, so callers
                // should expect NONE rather than an exception.
                default:
                    internalType = EProviderType.NONE;
                    break;
            }

            return internalType;
        }
    }

    #endregion
}
