/*
 * Syncs the web.config upload limits with the UploadMaxFileSize setting, which is given in bytes.
 * The setting is converted to a KB value for httpRuntime maxRequestLength and clamped to a range.
 * Only when that value changes is the requestLimits maxAllowedContentLength in the
 * system.webServer raw XML rewritten and the file saved. Any exception along the way is written to
 * the event log instead of propagating.
 */
using System;

using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Logger.EventLogCore;

using System.Configuration;
using System.IO;
using System.Web.Configuration;
using System.Xml;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;

namespace Prirenor.WarmUp.Loaders.Configuration
{
    [DefaultLifetimeScope(LifetimeScopeType.InstancePerDependency)]
    internal class UploadMaxFileSettingLoader : AbstractLoader, ILoader
    {
        /// <summary>
        /// Upper bound, in KB, for maxRequestLength; larger computed values are cut down to it.
        /// </summary>
        private const int maxRequestLengthAllowed = 2000000;

        /// <summary>
        /// Lower bound, in KB, for maxRequestLength; smaller computed values are raised to it.
        /// </summary>
        private const int defaultRequestLength = 50000;

        /// <summary>
        /// Floor, in bytes, for maxAllowedContentLength before the margin is added.
        /// </summary>
        private const int defaultMaxAllowedContentLenght = 30000000;

        /// <summary>
        /// A setting equal to this value, like an absent or zero one, leaves web.config untouched.
        /// </summary>
        private const int defaultUploadFileSizeInPrirenor = 1048576;

        //some files can differ a little of defaultMaxAllowedContentLenght, so we need to avoid block this files
        private const int ONE_KILOBYTE = 1000;

        public override ELoadingType LoadingType => ELoadingType.Syncronous;

        protected override void DoLoad(string machineName)
        {
            SetFileUploadLimitsOnWebConfig();
        }

