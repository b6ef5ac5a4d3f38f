/*
 * Static helpers for RPA code that choose the credential to act as, read a queue item id from step
 * code, decrypt a stored value and append messages to a daily RPA trace file. The methods share no
 * state and read settings, services or paths on every call.
 */
using PrireNor.Authentication;
using Prirenor.Core.Commons.Tracing._461;
using Prirenor.Settings;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Prirenor.Injection;
using Newtonsoft.Json;
using PrireNor.Authentication.Service;
using System.Security.AccessControl;
using System.Security.Principal;
using PrireNor.Configuration;
using PrireNor.Commons;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Interop.Rpa
{
    public static class RPAUtils
    {
        /// <summary>
        /// When REMOTE_USER is null or empty the admin credential is loaded. Otherwise the
        /// authentication service splits the setting into domain and user name and loads that
        /// credential. The as cast yields null if the loaded object is not a CCredential.
        /// </summary>
        public static CCredential GetSchedulerCredentials()
        {
            //Obtain Credentials
            string loggedUser = CSettingsFactory.Settings["REMOTE_USER"];

            IAuthenticationService authenticationService = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service;
            CCredential user;
            if (string.IsNullOrEmpty(loggedUser))
            {
                //Admon credential
                user = authenticationService.LoadAdmonCredential() as CCredential;
            }
            else
            {
                //Self authenticated user
                string domain = authenticationService.ExtractDomain(loggedUser);
                string loginUser = authenticationService.ExtractUsername(loggedUser);

                user = authenticationService.LoadCredential(domain, loginUser) as CCredential;
            }
            return user;
        }

        /// <summary>
        /// A value starting with "[" is parsed as a JSON string array and its first element is
        /// returned, so ["a","b"] gives "a" and an empty array throws. Any other value is returned
        /// unchanged, and a missing queueItemId key throws KeyNotFoundException.
        /// </summary>
        public static string GetQueueitemId(Dictionary<string,string> stepCode)
        {
            string queueItemId;

            if (stepCode["queueItemId"].ToString().StartsWith("["))
            {
                List<string> queueItemIdArray = JsonConvert.DeserializeObject<List<string>>(stepCode["queueItemId"]);
                queueItemId = queueItemIdArray[0];

            }
            else
            {
                queueItemId = stepCode["queueItemId"];
            }
            return queueItemId;
        }

        /// <summary>
        /// Null or empty input returns string.Empty without calling the decryption routine.
        /// </summary>
        public static string DencryptDataConnection(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return Encryption.DecryptString(value);
            }
            return string.Empty;
        }

        public static void WriteLogInFile(Tracer trace, string error ,TraceLevel traceLevel)
        {
            // Each call points the tracer at a file in the project trace folder named from the
            // local date as dd-MM-yyyy followed by _RPA.log, so one day's messages share a file.
            trace.UseFileLog(CPathManager.CombinePath(CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Trace), string.Format("{0}_RPA.log", DateTime.Now.ToString("dd-MM-yyyy"))));

            switch (traceLevel)
            {
                case TraceLevel.Warning:
                    trace.Warning(string.Format("[{0}] : {1}", DateTime.Now, error));
                    break;
                case TraceLevel.Info:
                    trace.Information(string.Format("[{0}] : {1}", DateTime.Now, error));
                    break;
                // Off and Verbose messages are dropped without being written, while any
                // value outside the enum is logged as information.
                case TraceLevel.Error:
                    trace.Error(string.Format("[{0}] : {1}", DateTime.Now, error));
                    break;
                case TraceLevel.Off:
                case TraceLevel.Verbose:
                    break;
                default:
                    trace.Information(string.Format("[{0}] : {1}", DateTime.Now, error));
                    break;
            }
          
        }
    }
}
