using System;

namespace Vision.Defs
{
    /// <summary>
    /// Provider type names as the settings (PROVIDERTYPE) and the data providers use them.
    /// </summary>
    public class EProviderTypeNames
    {
        static EProviderType m_oDefaultProvider = EProviderType.NONE;

        /// <summary>
        /// Parses a provider name (case-sensitive); an empty or unknown name throws ArgumentException.
        /// </summary>
        public static EProviderType GetProviderTypeByName(String sProviderName)
        {
            if (sProviderName == null || sProviderName.Length == 0)
            {
                throw new System.ArgumentException("EProviderType specified is empty.");
            }
            try
            {
                return (EProviderType)Enum.Parse(typeof(EProviderType), sProviderName);
            }
            catch (System.Exception e)
            {
                throw new System.ArgumentException("EProviderType " + sProviderName + " specified is not valid. " + e.Message, e);
            }
        }

        /// <summary>
        /// The name of the provider type; an undefined value gives the name of NONE.
        /// </summary>
        public static String GetProviderTypeName(EProviderType oProviderType)
        {
            if (Enum.IsDefined(typeof(EProviderType), oProviderType))
            {
                return Enum.GetName(typeof(EProviderType), oProviderType);
            }
            return Enum.GetName(typeof(EProviderType), m_oDefaultProvider);
        }
    }

    /// <summary>
    /// Provider subtype (server release) names.
    /// </summary>
    public class EProviderSubTypeNames
    {
        static EProviderSubType m_oDefaultProviderSubType = EProviderSubType.MSSqlClient_2000;

        /// <summary>
        /// The name of the subtype; an undefined value gives the name of MSSqlClient_2000.
        /// </summary>
        public static String GetProviderSubTypeName(EProviderSubType oProviderSubType)
        {
            if (Enum.IsDefined(typeof(EProviderSubType), oProviderSubType))
            {
                return Enum.GetName(typeof(EProviderSubType), oProviderSubType);
            }
            return Enum.GetName(typeof(EProviderSubType), m_oDefaultProviderSubType);
        }
    }
}
