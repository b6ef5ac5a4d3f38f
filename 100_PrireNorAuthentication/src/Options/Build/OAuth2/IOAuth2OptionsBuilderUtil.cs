/*
 * Declares typed value lookups from OAuth2 metadata property lists, with or without a default. It
 * also covers reading the client id and secret and decrypting a value.
 */
using Prirenor.Metadata.Authentication.OAuth2;
using System.Collections.Generic;

namespace PrireNor.Authentication.Options.Build.OAuth2
{
    public interface IOAuth2OptionsBuilderUtil
    {
        T GetPropertyValue<T>(List<Property> properties, string name);

        T GetPropertyValue<T>(List<Property> properties, string name, T defaultValue);

        string GetClientIdValue(List<Property> properties, string clientIdKey);

        string GetClientSecretValue(List<Property> properties, string clientSecretKey);

        string DecryptValue(string encryptValue);

    }
}