        private static void SetFileUploadLimitsOnWebConfig()
        {
            try
            {
                // A missing setting keeps size 0; a non-numeric one makes Convert.ToInt32 throw,
                // which lands in the catch and is logged.
                string uploadMaxFileSetting = CSettingsFactory.Settings["UploadMaxFileSize"];

                int uploadMaxFileSize = 0;

                if (uploadMaxFileSetting != null)
                {
                    uploadMaxFileSize = Convert.ToInt32(uploadMaxFileSetting);
                }

                switch (uploadMaxFileSize)
                {
                    case 0:
                    case defaultUploadFileSizeInPrirenor:
                        //Do nothing, we don't need to modify the config file.
                        break;
                    default:
                        //Create/modify Config file with new setting.
                        System.Configuration.Configuration configuration = WebConfigurationManager.OpenWebConfiguration("~");

                        // maxAllowedContentLength is checked and the file saved only when
                        // maxRequestLength changed; if it already matches, the webServer section
                        // is left as is and nothing is written.
                        if (SetMaxRequestLength(configuration, uploadMaxFileSize))
                        {
                            SetMaxAllowedContentLength(configuration, uploadMaxFileSize);
                            configuration.Save();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog("Unable to set max file upload settings in web.config: " + e.Message + ".");
            }
        }

        /// <summary>
        /// Set MaxRequestLength setting in the web.config.
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="uploadMaxFileSize">in bytes</param>
        /// <returns>True if there is something to save avobe in the config file, false contrary case</returns>
        private static bool SetMaxRequestLength(System.Configuration.Configuration configuration, int uploadMaxFileSize)
        {
            bool needsSave = false;

            var section = configuration.GetSection("system.web/httpRuntime") as HttpRuntimeSection;

            // Example: 75,000,000 bytes gives 75000 KB, which is kept; 10,000,500 bytes gives
            // 10001 KB, which is raised to 50000.
            int maxRequestLength = CalculateUploadMaxFileSizeInKB(uploadMaxFileSize);

            if (maxRequestLength > maxRequestLengthAllowed)
            {
                maxRequestLength = maxRequestLengthAllowed;
            }
            else if (maxRequestLength < defaultRequestLength)
            {
                maxRequestLength = defaultRequestLength;
            }

            if (section.MaxRequestLength != maxRequestLength)
            {
                section.MaxRequestLength = maxRequestLength;
                needsSave = true;
            }

            return needsSave;
        }

        /// <summary>
        /// Ceiling division by 1000 through a double: 1500 gives 1.5, which is not whole, so it
        /// becomes 2; 2000 gives exactly 2.
        /// </summary>
        private static int CalculateUploadMaxFileSizeInKB(int uploadMaxFileSize)
        {
            var result = uploadMaxFileSize / 1000d;

            if (!IsInteger(result))
            {
                result = Math.Truncate(result) + 1;
            }

            return (int)result;
        }

        private static bool IsInteger(Double value)
        {
            return value % 1 == 0;
        }

        /// <summary>
        /// Set the MaxAllowedContentLength setting in the web.config.
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="uploadMaxFileSize">in bytes</param>
        /// <returns>True if there is something to save avobe in the config file, false contrary case</returns>
        private static bool SetMaxAllowedContentLength(System.Configuration.Configuration configuration, int uploadMaxFileSize)
        {
            bool needsSave = false;

            // system.webServer is not parsed into typed properties here, so its raw XML is loaded
            // into an XmlDocument and edited directly.
            var section = configuration.GetSection("system.webServer") as IgnoreSection;

            string xml = section.SectionInformation.GetRawXml();

            XmlDocument doc = new XmlDocument();

            doc.LoadXml(xml);

            XmlNode node = doc.SelectSingleNode("//security/requestFiltering/requestLimits");

            XmlAttribute attr = node.Attributes["maxAllowedContentLength"];

            // Example: 10,000,000 bytes is raised to 30,000,000 and then gets the margin, ending
            // at 30,001,000; 50,000,000 ends at 50,001,000.
            if (uploadMaxFileSize < defaultMaxAllowedContentLenght)
            {
                uploadMaxFileSize = defaultMaxAllowedContentLenght;
            }

            uploadMaxFileSize += ONE_KILOBYTE;

            // A missing attribute is created. An existing one is rewritten only when its parsed
            // value differs from the new value. A non-numeric stored value throws in
            // Convert.ToInt32 and ends in the caller's catch.
            if (attr == null && uploadMaxFileSize > defaultMaxAllowedContentLenght)
            {
                // Attribute doesn't exist, create it it with the uploadMaxFileSize.
                XmlAttribute a = doc.CreateAttribute("maxAllowedContentLength");

                a.Value = uploadMaxFileSize.ToString();

                node.Attributes.SetNamedItem(a);

                needsSave = true;
            }
            else if (attr != null && uploadMaxFileSize != Convert.ToInt32(attr.Value))
            {
                // Attribute exists but has to be modified.
                node.Attributes[ "maxAllowedContentLength" ].Value = uploadMaxFileSize.ToString();

                needsSave = true;
            }

            if (needsSave)
            {
                var setting = new XmlWriterSettings();

                // Indicate that the XML declaration should be omitted when the new XML document is saved.
                setting.OmitXmlDeclaration = true;

                using (StringWriter writer = new StringWriter())
                {
                    using (XmlWriter xmlWriter = XmlWriter.Create(writer, setting))
                    {
                        doc.WriteTo(xmlWriter);

                        // Flushing pushes buffered output into the StringWriter before its text is
                        // read and stored back as the section's raw XML, which the caller's
                        // configuration.Save then persists.
                        xmlWriter.Flush();

                        string xmlString = writer.GetStringBuilder().ToString();

                        section.SectionInformation.SetRawXml(xmlString);
                    }
                }
            }
            // The caller ignores this result and saves whenever maxRequestLength changed.
            return needsSave;
        }
    }
}
