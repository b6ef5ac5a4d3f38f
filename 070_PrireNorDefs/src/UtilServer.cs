using Prirenor.Injection;
using PrireNor.Defs.OperationalCacheInformation;
using System;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Security.AntiXss;
using System.Xml;
using Prirenor.UtilCommon;
using Prirenor.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.Diagnostics.Collector;
using Prirenor.DA;

namespace PrireNor.Defs
{
    public static class UtilServer
    {
        #region Fields

        public const string ARGUMENT_MESSAGE = "Invalid request arguments.";
        static string _applicationName = null;
        static string _schedulerServiceName = null;

        #endregion

        #region String Utilities

        /// <summary>
        /// This method is called before encoding the strings into html
        /// </summary>
        /// <param name="sValue">The value to encode</param>
        /// <returns>The equivalent html encoded string</returns>
        public static string HtmlEncode(string sValue)
        {
            return (HttpUtility.HtmlEncode(sValue));
        }

        /// <summary>
        /// This method is called before putting strings on a JSON object
        /// </summary>
        /// <param name="sValue">The string to encode</param>
        public static string JSONEncode(string sValue)
        {
            return (System.Web.HttpUtility.JavaScriptStringEncode(sValue));
        }

        /// <summary>
        /// This method is called before decoding the strings from html
        /// </summary>
        /// <param name="sValue">The value to decode</param>
        /// <returns>The equivalent html decoded string</returns>
        public static string HtmlDecode(string sValue)
        {
            return (HttpUtility.HtmlDecode(sValue));
        }

