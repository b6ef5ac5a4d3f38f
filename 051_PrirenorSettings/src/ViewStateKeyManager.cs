/*
 * Writes the machineKey settings of a web configuration file, which set how view state is
 * validated and encrypted. A default setup applies fixed keys, and random hex keys can be
 * generated for custom setups.
 */
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Web.Configuration;

namespace Prirenor.Settings
{
    public class ViewStateKeyManager
    {
        private string targetfilename = "";

        public ViewStateKeyManager(string webConfigFileName)
        {
            targetfilename = webConfigFileName;
        }

        public void SetupMachineKey(MachineKeyValidation validation, string validationKey, string decryption, string decryptionKey, MachineKeyCompatibilityMode compatibilityMode)
        {
            var b = WebConfigurationManager.OpenWebConfiguration(this.targetfilename);

            MachineKeySection machineKeySection = (MachineKeySection)b.GetSection("system.web/machineKey");

            machineKeySection.Validation = validation;
            machineKeySection.ValidationKey = validationKey;
            machineKeySection.Decryption = decryption;
            machineKeySection.DecryptionKey = decryptionKey;
            machineKeySection.CompatibilityMode = compatibilityMode;

            // When the section is locked, nothing is saved and the new values are dropped.
            if (!machineKeySection.SectionInformation.IsLocked)
                b.Save();
        }

        public void SetupDefaultPrireNorMachineKey()
        {
            var validationKey = "VALIDATION_KEY_PLACEHOLDER";
            var decryptionKey = "DECRYPTION_KEY_PLACEHOLDER";


            // Uses SHA1 validation, AES decryption and the Framework20SP1 compatibility mode.
            SetupMachineKey(MachineKeyValidation.SHA1, validationKey, "AES", decryptionKey,
                MachineKeyCompatibilityMode.Framework20SP1);
        }

        public static string GenerateRandomKey(int keyLength)
        {
            var length = keyLength;
            // Each byte becomes two hex characters, so keyLength 64 gives 32 bytes and 64
            // characters; an odd keyLength 5 gives 2 bytes and 4 characters.
            var bytes = new byte[length / 2];
            var rng = new RNGCryptoServiceProvider();
            rng.GetBytes(bytes);

            StringBuilder sb = new StringBuilder(length);
            for (int i = 0; i < bytes.Length; i++)
            {
                sb.Append(string.Format("{0:X2}", bytes[i]));
            }
            return sb.ToString();
        }
    }
}
