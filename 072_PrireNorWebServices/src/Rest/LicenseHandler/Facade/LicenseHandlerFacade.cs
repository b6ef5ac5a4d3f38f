/*
 * Reports license status by reading the runtime license and turning it into name/value
 * dictionaries, and can export selected fields as a PGP-encrypted file. GetLicense and
 * DownloadLicenseStatus both go through GetLicenseData, while CanAddNewUser builds its own user
 * counts and skips the runtime entirely in debug configuration. Any error the runtime reports is
 * turned into a CLicenseException by CLicenseExc, which always throws, so callers get either data
 * or an exception. The export path runs GetLicenseData, LicenseInformationForFile, GetBytes, the
 * PGP encryptor and ReadFully in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Licensing;
using Prirenor.Interfaces.Licensing.Model;
using Prirenor.UtilCommon.JSON;
using PrireNor.Commons;
using PrireNor.Defs;
using PrireNor.Defs.Licensing.ExceptionManagement;
using PrireNor.UI.WFBase;
using PrireNor.Web.Interfaces.Rest.Licenses;
using PrireNor.Web.Services.Rest.LicenseHandler.Util;
using PrireNor.UI;

namespace PrireNor.Web.Services.Rest.LicenseHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class LicenseHandlerFacade : ILicenseHandlerFacade
    {
        private readonly ILicensingRuntime _licensingRuntime;
        private readonly IPgpEncryptDecrypt _pgpEncrypt;
        private readonly ICommonUtilities _commonUtilities;
        private readonly IUserLicensingHelper _userLicensingHelper;
        public ICredential Credential { get; set; }

        public LicenseHandlerFacade(
            ILicensingRuntime licensing,
            IPgpEncryptDecrypt pgpEncrypt,
            ICommonUtilities commonUtilities,
            IUserLicensingHelper userLicensingHelper
        )
        {
            _licensingRuntime = licensing;
            _pgpEncrypt = pgpEncrypt;
            _commonUtilities = commonUtilities;
            _userLicensingHelper = userLicensingHelper;
        }

        public Dictionary<string, object> GetLicense()
        {
            return GetLicenseData();
        }

        public Dictionary<string, object> CanAddNewUser()
        {
            // In debug configuration no license is read; fixed values allow adding users and
            // report -1 for both user counts.
            if (_commonUtilities.IsDebugConfiguration())
            {
                return GetLicenseDataDebugConfiguration();
            }

            LicenseError? error;
            RuntimeLicense license = _licensingRuntime.GetLicense(out error);
            var activeUsers = 0;
            var licensedUserAccount = 0;

            // CLicenseExc throws on every path, so any reported error ends the call here.
            if (error.HasValue)
            {
                CLicenseExc(error);
            }

            if (!error.HasValue && license != null)
            {
                activeUsers = license.ActiveUsers;
                licensedUserAccount = license.LicenseInformation.LicensedUsers;
            }
            else
            {
                activeUsers = _userLicensingHelper.GetActiveUsers();
                licensedUserAccount = _licensingRuntime.GetTrialUsers();
            }

            // The two flags are always asked of the runtime, on both the license path and the
            // fallback path.
            return new Dictionary<string, object>
            {
                {"canAddNewUser", _licensingRuntime.CanAddNewUser()},
                {"areLicensedUsersLimitNear", _licensingRuntime.AreLicensedUsersLimitNear()},
                {"activeUsers", activeUsers },
                {"licensedUsersAccount", licensedUserAccount}
            };
        }

        public TxtStream DownloadLicenseStatus()
        {
            // Errors throw inside GetLicenseData, so only successful or no-license data reaches
            // the export.
            Dictionary<string, object> licenseData = GetLicenseData();
            byte[] inputData = GetBytes(LicenseInformationForFile(licenseData));
            // Encrypts with the public key held in the resource file, ASCII-armored and with an
            // integrity check.
            var file = _pgpEncrypt.EncryptFile(inputData, licenseResource.publicKey, true, true);
            // The returned stream sits after the written data; without rewinding, ReadFully would
            // read nothing and the download would be empty.
            file.Position = 0;
            return new TxtStream { Content = ReadFully(file) };
        }

        private Dictionary<string, object> GetLicenseDataDebugConfiguration()
        {
            return new Dictionary<string, object>
            {
                {"canAddNewUser", true},
                {"areLicensedUsersLimitNear", false},
                {"activeUsers", (-1)},
                {"licensedUsersAccount", (-1)}
            };
        }

        private Dictionary<string, object> GetLicenseData()
        {
            LicenseError? error;
            RuntimeLicense license = _licensingRuntime.GetLicense(out error);

            // Full data is returned only when no error was reported and a license exists; the
            // expiration date uses the current culture's short date format.
            if (!error.HasValue && license != null)
            {
                return new Dictionary<string, object>
                {
                    {"activeUsers", license.ActiveUsers},
                    {"expirationDate", license.LicenseInformation.ExpirationDate.ToShortDateString()},
                    {"licenseType", license.LicenseInformation.LicenseType.ToString()},
                    {"clustered", license.LicenseInformation.IsCluster},
                    {"licensedUsersAccount", license.LicenseInformation.LicensedUsers},
                    {"licensedProcess", license.LicenseInformation.LicensedProcesses},
                    {"activeProcess", license.ActiveProcessses},
                    {"customerName", license.LicenseInformation.CustomerName}
                };
            }
            // Errors throw here, so only a null license with no error reaches the fallback
            // dictionary below, which holds just licenseType set to none.
            if (error.HasValue)
            {
                CLicenseExc(error);
            }
            return new Dictionary<string, object>
            {
                {"licenseType", "none"},
            };
        }

        private static byte[] ReadFully(Stream input)
        {
            // Copies in 16 KB chunks until Read returns 0, then disposes the input, so the caller
            // must not use that stream afterwards.
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                input.Dispose();
                return ms.ToArray();
            }
        }

        private static byte[] GetBytes(string str)
        {
            // Copies the string's UTF-16 code units as raw bytes, two per char with no byte order
            // mark; for example "ab" becomes 4 bytes, 61 00 62 00 on a little-endian machine.
            byte[] bytes = new byte[str.Length * sizeof(char)];
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        private string LicenseInformationForFile(Dictionary<string, object> elements)
        {
            var jsonObject = new JSONObject();

            // Only listed keys present in the dictionary are written, so licenseType and clustered
            // are never exported and the none-license case yields an object holding only localIp.
            foreach (var attibute in FileAttibutes())
            {
                if (elements.ContainsKey(attibute))
                {
                    jsonObject.put(attibute, elements[attibute]);
                }
            }
            // The local IP address is added to every export regardless of license state.
            jsonObject.put("localIp", _commonUtilities.GetLocalIPAddress());
            return jsonObject.ToString();
        }

        private IEnumerable<string> FileAttibutes()
        {
            return new List<string> { "activeUsers", "licensedUsersAccount", "activeProcess", "licensedProcess", "customerName", "expirationDate" };
        }

        private void CLicenseExc(LicenseError? licensingError)
        {
            if (licensingError.HasValue)
            {
                // Each known error maps to its own numeric error code and localized resource
                // message; formatting with an empty argument fills a {0} placeholder if the text
                // has one.
                switch (licensingError.Value)
                {
                    case LicenseError.Expired:
                        throw new CLicenseException((BaseApplicationException.ENumberError)909, String.Format(CResourceManager.RM.GetString("CUserManager_LicenseExpired"), ""));
                    case LicenseError.UserLimitExcedeed:
                        throw new CLicenseException((BaseApplicationException.ENumberError)910, String.Format(CResourceManager.RM.GetString("CUserManager_LicenseUserLimit"), ""));
                    case LicenseError.ProcessLimitExcedeed:
                        throw new CLicenseException((BaseApplicationException.ENumberError)1119, String.Format(CResourceManager.RM.GetString("CUserManager_LicenseProcessLimit"), ""));
                    case LicenseError.NodeInFarmNodeNotRegistrated:
                        throw new CLicenseException((BaseApplicationException.ENumberError)1125, String.Format(CResourceManager.RM.GetString("CUserManager_NodeInFarmNodeNotRegistrated"), ""));
                }
            }
            // Null and any unlisted error value fall through to this generic exception, so the
            // method never returns normally.
            throw new CLicenseException((BaseApplicationException.ENumberError)908, "Generic Error License");
        }
    }
}
