/*
 * Holds connection settings, with the password kept encrypted both in memory and in its JSON form.
 * The values live in one private struct that Newtonsoft serializes field by field. Setting the
 * user name, password or domain marks authentication as configured, while setting the URL file
 * name does not.
 */
using Newtonsoft.Json;

namespace PrireNor.Commons.CryptographyServices
{
    public class AuthenticationConfiguration
    {
        private struct AuthConfigurationInfo
        {
            public string UrlFileName;
            public bool ConfigureAuthentication;
            public string UserName;
            public string Password;
            public string Domain;
        }
        
        private AuthConfigurationInfo _authConfiguration;

        public string UrlFileName
        {
            get => _authConfiguration.UrlFileName;
            set => _authConfiguration.UrlFileName = value;
        }

        public bool ConfigureAuthentication => _authConfiguration.ConfigureAuthentication;

        public string UserName
        {
            get => _authConfiguration.UserName;
            set
            {
                _authConfiguration.UserName = value;
                _authConfiguration.ConfigureAuthentication = true;
            }
        }

        public string Password
        {
            // Every read decrypts again through Encryption; the struct only ever holds the
            // encrypted text.
            get => Encryption.DecryptString(_authConfiguration.Password);
            set
            {
                _authConfiguration.Password = Encryption.EncryptString(value);
                _authConfiguration.ConfigureAuthentication = true;
            }
        }

        public string Domain
        {
            get => _authConfiguration.Domain;
            set
            {
                _authConfiguration.Domain = value;
                _authConfiguration.ConfigureAuthentication = true;
            }
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(_authConfiguration);
        }

        public void Deserialize(string data)
        {
            _authConfiguration = JsonConvert.DeserializeObject<AuthConfigurationInfo>(data.Replace("\\", "\\\\"));
        }
    }
}
