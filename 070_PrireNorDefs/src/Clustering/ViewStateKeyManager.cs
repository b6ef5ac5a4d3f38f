/*
 * Writes machineKey settings into a chosen web configuration file: the validation and decryption
 * algorithms, their keys and the compatibility mode. It can also generate random hexadecimal keys
 * for those settings. The constructor stores the file path. SetupMachineKey opens that
 * configuration, overwrites the section's values and saves them only when the section is not
 * locked.
 */
using System;
using System.Web.Configuration;
using System.Security.Cryptography;

using System.Text;

namespace PrireNor.Defs.Clustering
{
	public class ViewStateKeyManager
	{
		private string targetfilename = "";

		public ViewStateKeyManager(string webConfigFileName)
		{
			targetfilename = webConfigFileName;
		}

		/// <summary>
		/// keyLength counts hex characters, and each random byte yields two of them. For example,
		/// 64 gives 32 bytes and a 64-character string. An odd length loses one character: 65 also
		/// gives 32 bytes and 64 characters.
		/// </summary>
		public static string GenerateRandomKey(int keyLength)
		{
			int keyByteLength = keyLength;
			byte[] buffer = new byte[keyByteLength/2];
			RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
			rng.GetBytes(buffer);
			StringBuilder sb = new StringBuilder(keyByteLength);
			for(int i=0; i<buffer.Length; i++)
				sb.Append( String.Format("{0:X2}", buffer[i]));

			return sb.ToString();
		}

        public void SetupMachineKey(MachineKeyValidation validation, string validationKey, string decryption, string decryptionKey, MachineKeyCompatibilityMode compatibilityMode)
		{
			System.Configuration.Configuration config = WebConfigurationManager.OpenWebConfiguration(this.targetfilename);
			MachineKeySection section = (MachineKeySection)config.GetSection("system.web/machineKey");
			section.Validation = validation;
			section.ValidationKey = validationKey;
			section.Decryption = decryption;
			section.DecryptionKey = decryptionKey;
            section.CompatibilityMode = compatibilityMode;
            // A locked section is left unsaved, and no error is raised here.
            if(!section.SectionInformation.IsLocked)
				config.Save();
		}

		/// <summary>
		/// Applies SHA1 validation, AES decryption and Framework20SP1 compatibility, with the fixed
		/// keys below, to the stored file.
		/// </summary>
		public void SetupDefaultPrireNorMachineKey()
		{
            string validationKey = "YOUR_VALIDATION_KEY";
			string decryptionKey = "YOUR_DECRYPTION_KEY";
            SetupMachineKey(MachineKeyValidation.SHA1, validationKey, "AES", decryptionKey, MachineKeyCompatibilityMode.Framework20SP1);
		}
	}
}