        /// <summary>
        /// Verifies any field for XSS Characters
        /// </summary>
        /// <param name="field">Field to be analysed</param>
        /// <returns>True if there any XSS characters sequence</returns>
        public static bool ContainsXSSCharacters(string field)
        {
            return (!String.IsNullOrEmpty(field) && !field.Equals(AntiXssEncoder.HtmlEncode(field, false), StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Verifies any field for XSS Characters
        /// </summary>
        /// <param name="field">Field to be analysed</param>
        /// <param name="specificWords">Specific words that should be checked</param>
        /// <returns>True if there any XSS characters sequence</returns>
        public static bool ContainsXSSCharacters(string field, string[] specificWords = null)
        {
            bool returnValue = false;
            foreach (string word in specificWords ?? new string[0])
            {
                if (field.Contains(word))
                {
                    returnValue = true;
                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Replaces the < and > with unicode format
        /// </summary>
        /// <param name="message">Message to be analysed</param>
        /// <returns>The message containing < and > </returns>
        public static string ReplaceLessAndGreaterToUnicode(string message)
        {
            return message
                .Replace("<", "\\u003C")
                .Replace(">", "\\u003E");
        }
        #endregion

        #region Application Name

        public static Lazy<bool> UseEmptyAppName => new Lazy<bool>(() => CSettingsFactory.GetBoolean("UseEmptyAppName", false));

        /// <summary>
        /// This Method initializes the Application Name
        /// </summary>
        public static void InitializeApplicationName(string applicationName = null)
        {
            if (_applicationName == null)
            {
                if (!string.IsNullOrEmpty(applicationName))
                {
                    _applicationName = applicationName;
                    return;
                }

                if (UseEmptyAppName.Value)
                {
                    _applicationName = string.Empty;
                    return;
                }

                // Get Application Path to identify Application Name
                if (!string.IsNullOrEmpty(HttpRuntime.AppDomainAppVirtualPath))
                {
                    _applicationName = (HttpRuntime.AppDomainAppVirtualPath == "/" ? "/DefaultPrirenor" : HttpRuntime.AppDomainAppVirtualPath).Trim('/', '.').Replace("/", "_");
                }
                else
                {
                    throw new RuntimeException("Cannot initialize Application Name");
                }
            }
        }

        /// <summary>
        /// Gets the application name defined on config files (.config)
        /// </summary>
        /// <returns></returns>
        public static string GetApplicationName()
        {
            if (string.IsNullOrEmpty(_applicationName) && !UseEmptyAppName.Value)
                throw new NullReferenceException("Application Name was not initialized");

            return _applicationName;
        }

        /// <summary>
        /// Gets the Server Name defined on config files (.config) or the machine name used
        /// </summary>
        /// <returns></returns>
        public static string GetServerName()
        {
            /** try to get preferences from CSettings */
            string sServerName = CSettingsFactory.Settings["SERVER_NAME"];
            /** if not use the machine name */
            if (String.IsNullOrEmpty(sServerName))
            {
                try
                {
                    sServerName = Environment.MachineName;
                } 
                catch(Exception ex)
                {
                    Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog("Not able to get the server name, 'localhost' was used as default. Error: " + ex.Message);
                    sServerName = "localhost";
                }
            }
            return sServerName;
        }

        /// <summary>
        /// Gets the Application Name defined on config files (.config)
        /// </summary>
        /// <returns></returns>
        public static string GetAppName()
        {
            // Check the app_name config setting. Fall back to inferring from the app.config names

            string sAppName;

            if (UseEmptyAppName.Value)
            {
                sAppName = string.Empty;
            }
            else
            {
                sAppName = CSettingsFactory.Settings["APP_NAME"];
                if (string.IsNullOrEmpty(sAppName))
                {
                    try
                    {
                        sAppName = CSettingsFactory.Settings["Project"];
                    }
                    catch (Exception)
                    {
                        sAppName = CSettingsFactory.Settings["APP_NAME"];
                    }
                }
            }

            return sAppName;
        }

        /// <summary>
        /// Retrieves the Prirenor URL 
        /// </summary>
        /// <param name="secure">if true then uses https for the url else just http</param>
        /// <returns></returns>
        public static string GetPrirenorUrl(bool secure = false)
        {
            return $"{(secure ? "https" : "http")}://{GetServerName()}{"/"}{GetApplicationName()}";
        }

        /// <summary>
        /// This Method initializes the Scheduler Service Name
        /// </summary>
        public static void InitializeSchedulerName(string sSchedulerName)
        {
            if (_schedulerServiceName == null)
            {
                _schedulerServiceName = sSchedulerName;
            }
        }

        /// <summary>
        /// Gets the Scheduler Service Name defined in the PrireNorSchedulerServiceSettings.config
        /// </summary>
        /// <returns></returns>
        public static string GetSchedulerServiceName()
        {
            if (string.IsNullOrEmpty(_schedulerServiceName))
                throw new ArgumentException("Scheduler Name was not initialized");

            return _schedulerServiceName;
        }

        #endregion

        #region eMetadata

        /// <summary>
        /// Retrieves the eMetadataType value according to the sCase value
        /// </summary>
        /// <param name="sCase">AREA, ROLE, SKILL, LOCATION, ORGPOSITION</param>
        public static string GetEMetadataType(string sCase)
        {
            string sMetadataType = string.Empty;
            switch (sCase.ToUpper())
            {
                case ("AREA"):
                    sMetadataType = eMetadataType.AREA.ToString();
                    break;
                case ("ROLE"):
                    sMetadataType = eMetadataType.ROLE.ToString();
                    break;
                case ("SKILL"):
                    sMetadataType = eMetadataType.SKILL.ToString();
                    break;
                case ("LOCATION"):
                    sMetadataType = eMetadataType.LOCATION.ToString();
                    break;
                case ("ORGPOSITION"):
                    sMetadataType = eMetadataType.ORGPOSITION.ToString();
                    break;
            }

            return sMetadataType;
        }
        #endregion

        #region Get AppSettings

        /// <summary>
        /// Reads an appsettings key
        /// </summary>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string ReadAppSettings(string sKey)
        {
            string sValue = CSettingsFactory.Settings[sKey];
            if (sValue == null || sValue.Length == 0) sValue = string.Empty;
            return sValue;
        }
        #endregion

        #region Tracing

        /// <summary>
        /// Adds a text line into log file
        /// </summary>
        /// <param name="sText"></param>
        public static void TraceRule(string sText)
        {
            try
            {
                string sNameLog = "ruleTracing";
                using (FileStream fileStream = new FileStream(Path.GetTempPath() + sNameLog + ".txt", FileMode.Append, FileAccess.Write, FileShare.None))
                {
                    using (StreamWriter writer = new StreamWriter(fileStream))
                    {
                        writer.WriteLine(DateTime.Now + "," + System.Threading.Thread.CurrentThread.ManagedThreadId + "," + sText.ToString());
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// This method saves in a file the received information of an specific case
        /// </summary>
        /// <param name="idCase">Case identifier</param>
        /// <param name="source">Source of the information</param>
        /// <param name="sText">Data to be saved in the file</param>
        public static void TraceCaseInformation(int idCase, string source, string sText)
        {
            try
            {
                string sFileName = String.Format("Trace-{0}-{1}", source, idCase);
                using (FileStream fileStream = new FileStream(CPathManager.CombinePath(CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Trace), sFileName + ".log") , FileMode.Append, FileAccess.Write, FileShare.None))
                {
                    using (StreamWriter writer = new StreamWriter(fileStream))
                    {
                        writer.WriteLine("----" + DateTime.Now + "----");
                        writer.Write(sText);
                    }
                }
            }
            catch { }
        }
        #endregion

        #region EventLog

        /// <summary>
        /// This method is to record all prirenor.defs exceptions
        /// </summary>
        /// <param name="eventName">Event name</param>
        /// <param name="e">Exception to be recorded</param>
        public static void WriteExceptionInEventLog(string eventName, Exception e)
        {
            //Extracting information from the exception and formatting it
            string sInfo = ExtractException(e);
            Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(eventName, sInfo);
        }
        /// <summary>
        /// Gets all exception information from a give exception
        /// </summary>
        /// <param name="ex">Exception object</param>
        /// <returns>String with exception information</returns>
        public static string ExtractException(Exception ex)
        {
            string sFullMessage = "";
            Assembly asmx = Assembly.Load("PrireNor.PALII");
            Type oBAExceptionType = asmx.GetType("PrireNor.PAL.Util.BAException");
            Type oPrireNorRuntimeExceptionType = asmx.GetType("PrireNor.Util.PrireNorRuntimeException");

            // Check for inner exceptions (for java and .net)
            while (ex != null)
            {
                sFullMessage += "\r\nDate Time:\r\n" + "" + DateTime.Now + "\r\nSource:\r\n" + "" + ex.Source + "\r\nMessage:\r\n" + "" + getMessage(ex) + "\r\nStack Trace:\r\n" + "" + ex.StackTrace + "\r\n-------------------------------------------------------";

                // First check for .net exceptions
                if (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                else if (ex.GetType() == oBAExceptionType || ex.GetType().IsSubclassOf(oBAExceptionType))
                {
                    ex = (System.Exception)oBAExceptionType.GetMethod("getCause").Invoke(ex, new object[] { }); ;
                }
                else if (ex.GetType() == oPrireNorRuntimeExceptionType || ex.GetType().IsSubclassOf(oPrireNorRuntimeExceptionType))
                {
                    ex = (System.Exception)oPrireNorRuntimeExceptionType.GetMethod("getCause").Invoke(ex, new object[] { });
                }
                else
                {
                    break;
                }
            }

            // Adding the operational cache info to the expection message
            try
            {
                sFullMessage += Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IOperationalCacheInformation>.Service.GetAditionalInformation();
            }
            catch {
                // Don't raise any exception while getting current operational cache
            }

            return sFullMessage;

        }

        private static string getMessage(Exception ex)
        {
            string message;

            if (ex is HttpRequestValidationException)
            {
                message = System.Web.HttpUtility.HtmlEncode(ex.Message);
            }
            else
            {
                message = ex.Message;
            }

            return message;
        }

        /// <summary>
        /// This method is to create the xml which has the error message and error code.
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static XmlDocument BuildErrorXml(Exception ex)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.CreateXmlDeclaration("1.0", "utf-8", "");

                // Root node
                XmlNode rootNode = doc.CreateNode(XmlNodeType.Element, "PrireNorWSError", "http://www.w3.org/2001/XMLSchema-instance");
                doc.AppendChild(rootNode);

                // Error code node
                XmlNode codeNode = doc.CreateNode(XmlNodeType.Element, "ErrorCode", null);
                XmlNode codeTextNode = doc.CreateNode(XmlNodeType.Text, null, null);
                codeTextNode.Value = ex is BaseApplicationException ? ((BaseApplicationException)ex).codError.ToString() : "1";
                codeNode.AppendChild(codeTextNode);
                rootNode.AppendChild(codeNode);

                // Error message node
                XmlNode messageNode = doc.CreateNode(XmlNodeType.Element, "ErrorMessage", null);
                XmlNode messageTextNode = doc.CreateNode(XmlNodeType.Text, null, null);
                messageTextNode.Value = ex.Message + (ex.InnerException == null ? string.Empty : " - " + ex.InnerException.Message); ;
                messageNode.AppendChild(messageTextNode);
                rootNode.AppendChild(messageNode);

                return doc;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                PrirenorDiagnostics.ReportException(ex);
            }
        }

        /// <summary>
        /// Method to convert JScript Values to dotnet Excpeption
        /// </summary>
        /// <param name="ex">JScript Exception to be converted</param>
        /// <returns>Dotnet Exception</returns>
        public static Exception ConvertJScriptException(Exception ex)
        {
            Type t = ex.GetType();
            FieldInfo fi = t.GetField("value", BindingFlags.NonPublic | BindingFlags.Instance);
            if (fi != null)
            {
                if (fi.GetValue(ex) is Exception)
                {
                    return (Exception)fi.GetValue(ex);
                }
            }
            fi = t.GetField("context", BindingFlags.NonPublic | BindingFlags.Instance);
            if (fi != null)
            {
                return new Exception(ex.Message);
            }
            return ex;
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Determines whether the object is considered empty for the database
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static bool IsEmptyDB(object o)
        {
            return CDAUtil.IsEmptyDB(o);
        }

        #endregion

        #region Database

        /// <summary>
        /// Creates the data provider based on the data provider configuration passed
        /// </summary>
        /// <returns>An instance of implementation of the interface IDataProvider</returns>
        public static IDataProvider CreateDataProvider()
        {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
        }

        public static IDataProvider CreateDataProvider(CConfiguration databaseConfiguration)
        {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(databaseConfiguration);
        }

        #endregion
    }
}
