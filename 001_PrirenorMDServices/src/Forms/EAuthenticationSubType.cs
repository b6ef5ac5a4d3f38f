using System;

namespace Prirenor.MD.Services.Forms
{
    /// <summary>
    /// Variant of an authentication type (which OAuth2 provider, for instance). Unknown when none is set.
    /// </summary>
    public enum EAuthenticationSubType
    {
        Unknown = 0,
        ADFS4,
        PrirenorOAuth2,
        ADAzureOAuth2,
        // Authentication part (100) names.
        WSFederation,
        Saml2
    }

    /// <summary>
    /// Converts authentication types to and from the names written in JSON and the catalog.
    /// </summary>
    public static class EAuthenticationTypeParser
    {
        public static string ToName(EAuthenticationType type)
        {
            return type.ToString();
        }

        public static EAuthenticationType ToType(string name)
        {
            EAuthenticationType type;
            return Enum.TryParse(name, true, out type) ? type : EAuthenticationType.None;
        }
    }

    /// <summary>
    /// Converts authentication subtypes to and from the names written in JSON and the catalog.
    /// </summary>
    public static class EAuthenticationSubTypeParser
    {
        public static string ToName(EAuthenticationSubType subType)
        {
            return subType.ToString();
        }

        public static EAuthenticationSubType ToSubType(string name)
        {
            EAuthenticationSubType subType;
            return Enum.TryParse(name, true, out subType) ? subType : EAuthenticationSubType.Unknown;
        }
    }
}
