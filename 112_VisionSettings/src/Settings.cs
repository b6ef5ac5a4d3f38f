using System.Web;
using System.Web.Configuration;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace Vision.Settings
{
    public enum ePrireNorApplication
    {
        /// <summary>
        /// PrireNor Process Web Application
        /// </summary>
        Web = 1,
        /// <summary>
        /// PrireNor Scheduler Application
        /// </summary>
        Scheduler = 2,
        /// <summary>
        /// PrireNor Studio Application
        /// </summary>
        Studio = 3,
        /// <summary>
        /// PrireNor Management Console Application
        /// </summary>
        ManagementConsole = 4,
        /// <summary>
        /// PrireNor Server Operations Service
        /// </summary>
        ServerOperationsService = 5,

        Unknown = 99
    }

    public enum EAppSettingsSource
    {
        AppConfigFile = 1,
        PreferencesFile = 2,
        Registry = 3,
        CommandLine = 4,
        HashTable = 5,
        None = 6
    }

    /// <summary>
    /// Writes the machineKey section of one web application's configuration file and makes hex keys
    /// for it.
    /// </summary>
    public class ViewStateKeyManager
    {
        public static string GenerateRandomKey(int keyLength)
        {
            // keylength would be a positive value equal to 16/24/32 or more to enabe AES encryption modes..
            int desiredKeyLength = keyLength;

            // Each random byte becomes two hex characters, so keyLength counts characters: 64
            // gives 32 bytes and a 64-character string. An odd length drops one character, e.g. 33
            // gives 16 bytes and 32 characters.
            byte[] data = new byte[desiredKeyLength / 2];//since we are converting bytes to hexstring, the required lenth will be half

            RNGCryptoServiceProvider crypto = new RNGCryptoServiceProvider();

            crypto.GetBytes(data);//populate the dadta array

            StringBuilder builder = new StringBuilder(desiredKeyLength);
            for (int i = 0; i < data.Length; i++)
            {
                // X2 pads to two uppercase digits, so a byte below 0x10 still takes two characters
                // and the length stays even.
                builder.Append($"{data[i]:X2}");
            }

            return builder.ToString();

        }


        private string targetfilename = "";

        public ViewStateKeyManager(string webConfigFileName)
        {
            targetfilename = webConfigFileName;
        }


        public void SetupMachineKey
        (
            MachineKeyValidation validation,
            string validationKey,
            string decryption,
            string decryptionKey,
            MachineKeyCompatibilityMode compatibilityMode)

        {
            // The path is handed to OpenWebConfiguration as the configuration path to open.
            Configuration wconfig = WebConfigurationManager.OpenWebConfiguration(targetfilename);

            MachineKeySection mSection = (MachineKeySection)wconfig.GetSection("system.web/machineKey");

            mSection.Validation = validation;
            mSection.ValidationKey = validationKey;

            mSection.Decryption = decryption;
            mSection.DecryptionKey = decryptionKey;

            mSection.CompatibilityMode = compatibilityMode;

            // A section locked by a parent configuration cannot be changed here, so the new values
            // are dropped unsaved and no error is raised.
            if (!mSection.SectionInformation.IsLocked)
            {
                wconfig.Save();
            }
        }

        public void SetupDefaultPrireNorMachineKey()
        {
            // in order to provide ability to ensure same key in different servers, we have to provide a fixed key
            // otherwise different server will generate different key per session, and cause individual session to break when load balanced to different servers
            string validationKey = "YOUR_VALIDATION_KEY";
            string decryptionKey = "YOUR_DECRYPTION_KEY";

            // Every server that runs this gets the same keys, so view state written on one server
            // validates and decrypts on another behind the load balancer.
            SetupMachineKey
               (
                   MachineKeyValidation.SHA1,
                   validationKey,
                   "AES",
                   decryptionKey,
                   MachineKeyCompatibilityMode.Framework20SP1
                );
        }
    }
}
