namespace PrireNor.PM.BusinessLogic.Documentation
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using PrireNor.PM.BusinessEntities.BackwardCompatibility;
    using PrireNor.PM.BusinessLogic.Util;
    using PrireNor.PM.Persistence;
    using PrireNor.PM.Resources.UI;

    /// <summary>
    /// Summary description for Sharepoint Generator.
    /// </summary>
    public class SharepointGenerator : HTMLGenerator
    {
        /// <summary>
        /// Initializes a new instance and clears the temporary export folder.
        /// </summary>
        public SharepointGenerator():base()
        {
            // The export folder is shared by every run, so leftovers from an earlier export are
            // cleared before new files are generated into it.
            this.ExportPath = DiagramModelV3.TEMP_PATH + "Sharepoint";
            DirectoryInfo tempDir = new DirectoryInfo(this.ExportPath);
            this.deleteFolderContent(tempDir);
        }

        #region Overrided methods
   
        /// <summary>
        /// Publishes the Diagram to Sharepoint
        /// </summary>
        /// <param name="server">URL of Sharepoint server.</param>
        /// <param name="user">User to connect to Sharepoint server.</param>
        /// <param name="password">User's password</param>
        /// <param name="Namespace">XML namespace definition (never used).</param>
        [System.Security.Permissions.EnvironmentPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Unrestricted = true)]
        public override void Publish(string server, string user, string password, string Namespace)
        {
            try
            {
                // Connect to Sharepoint
                SharePointManager spManager = new SharePointManager(server, user, password);

                // Obtain String to base path
                DirectoryInfo dirInfo = new DirectoryInfo(this.ExportPath);

                // Generate the final folder name.
                string modelName = XMLGenerator.EscapeNameForFile(this.model.Name);
                modelName = PersistenceUtil.RemoveSpecialCharacters(modelName);
                // docLibrary is joined to the model name with no separator, so any slash between
                // them must come from docLibrary itself.
                string rootDirectory = spManager.Host + "/" + this.docLibrary + modelName;
                // Encoded spaces are turned back into spaces, as CopyFiles does with every URL it
                // builds.
                rootDirectory = rootDirectory.Replace("%20", " ");

                // Delete any existing folder, make way for the new one.
                spManager.DeleteFolder(rootDirectory);
                
                // Update progress information
                if (this.ProgressTracker != null)
                {
                    this.ProgressTracker.ProgressText = PrireNor.PM.Resources.Documentation.Generation.Messages.PublishingFiles;
                    this.ProgressTracker.Value = 0;
                    // The maximum counts files in all subfolders, matching the one step per
                    // uploaded file in CopyFiles, so the bar finishes at the maximum.
                    this.ProgressTracker.Maximun = dirInfo.GetFiles("*.*", SearchOption.AllDirectories).Length;
                }

                // Copy files
                this.CopyFiles(dirInfo, rootDirectory, spManager);

                //Delete Local Diagraming, --cleaning needed before starting the app again.
                this.deleteFolderContent(dirInfo);
                
                // The local copy is already deleted here, so only the published site is opened.
                OS.OpenUrl(rootDirectory + Path.DirectorySeparatorChar + this.indexFileName);
            }
            catch (Exception ex)
            {
                // Every failure becomes an ApplicationException whose message has HTML line breaks
                // and a help link; only the inner exception's Message is kept.
                string help = "<br/>" + string.Format(PrireNor.PM.Resources.UI.Controls.Messages.SP_Help, Links.SP_HelpLink);
                throw new ApplicationException(string.Format(PrireNor.PM.Resources.UI.Messages.SPPublishingError + "<br/> ", ex.Message + help));
            }
        }

        #endregion Overrided methods

        /// <summary>
        /// Deletes the folder content of the temporal documentation directory
        /// </summary>
        /// <param name="directoryPath">Local temporal diagram folder</param>
        private void deleteFolderContent(DirectoryInfo directoryPath)
        {
            // Get the temporal directory info
            DirectoryInfo dirInfo = directoryPath;
            // If the folder is missing, nothing is deleted and no error is raised.
            if (dirInfo.Exists)
            {
                //Clear the files
                FileInfo[] files = dirInfo.GetFiles();
                foreach (FileInfo file in files)
                {
                    // Each failed delete is ignored so one locked file does not stop the rest;
                    // such files stay behind.
                    try
                    {
                        // Delete file
                        file.Delete();
                    }
                    catch (Exception)
                    {
                        // Nothing!
                    }
                }

                //Clear folders
                var folders = dirInfo.GetDirectories();

                foreach (DirectoryInfo folder in folders)
                {
                    try
                    {
                        // A recursive delete removes the subfolder together with everything inside
                        // it.
                        folder.Delete(true);
                    }
                    catch (Exception)
                    {
                        // Nothing!
                    }
                }
            }
        }

        /// <summary>
        /// Copies a specific file into Sharepoint Services using a manager.
        /// </summary>
        /// <param name="file">final file information</param>
        /// <param name="dirName">target directory</param>
        /// <param name="spManager">Sharepoint Manager</param>
        private void CopyFile(FileInfo file, string dirName, SharePointManager spManager)
        {

            // Read the file and put it in the Byte array
            using (FileStream stream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read))
            {
                var data = new byte[stream.Length];
                // The whole file is buffered in memory; Convert.ToInt32 throws OverflowException
                // for lengths above Int32.MaxValue.
                stream.Read(data, 0, Convert.ToInt32(stream.Length));

                Dictionary<string, object> properties = new Dictionary<string, object>();

                // dirName holds the full target file URL here, not a folder.
                spManager.Upload(dirName, data, properties);
            }
        }

        /// <summary>
        /// Copies all files and subdirectories using a SharePointManager.
        /// </summary>
        /// <param name="dirInfo">source directory information</param>
        /// <param name="dirName">target directory</param>
        /// <param name="spManager">Sharepoint Manager</param>
        private void CopyFiles(DirectoryInfo dirInfo, string dirName, SharePointManager spManager)
        {
            //MAke sure the folder exists, otherwise go back.
            if (dirInfo.Exists)
            {
                //This replace is required since, for some reason API decided to
                //always descape URL, so in order to make this go forth, we need
                //to replace back.
                dirName = dirName.Replace("%20", " ");
                // The folder is created before its files are uploaded and before recursing, so a
                // parent always exists before its children.
                spManager.CreateFolder(dirName);

                string Url;
                foreach (var file in dirInfo.GetFiles())
                {
                    Url = dirName + "/" + file.Name;
                    Url = Url.Replace("%20", " ");
                    this.CopyFile(file, Url, spManager);
                    if (this.ProgressTracker != null)
                    {
                        this.ProgressTracker.Value++;
                    }
                }

                // Copy for subdirectories
                foreach (DirectoryInfo subDir in dirInfo.GetDirectories())
                {
                    // Recursion follows the local folder nesting, adding one URL segment per
                    // level.
                    this.CopyFiles(subDir, dirName + "/" + subDir, spManager);
                }
            }
        }
    }
}
