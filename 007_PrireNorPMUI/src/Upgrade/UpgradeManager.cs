/*
 * Checks a web service for a newer release of the application, records the outcome in preferences,
 * and prepares the per-language satellite resource folders in the startup directory. Both
 * update-check paths (the background thread started by LaunchCheckForUpdates and the interactive
 * CheckForUpdates) share one named mutex held in a static field. Each path goes CreateMutex, a
 * zero-timeout WaitOne, then IsNewVersionAvailable, then release, close and clear the field so the
 * next check opens it again. IsNewVersionAvailable builds a query URL from stored preferences and
 * reads an XML reply into an UpgradeModelerInfo. CheckForUpdates shows the ask-to-upgrade dialog,
 * and DownloadInstaller hands on the chosen download page.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using PrireNor.PM.BusinessLogic.Preferences;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Upgrade;
using PrireNor.PM.UI.VistaSecurity.Permission;

using DD = DDay.Update;

namespace PrireNor.PM.UI.Upgrade
{
    public class UpgradeManager
    {
        #region Properties

        /// <summary>
        /// Version this build reports about itself: it is sent as the version parameter of the
        /// update query and shown as the current version in the upgrade dialog.
        /// </summary>
        private const string CurrentVersion = "2.5.1.1";

        /// <summary>
        /// Shared by CheckForUpdates and CheckVersionUpdate. Null means no instance is open;
        /// CreateMutex fills it, and each check that acquires it closes it and sets it back to
        /// null.
        /// </summary>
        private static Mutex applicationMutex = null;

        #endregion

        #region Public Methods

        /// <summary>
        /// Check for updates at the end of the initialization process
        /// </summary>
        public static void LaunchCheckForUpdates()
        {
            // Any failure to create or start the thread is swallowed, so startup goes on without
            // an update check. The thread is not marked as background, so it can keep the process
            // alive until the request completes.
            try
            {
                // The thread runs CheckVersionUpdate, which only records the result in preferences
                // and never shows UI.
                Thread checkForUpdatesThread = new Thread(CheckVersionUpdate);
                checkForUpdatesThread.Start();
            }
            catch { }
        }
            
        /// <summary>
        /// Check for new versions available and enable the update capability
        /// </summary>
        ///
        /// <returns>if no new version available False, else in going to update for new version True</returns>
        public static bool CheckForUpdates()
        {
            // Stays true when there is no new version, when the user dismisses the dialog, or when
            // an unexpected exception is swallowed below; only the download path, a busy mutex and
            // an abandoned mutex turn it false.
            bool result = true;
            try
            {
                //Check for application mutex
                CreateMutex();

                // A zero timeout makes this a non-blocking try. When another process or thread
                // holds the mutex, the check is skipped instead of waited for. The mutex is
                // created without initial ownership, so this call is what takes it.
                if (applicationMutex.WaitOne(0, false))
                {
                    // If the request or XML parsing fails, this still returns an
                    // UpgradeModelerInfo, holding whatever fields were set before the failure.
                    UpgradeModelerInfo upgradeInfo = IsNewVersionAvailable(UpgradeManager.CurrentVersion);
                    if (upgradeInfo.IsNewVersionAvailable)
                    {
                        //Ask to user to upgrade to new version
                        using (FrmAskUpgrade tFrmAsk = new FrmAskUpgrade())
                        {
                            // The dialog gets both version strings plus the two capability flags
                            // from the server reply, which decide what the user is offered.
                            tFrmAsk.CurrentVersion = UpgradeManager.CurrentVersion;
                            tFrmAsk.NewVersion = upgradeInfo.NewVersionString;
                            tFrmAsk.EnableAutoUpgrade = upgradeInfo.EnableAutoUpgrade;
                            tFrmAsk.EnableDownload = upgradeInfo.EnableDownload;
                            // Shown in the taskbar because this dialog can appear before any main
                            // window exists.
                            tFrmAsk.ShowInTaskbar = true;

                            //Show Dialog
                            if (tFrmAsk.ShowDialog() == DialogResult.OK)
                            {
                                // Only the Download choice is acted on here; any other Result with
                                // OK leaves result true.
                                if (tFrmAsk.Result == UpgradeResult.Download)
                                {
                                    try
                                    {
                                        //Open download page
                                        UpgradeManager.DownloadInstaller(upgradeInfo.EffectiveDownloadPage);

                                        // False tells the caller that the user has gone off to
                                        // download the installer.
                                        result = false;
                                    }
                                    catch (Exception ex)
                                    {
                                        // On failure the user is warned and the whole check is
                                        // repeated, which shows the dialog again. The field still
                                        // holds the same mutex, and a thread that already owns a
                                        // Mutex can acquire it again, so the nested WaitOne(0)
                                        // succeeds.
                                        MessageBoxPrireNor.Show(PrireNor.PM.Resources.UI.Messages.DownloadUpgradeExceptionMessage, PrireNor.PM.Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        return UpgradeManager.CheckForUpdates();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // No new version: the false flag is stored so the preference reflects the
                        // latest check.
                        PreferencesManager pManager = new PreferencesManager();
                        pManager.AppPrefs.NewVersionFound = upgradeInfo.IsNewVersionAvailable;
                    }

                    // We need to release the mutex so that others can take it
                    applicationMutex.ReleaseMutex();
                    // Closing drops only this process's handle; the named mutex stays in existence
                    // while another process still holds a handle to it.
                    applicationMutex.Close();
                    applicationMutex = null;
                }
                else
                {
                    // Another thread or process is running a check right now, so this call does
                    // nothing and reports false without a dialog.
                    result = false;
                }
            }
            catch (AbandonedMutexException)
            {
                // WaitOne throws this when a previous owner ended without releasing the mutex; the
                // check is then reported as not done.
                result = false;
            }
            catch (Exception)
            {
                //An exception can be occurs when a mutex exists and the owner process exits
            }
            // Example: the user picks Download and the page opens, so false; the server says no
            // new version, so true.
            return result;
        }

        /// <summary>
        /// Move resources manually
        /// </summary>
        /// <returns></returns>
        public static int MoveResourcesManually()
        {
            // Return codes: 1 means the it folder was created and the moves were attempted, 0
            // means the it folder already existed and nothing was touched, -1 means an exception
            // stopped the work part way.
            int result = 1;
            try
            {
                // Every path below is built by plain concatenation onto the startup directory, for
                // example StartupPath + "\" + "it_X.resources.dll" moved to StartupPath +
                // "\it\X.resources.dll".
                string launchPath = System.Windows.Forms.Application.StartupPath + Path.DirectorySeparatorChar;

                // Only the it folder's existence decides whether anything runs. If it exists, the
                // ja, nl, ru and zh-CN folders are not checked and no file is moved, even if
                // prefixed files remain.
                if (!Directory.Exists(launchPath + "it"))
                {
                    System.IO.Directory.CreateDirectory(launchPath + "it");
                }
                else
                {
                    //File already exists
                    result = 0;
                    return result;
                }

                // Each language prefix ("it_", "ja_" and so on) marks a satellite assembly sitting
                // flat in the startup folder. Moving it into the culture subfolder of the same
                // name without the prefix puts it where resource loading for that culture looks.
                if (System.IO.File.Exists(launchPath + "it_PrireNor.PM.Resources.resources.dll"))
                {
                    // File.Move throws if the target already exists. That lands in the catch,
                    // returns -1 and skips every later move.
                    File.Move(launchPath + "it_PrireNor.PM.Resources.resources.dll", launchPath + @"it\PrireNor.PM.Resources.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "it_PrireNor.PM.UI.Controls.resources.dll"))
                {
                    File.Move(launchPath + "it_PrireNor.PM.UI.Controls.resources.dll", launchPath + @"it\PrireNor.PM.UI.Controls.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "it_PrireNorProcessModeler.resources.dll"))
                {
                    File.Move(launchPath + "it_PrireNorProcessModeler.resources.dll", launchPath + @"it\PrireNorProcessModeler.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "it_DevExpress.Data.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "it_DevExpress.Data.v8.2.resources.dll", launchPath + @"it\DevExpress.Data.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "it_DevExpress.Utils.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "it_DevExpress.Utils.v8.2.resources.dll", launchPath + @"it\DevExpress.Utils.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "it_DevExpress.XtraBars.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "it_DevExpress.XtraBars.v8.2.resources.dll", launchPath + @"it\DevExpress.XtraBars.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "it_DevExpress.XtraEditors.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "it_DevExpress.XtraEditors.v8.2.resources.dll", launchPath + @"it\DevExpress.XtraEditors.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "it_DevExpress.XtraPrinting.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "it_DevExpress.XtraPrinting.v8.2.resources.dll", launchPath + @"it\DevExpress.XtraPrinting.v8.2.resources.dll");
                }

                // From here on each folder is created only when missing, unlike the it check
                // above, which returns early.
                if (!Directory.Exists(launchPath + "ja"))
                {
                    System.IO.Directory.CreateDirectory(launchPath + "ja");
                }

                if (System.IO.File.Exists(launchPath + "ja_PrireNor.PM.Resources.resources.dll"))
                {
                    File.Move(launchPath + "ja_PrireNor.PM.Resources.resources.dll", launchPath + @"ja\PrireNor.PM.Resources.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "ja_PrireNor.PM.UI.Controls.resources.dll"))
                {
                    File.Move(launchPath + "ja_PrireNor.PM.UI.Controls.resources.dll", launchPath + @"ja\PrireNor.PM.UI.Controls.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "ja_PrireNorProcessModeler.resources.dll"))
                {
                    File.Move(launchPath + "ja_PrireNorProcessModeler.resources.dll", launchPath + @"ja\PrireNorProcessModeler.resources.dll");
                }

                // The ja set has no DevExpress.Data file, so the seven ja moves differ from the
                // eight for it, nl and ru.
                if (System.IO.File.Exists(launchPath + "ja_DevExpress.Utils.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "ja_DevExpress.Utils.v8.2.resources.dll", launchPath + @"ja\DevExpress.Utils.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "ja_DevExpress.XtraBars.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "ja_DevExpress.XtraBars.v8.2.resources.dll", launchPath + @"ja\DevExpress.XtraBars.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "ja_DevExpress.XtraEditors.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "ja_DevExpress.XtraEditors.v8.2.resources.dll", launchPath + @"ja\DevExpress.XtraEditors.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "ja_DevExpress.XtraPrinting.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "ja_DevExpress.XtraPrinting.v8.2.resources.dll", launchPath + @"ja\DevExpress.XtraPrinting.v8.2.resources.dll");
                }

                if (!Directory.Exists(launchPath + "nl"))
                {
                    System.IO.Directory.CreateDirectory(launchPath + "nl");
                }

                if (System.IO.File.Exists(launchPath + "nl_PrireNor.PM.Resources.resources.dll"))
                {
                    File.Move(launchPath + "nl_PrireNor.PM.Resources.resources.dll", launchPath + @"nl\PrireNor.PM.Resources.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "nl_PrireNor.PM.UI.Controls.resources.dll"))
                {
                    File.Move(launchPath + "nl_PrireNor.PM.UI.Controls.resources.dll", launchPath + @"nl\PrireNor.PM.UI.Controls.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "nl_PrireNorProcessModeler.resources.dll"))
                {
                    File.Move(launchPath + "nl_PrireNorProcessModeler.resources.dll", launchPath + @"nl\PrireNorProcessModeler.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "nl_DevExpress.Data.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "nl_DevExpress.Data.v8.2.resources.dll", launchPath + @"nl\DevExpress.Data.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "nl_DevExpress.Utils.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "nl_DevExpress.Utils.v8.2.resources.dll", launchPath + @"nl\DevExpress.Utils.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "nl_DevExpress.XtraBars.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "nl_DevExpress.XtraBars.v8.2.resources.dll", launchPath + @"nl\DevExpress.XtraBars.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "nl_DevExpress.XtraEditors.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "nl_DevExpress.XtraEditors.v8.2.resources.dll", launchPath + @"nl\DevExpress.XtraEditors.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "nl_DevExpress.XtraPrinting.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "nl_DevExpress.XtraPrinting.v8.2.resources.dll", launchPath + @"nl\DevExpress.XtraPrinting.v8.2.resources.dll");
                }

                if (!Directory.Exists(launchPath + "ru"))
                {
                    System.IO.Directory.CreateDirectory(launchPath + "ru");
                }

                if (System.IO.File.Exists(launchPath + "ru_PrireNor.PM.Resources.resources.dll"))
                {
                    File.Move(launchPath + "ru_PrireNor.PM.Resources.resources.dll", launchPath + @"ru\PrireNor.PM.Resources.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "ru_PrireNor.PM.UI.Controls.resources.dll"))
                {
                    File.Move(launchPath + "ru_PrireNor.PM.UI.Controls.resources.dll", launchPath + @"ru\PrireNor.PM.UI.Controls.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "ru_PrireNorProcessModeler.resources.dll"))
                {
                    File.Move(launchPath + "ru_PrireNorProcessModeler.resources.dll", launchPath + @"ru\PrireNorProcessModeler.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "ru_DevExpress.Data.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "ru_DevExpress.Data.v8.2.resources.dll", launchPath + @"ru\DevExpress.Data.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "ru_DevExpress.Utils.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "ru_DevExpress.Utils.v8.2.resources.dll", launchPath + @"ru\DevExpress.Utils.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "ru_DevExpress.XtraBars.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "ru_DevExpress.XtraBars.v8.2.resources.dll", launchPath + @"ru\DevExpress.XtraBars.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "ru_DevExpress.XtraEditors.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "ru_DevExpress.XtraEditors.v8.2.resources.dll", launchPath + @"ru\DevExpress.XtraEditors.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "ru_DevExpress.XtraPrinting.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "ru_DevExpress.XtraPrinting.v8.2.resources.dll", launchPath + @"ru\DevExpress.XtraPrinting.v8.2.resources.dll");
                }

                // zh-CN handles five files: three application resource assemblies plus only the
                // XtraBars and XtraPrinting DevExpress resources.
                if (!Directory.Exists(launchPath + "zh-CN"))
                {
                    System.IO.Directory.CreateDirectory(launchPath + "zh-CN");
                }

                if (System.IO.File.Exists(launchPath + "zh-CN_PrireNor.PM.Resources.resources.dll"))
                {
                    File.Move(launchPath + "zh-CN_PrireNor.PM.Resources.resources.dll", launchPath + @"zh-CN\PrireNor.PM.Resources.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "zh-CN_PrireNor.PM.UI.Controls.resources.dll"))
                {
                    File.Move(launchPath + "zh-CN_PrireNor.PM.UI.Controls.resources.dll", launchPath + @"zh-CN\PrireNor.PM.UI.Controls.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "zh-CN_PrireNorProcessModeler.resources.dll"))
                {
                    File.Move(launchPath + "zh-CN_PrireNorProcessModeler.resources.dll", launchPath + @"zh-CN\PrireNorProcessModeler.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "zh-CN_DevExpress.XtraBars.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "zh-CN_DevExpress.XtraBars.v8.2.resources.dll", launchPath + @"zh-CN\DevExpress.XtraBars.v8.2.resources.dll");
                }

                if (System.IO.File.Exists(launchPath + "zh-CN_DevExpress.XtraPrinting.v8.2.resources.dll"))
                {
                    File.Move(launchPath + "zh-CN_DevExpress.XtraPrinting.v8.2.resources.dll", launchPath + @"zh-CN\DevExpress.XtraPrinting.v8.2.resources.dll");
                }
            }
            catch
            {
                // Any IO or permission error ends the method here. Folders and files processed
                // before the failure stay where they were put.
                result = -1;
            }

            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Check for new version available and alert the user
        /// </summary>
        private static void CheckVersionUpdate()
        {
            // Every exception is swallowed, because the method runs on its own thread and an
            // unhandled exception there would end the process.
            try
            {
                //Check for application mutex
                CreateMutex();

                // If the mutex is busy, the method returns without touching preferences; an
                // interactive or earlier check is already under way.
                if (applicationMutex.WaitOne(0, false))
                {
                    UpgradeModelerInfo upgradeInfo = IsNewVersionAvailable(UpgradeManager.CurrentVersion);
                    //Alert for new version
                    PreferencesManager pManager = new PreferencesManager();
                    // Stores whatever the server reported, true or false, so another part of the
                    // program can read it later.
                    pManager.AppPrefs.NewVersionFound = upgradeInfo.IsNewVersionAvailable;

                    applicationMutex.ReleaseMutex();
                    // Close disposes the handle and the field is cleared, so a later call creates
                    // a new instance.
                    applicationMutex.Close();
                    applicationMutex = null;
                }
            }
            catch { }
        }

        /// <summary>
        /// Check if new version of application is available
        /// </summary>
        /// <param name="currentVersion">Current version</param>
        /// <returns>Upgrade info telling if new version is available</returns>
        private static UpgradeModelerInfo IsNewVersionAvailable(string currentVersion)
        {
            // Returned even on failure; fields assigned before an exception keep their values, the
            // rest keep their defaults.
            UpgradeModelerInfo upgradeInfo = new UpgradeModelerInfo();
            try
            {
                //Get config file
                PreferencesManager pManager = new PreferencesManager();

                string instanceUID = string.Empty;
                // A random instance identifier is created the first time and kept in application
                // preferences, so later queries carry the same uid.
                if (string.IsNullOrEmpty(pManager.AppPrefs.PrireNorModelerInstanceUID))
                {
                    Guid newInstanceUID = Guid.NewGuid();
                    pManager.AppPrefs.PrireNorModelerInstanceUID = newInstanceUID.ToString();
                }
                instanceUID = pManager.AppPrefs.PrireNorModelerInstanceUID;

                // Lowercased only for the XPath lookup below, for example "zh-CN" becomes node
                // name "zh-cn". The query string sends the culture with its original casing.
                string culture = pManager.UserPrefs.Culture.ToLower();

                //Load XML info file
                XmlDocument info = new XmlDocument();

                string sURL = string.Format("{0}?token={1}&version={2}&user={3}&lang={4}&uid={5}"
                           , upgradeInfo.ModelerInfoFile
                           , DateTime.Now.Ticks.ToString()
                           , currentVersion
                           , pManager.AppPrefs.UserEmail
                           , pManager.UserPrefs.Culture
                           , instanceUID);

                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // With Prohibit, the reader throws on any DOCTYPE in the reply instead of
                // processing it, and the catch below turns that into a default result.
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                // XmlReader.Create with a URL string fetches the document over the network, so
                // this call blocks for the length of the request.
                using (XmlReader reader = XmlReader.Create(sURL, readerSettings))
                {
                    info.Load(reader);
                }

                //Update info
                upgradeInfo.CurrentVersionString = currentVersion;
                // Each SelectSingleNode returns null for a missing element, and reading InnerText
                // then throws. The first missing node ends parsing, leaving it and every later
                // field unset.
                upgradeInfo.NewVersionString = info.SelectSingleNode("modelerInfo/newVersion").InnerText;
                upgradeInfo.UpgradeModeString = info.SelectSingleNode("modelerInfo/upgradeMode").InnerText;
                upgradeInfo.InstallerUrl = info.SelectSingleNode("modelerInfo/installerURL").InnerText;
                upgradeInfo.AutoUpdaterUrl = info.SelectSingleNode("modelerInfo/autoUpdateURL").InnerText;
                // The download page is picked per culture, and a culture with no element under
                // effectiveDownload makes this line throw.
                upgradeInfo.EffectiveDownloadPage = info.SelectSingleNode(String.Format("modelerInfo/effectiveDownload/{0}", culture)).InnerText;
                // IntPtr.Size is 8 only in a 64-bit process, so a 32-bit build on a 64-bit system
                // keeps the page chosen above. When it is 8, that page is replaced by the
                // effectiveDownloadx64 entry for the same culture.
                if (IntPtr.Size == 8) // 64 bit operative system
                {
                    upgradeInfo.EffectiveDownloadPage = info.SelectSingleNode(String.Format("modelerInfo/effectiveDownloadx64/{0}", culture)).InnerText;
                }

            }
            catch 
            { 
            }

            return upgradeInfo;
        }

        /// <summary>
        /// Display download page
        /// </summary>
        /// <param name="effectiveDownloadPage">Url for download</param>
        private static void DownloadInstaller(string effectiveDownloadPage)
        {
            string downloadUrl = effectiveDownloadPage;

            // Example: "page" is passed on as "page?d=t". Any exception from the call goes to
            // CheckForUpdates, which warns and retries.
            OS.OpenUrl(downloadUrl + "?d=t");
        }

        /// <summary>
        /// Run upate process
        /// </summary>
        /// <param name="installerUrl">Installer url</param>
        /// <param name="effectiveDownloadPage">Download page url</param>
        private static void RunUpdate(string installerUrl, string effectiveDownloadPage)
        {
            try
            {
                PreferencesManager pManager = new PreferencesManager();
                String culture = pManager.UserPrefs.Culture;

                // On Vista or later the updater runs in this process only with admin rights;
                // otherwise the process is restarted elevated after the resource folders are
                // created. Before Vista the update runs directly, without creating the folders.
                if (VistaSecurity.Permission.VistaSecurity.IsVistaOrHigher())
                {
                    if (VistaSecurity.Permission.VistaSecurity.IsAdmin())
                    {
                        // The culture folders are created before the update so they exist when the
                        // updater places files.
                        CreateResourcesFolders();
                        DD.UpdateManager.Update(culture, installerUrl, effectiveDownloadPage);
                    }
                    else
                    {
                        CreateResourcesFolders();
                        VistaSecurity.Permission.VistaSecurity.RestartElevated();
                    }
                }
                else
                {
                    DD.UpdateManager.Update(culture, installerUrl, effectiveDownloadPage);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // Both catch blocks rethrow with the original stack, so callers see the same
                // exception as if no try existed.
                throw;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Create a mutext with application Guid to use it for checking of updates
        /// </summary>
        private static void CreateMutex()
        {
            Assembly myAssembly;
            // Create an Assembly Class and obtain GuidAttribute from the executing application. 
            myAssembly = Assembly.GetEntryAssembly();
            // If the entry assembly has no GuidAttribute, the array is empty and the index below
            // throws. Callers catch that, so the check simply does not run.
            object[] myAttributes = myAssembly.GetCustomAttributes(typeof(GuidAttribute), false);
            GuidAttribute idGuid = (GuidAttribute)myAttributes[0];
            // The GUID is read again on every call, even when the field is already set and it goes
            // unused.
            String id = idGuid.Value;

            //Mutex definition
            if (applicationMutex == null)
            {
                // Created without initial ownership; the name is "Local\" + GUID + "1", for
                // example Local\abc1 for GUID abc. The Local\ prefix scopes the name to the
                // current session, so processes in the same session open the same mutex by name.
                applicationMutex = new Mutex(false, @"Local\" + id + "1");
            }
        }

        /// <summary>
        /// Create folders for resources
        /// </summary>
        private static void CreateResourcesFolders()
        {
            try
            {
                // Builds the same five culture folders as MoveResourcesManually, but does not stop
                // when it already exists.
                string launchPath = System.Windows.Forms.Application.StartupPath + Path.DirectorySeparatorChar;
        
                if (!Directory.Exists(launchPath + "it"))
                {
                    System.IO.Directory.CreateDirectory(launchPath + "it");
                }

                if (!Directory.Exists(launchPath + "ja"))
                {
                    System.IO.Directory.CreateDirectory(launchPath + "ja");
                }

                if (!Directory.Exists(launchPath + "nl"))
                {
                    System.IO.Directory.CreateDirectory(launchPath + "nl");
                }

                if (!Directory.Exists(launchPath + "ru"))
                {
                    System.IO.Directory.CreateDirectory(launchPath + "ru");
                }

                // Any failure creating a folder is ignored, and the later folders in the list are
                // skipped.
                if (!Directory.Exists(launchPath + "zh-CN"))
                {
                    System.IO.Directory.CreateDirectory(launchPath + "zh-CN");
                }

            }
            catch
            {
                
            }
        }

        #endregion
    }
}
