/*
 * Reads typed values from an OAuth2 property list and decrypts client id and secret values.
 * GetClientIdValue and GetClientSecretValue both look the value up as a string and pass it through
 * DecryptValue, which decrypts only values carrying one of three recognized encryption prefixes.
 */
using System.Collections.Generic;
using System;
using Prirenor.Metadata.Authentication.OAuth2;
using Prirenor.Injection.Attributes;
using PrireNor.Commons;

namespace PrireNor.Authentication.Options.Build.OAuth2
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
	public class OAuth2OptionsBuilderUtil : IOAuth2OptionsBuilderUtil
	{
		/// <summary>
		/// Takes the first property whose name equals the key exactly (case-sensitive) and converts
		/// its string value with Convert.ChangeType. A missing key gives default(T), and a value
		/// that cannot convert, such as "abc" for int, throws.
		/// </summary>
		public T GetPropertyValue<T>(List<Property> properties, string name)
		{
			var rtn = string.Empty;
			var wasFound = false;

			foreach (var prop in properties)
			{
				if (name.Equals(prop.Name))
				{
					rtn = prop.Value;
					wasFound = true;
					break;
				}
			}

			if (wasFound)
			{
				return (T)Convert.ChangeType(rtn, typeof(T));
			}

			return default(T);
		}

		/// <summary>
		/// Tries to get a specific property from a list of properties; if it is missing or holds the default value of T, returns the given default value (third argument).
		/// </summary>
		public T GetPropertyValue<T>(List<Property> properties,string name, T defaultValue)
		{
			var result = this.GetPropertyValue<T>(properties, name);
			
			// A stored value equal to default(T) cannot be told apart from a missing one: with
			// defaultValue true, a stored "false" still returns true.
			if (EqualityComparer<T>.Default.Equals(result, default(T)))
			{
				return defaultValue;
			}

			return result;
		}

		public string GetClientIdValue(List<Property> properties, string clientIdKey)
		{
			string clientId = this.GetPropertyValue<string>(properties, clientIdKey);
			clientId = DecryptValue(clientId);
			return clientId;
		}

		public string DecryptValue(string encryptValue)
		{			
			var encryptionType = Encryption.GetEncryptionPrefix(encryptValue);

			// Any other prefix leaves the value unchanged, so plain-text values pass through.
			if (encryptionType == ECryptType.CRYPT_1_PRIRENOR || encryptionType == ECryptType.CRYPT_4_PRIRENOR || encryptionType == ECryptType.CRYPT_3_PRIRENOR)
			{
				encryptValue = Encryption.DecryptString(encryptValue);
			}			

			return encryptValue;
		}

		public string GetClientSecretValue(List<Property> properties, string clientSecretKey)
		{							
			var clientSecret = this.GetPropertyValue<string>(properties, clientSecretKey);

			clientSecret = DecryptValue(clientSecret);

			return clientSecret;
		}
	}
}
