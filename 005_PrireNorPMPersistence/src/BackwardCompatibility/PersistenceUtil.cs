using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Actions;
using PrireNor.PM.BusinessEntities.BackwardCompatibility;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Documentation;
using System.Drawing;
using Newtonsoft.Json;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    /// <summary>
    /// Provides utility to work with model serialized files.
    /// </summary>
    public static class PersistenceUtil
    {
        /// <summary>
        /// The retries while try read-write in any file
        /// </summary>
        public static int ReadWriteFileRetries = 20;

        /// <summary>
        /// Provides the collaboration diagram file path
        /// </summary>
        /// <param name="model">The model reference</param>
        /// <param name="diagramId">The diagram Id</param>
        /// <returns>Collaboration diagram file path</returns>
        public static string GetCollaborationDiagramFilePath(DiagramModelV3 model, Guid diagramId)
        {
            // Only models in collaboration have a shared folder beside the model file, so the path
            // is meaningless otherwise and the call is rejected.
            if (!model.ModelInfo.IsInCollaboration)
            {
                throw new ApplicationException("Invalid call to GetCollaborationDiagramFilePath()");
            }
            // The shared folder sits next to the model file and is named after it without
            // extension, e.g. "C:\M\Plan.bpmc" gives "C:\M\Plan".
            string collaborationFolder = Path.Combine(Path.GetDirectoryName(model.Path),
                                                      Path.GetFileNameWithoutExtension(model.Path));
            // Each diagram is stored as its own file named by its id plus the diagram extension,
            // e.g. "<id>.diag" in the shared folder.
            return Path.Combine(collaborationFolder, diagramId + ModelFileNames.DiagramFileExtension);
        }

        /// <summary>
        /// Provides the collaboration diagram lock file path
        /// </summary>
        /// <param name="model">The model reference</param>
        /// <param name="diagramId">The diagram Id</param>
        /// <returns>Collaboration diagram lock file path</returns>
        public static string GetCollaborationDiagramLockFilePath(DiagramModelV3 model, Guid diagramId)
        {
            // The message names GetCollaborationDiagramFilePath although this is the lock path
            // method; callers matching on the text see the same wording for both.
            if (!model.ModelInfo.IsInCollaboration)
            {
                throw new ApplicationException("Invalid call to GetCollaborationDiagramFilePath()");
            }
            string collaborationFolder = Path.Combine(Path.GetDirectoryName(model.Path),
                                                      Path.GetFileNameWithoutExtension(model.Path));
            // The lock file shares the diagram's id and folder, differing only by the ".lock"
            // extension, so the two paths always pair up.
            return Path.Combine(collaborationFolder, diagramId + ModelFileNames.DiagramLockFileExtension);
        }


        /// <summary>
        /// Provides the collaboration folder path.
        /// </summary>
        /// <param name="model">The model whose collaboration folder must be found.</param>
        /// <param name="specialFolder">The reference special folder.</param>
        /// <returns>The collaboration folder path.</returns>
        public static string GetCollaborationFolderPath(DiagramModelV3 model, ModelerSpecialFolder specialFolder)
        {
            if (!model.ModelInfo.IsInCollaboration)
            {
                throw new ApplicationException("Invalid call to GetCollaborationFolderPath()");
            }
            string collaborationFolder = Path.Combine(Path.GetDirectoryName(model.Path),
                                                      Path.GetFileNameWithoutExtension(model.Path));
            // Participants and Categories resolve to file names, not folders, even though they
            // come through the folder lookup.
            switch (specialFolder)
            {
                case ModelerSpecialFolder.Artifacts:
                    return Path.Combine(collaborationFolder, ModelFileNames.PrireNorArtifactsFolderName);
                case ModelerSpecialFolder.DefaultUser:
                    return Path.Combine(Path.Combine(collaborationFolder, ModelFileNames.UsersFolderName),
                                        ModelFileNames.DefaultUserFolderName);
                case ModelerSpecialFolder.Documentation:
                    return Path.Combine(collaborationFolder, ModelFileNames.DocumentationFolderName);
                case ModelerSpecialFolder.HeaderFooterImages:
                    // Header and footer images live under the default user's folder, so this
                    // recurses to build "Users\Default" first.
                    return Path.Combine(GetCollaborationFolderPath(model, ModelerSpecialFolder.DefaultUser),
                                        ModelFileNames.HeaderFooterImagesFolderName);
                case ModelerSpecialFolder.Participants:
                    return Path.Combine(collaborationFolder, ModelFileNames.ParticipantsFileName);
                case ModelerSpecialFolder.Users:
                    return Path.Combine(collaborationFolder, ModelFileNames.UsersFolderName);
                case ModelerSpecialFolder.Categories:
                    return Path.Combine(collaborationFolder, ModelFileNames.CategoriesFileName);
                // Special folders not listed here, such as Notifications or TempModelFiles, have
                // no shared location and throw.
                default:
                    {
                        string message =
                            string.Format("GetCollaborationFolderPath method not implemented for special \"{0}\" folder",
                                          specialFolder);
                        throw new NotImplementedException(message);
                    }
            }
        }


        /// <summary>
        /// Provides the folder path.
        /// </summary>
        /// <param name="model">The model whose folder must be found.</param>
        /// <param name="specialFolder">The reference special folder.</param>
        /// <returns>The folder path.</returns>
        public static string GetFolderPath(DiagramModelV3 model, ModelerSpecialFolder specialFolder)
        {
            // Unlike the collaboration variant, these paths are rooted at the model's temporary
            // working folder and need no collaboration check.
            switch (specialFolder)
            {
                case ModelerSpecialFolder.Artifacts:
                    return Path.Combine(model.GetTempPath(), ModelFileNames.PrireNorArtifactsFolderName);
                case ModelerSpecialFolder.DefaultUser:
                    return Path.Combine(Path.Combine(model.GetTempPath(), ModelFileNames.UsersFolderName),
                                        ModelFileNames.DefaultUserFolderName);
                case ModelerSpecialFolder.Documentation:
                    return Path.Combine(model.GetTempPath(), ModelFileNames.DocumentationFolderName);
                case ModelerSpecialFolder.HeaderFooterImages:
                    // Recurses to reach "Users\Default" under the temp folder, then appends the
                    // header and footer images folder.
                    return Path.Combine(GetFolderPath(model, ModelerSpecialFolder.DefaultUser),
                                        ModelFileNames.HeaderFooterImagesFolderName);
                case ModelerSpecialFolder.Notifications:
                    return Path.Combine(model.GetTempPath(), ModelFileNames.NotificationsFileName);
                case ModelerSpecialFolder.Participants:
                    return Path.Combine(model.GetTempPath(), ModelFileNames.ParticipantsFileName);
                case ModelerSpecialFolder.TempModelFiles:
                    return Path.Combine(model.GetTempPath(), ModelFileNames.TempModelFilesFolder);
                case ModelerSpecialFolder.Users:
                    return Path.Combine(model.GetTempPath(), ModelFileNames.UsersFolderName);
                case ModelerSpecialFolder.Categories:
                    return Path.Combine(model.GetTempPath(), ModelFileNames.CategoriesFileName);
                default:
                    {
                        string message =
                            string.Format("GetFolderPath method not implemented for special \"{0}\" folder",
                                          specialFolder);
                        throw new NotImplementedException(message);
                    }
            }
        }


        /// <summary>
        /// Provides the folder path for a diagram reference.
        /// </summary>
        /// <param name="model">The model that has the diagram.</param>
        /// <param name="diagramId">The diagram reference id.</param>
        /// <param name="specialFolder">The special folder reference.</param>
        /// <returns>The folder path.</returns>
        public static string GetFolderPath(DiagramModelV3 model, Guid diagramId, ModelerSpecialFolder specialFolder)
        {
            // Per-diagram folders are nested under a subfolder named by the diagram id, e.g.
            // "<temp>\<id>\Files" for attachments.
            switch (specialFolder)
            {
                case ModelerSpecialFolder.Actions:
                    return Path.Combine(model.GetTempPath(), Path.Combine(diagramId.ToString(),
                                                                          ModelFileNames.ActionsFolderName));
                case ModelerSpecialFolder.Attachments:
                    return Path.Combine(model.GetTempPath(), Path.Combine(diagramId.ToString(),
                                                                          ModelFileNames.AttachedFilesFolderName));
                case ModelerSpecialFolder.Diagram:
                    return Path.Combine(model.GetTempPath(), diagramId.ToString());
                case ModelerSpecialFolder.ImageArtifactImages:
                    return Path.Combine(model.GetTempPath(), Path.Combine(diagramId.ToString(),
                                                                          ModelFileNames.ImageArtifactImagesFolderName));
                // Model-wide folders are served by the overload without a diagram id; passing one
                // of them here throws.
                default:
                    {
                        string message =
                            string.Format("GetFolderPath method not implemented for special \"{0}\" folder",
                                          specialFolder);
                        throw new NotImplementedException(message);
                    }
            }
        }

        /// <summary>
        /// Provides the desired user's collaboration folder path
        /// </summary>
        /// <param name="model">The model that contains the users</param>
        /// <param name="userName">The user name</param>
        /// <param name="createFolders">Flag that indicates if folders must be created if they don't exist</param>
        /// <returns>The user's collaboration folder path</returns>
        public static string GetUserCollaborationFolderPath(DiagramModelV3 model, string userName, bool createFolders)
        {
            // Throws when the model is not in collaboration, since the users folder is found
            // through the collaboration path.
            string result = GetCollaborationFolderPath(model, ModelerSpecialFolder.Users);
            if (!Directory.Exists(result))
            {
                // With createFolders false the path is still returned even if it does not exist.
                if (createFolders)
                {
                    Directory.CreateDirectory(result);
                }
            }
            // The user name is appended unchanged, so it must already be a valid folder name.
            result = Path.Combine(result, userName);
            if (!Directory.Exists(result))
            {
                if (createFolders)
                {
                    Directory.CreateDirectory(result);
                }
            }
            return result;
        }


        /// <summary>
        /// Changes the content of the attachment value files, to the working folders (diagram attributes)
        /// </summary>
        /// <param name="model">The model where the attributes are.</param>
        /// <param name="diagram">The diagram.</param>
        /// <param name="diagramFolder">The diagram folder.</param>
        public static void ChangeAttributeValuesContent(DiagramModelV3 model, BusinessProcessDiagram diagram,
                                                        string diagramFolder)
        {
            if (model != null && diagram != null)
            {
                // A diagram with no stored attribute values has nothing to repoint.
                if (!model.ExtendedAttributes.Values.ContainsKey(diagram.Id))
                {
                    return;
                }
                string filesFolder = Path.Combine(diagramFolder, ModelFileNames.AttachedFilesFolderName);
                //Gets the diagram attribute values
                DiagramAttributeValues diagramValues = model.ExtendedAttributes.Values[diagram.Id];
                //Change the bpmn element attributes values				
                foreach (ElementAttributeValues bpmnElementAttributeValues in diagramValues)
                {
                    // Attachments are repointed to the diagram's "Files" folder; values whose
                    // files are missing are dropped.
                    ChangeAttributeValuesContent(model, bpmnElementAttributeValues.Values, filesFolder);
                }
            }
        }

        /// <summary>
        /// Changes the content of the attachment value files in the presentation actions.
        /// </summary>
        /// <param name="model">The model where actions are defined.</param>
        /// <param name="diagramId">The diagram id as action filter.</param>
        public static void ChangePresentationActionsContent(DiagramModelV3 model, Guid diagramId)
        {
            if (model != null)
            {
                // Only actions of the given diagram are repointed.
                DiagramActions diagramActions = model.PresentationActions.GetDiagramActions(diagramId);
                //The files path for the attachments
                string actionFolder = GetFolderPath(model, diagramId, ModelerSpecialFolder.Actions);
                foreach (PresentationAction presentationAction in diagramActions)
                {
                    // Only parameter actions that show or update an attachment hold a file path in
                    // Content; other actions are left as is.
                    if (presentationAction.TypeValue == ActionTypeValue.Parameter)
                    {
                        if (presentationAction.Type == ActionType.ShowAttachment ||
                            presentationAction.Type == ActionType.UpdateAttachment)
                        {
                            // Keeps only the file name and places it in the diagram's actions
                            // folder, e.g. "X:\old\a.pdf" becomes "<temp>\<id>\Actions\a.pdf".
                            presentationAction.Content = Path.Combine(actionFolder,
                                                                      Path.GetFileName(presentationAction.Content));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Changes the content of the attachment value files.
        /// </summary>
        /// <param name="model">The model where the attributes are.</param>
        /// <param name="values">The reference attribute values.</param>
        /// <param name="filesFolder">The attached files folder.</param>
        private static void ChangeAttributeValuesContent(DiagramModelV3 model,
                                                         ExtendedAttributeValueCollection values, string filesFolder)
        {
            // Null or empty collections are left untouched, which also ends the recursion over
            // table rows.
            if (model != null && values != null && values.Count > 0)
            {
                //Attachment values whose files are missing after the transformation
                //are collected to remove them.
                List<ExtendedAttributeValue> valuesToRemove = new List<ExtendedAttributeValue>();
                //Iterates all attribute values and when it is necessary change the content
                foreach (ExtendedAttributeValue extendedAttributeValue in values)
                {
                    if (extendedAttributeValue is AttachmentAttributeValue)
                    {
                        // Values are collected for removal and removed after the loop, since
                        // removing from the collection while enumerating it would break the
                        // enumeration.
                        AttachmentAttributeValue attachmentAttributeValue = (AttachmentAttributeValue)extendedAttributeValue;
                        if (attachmentAttributeValue.Content != null)
                        {
                            //Validates if the attribute is inside the model, and if its
                            //Not Image Path, then it is possible to do the operation
                            ExtendedAttribute<ElementType> extendedAttribute =
                                model.ExtendedAttributes.Definitions[attachmentAttributeValue.ExtendedAttributeId];
                            // Image path attributes keep their original path and are never removed
                            // here.
                            if (extendedAttribute != null &&
                                extendedAttribute.AttributeType !=
                                ExtendedAttributeType.ImagePath)
                            {
                                // Splits on the platform separator only, so a path written with
                                // the other slash stays one piece and is not rewritten.
                                string[] split = attachmentAttributeValue.Content.Split(Path.DirectorySeparatorChar);
                                if (split != null && split.Length >= 2)
                                {
                                    // Keeps the last folder and the file name, e.g.
                                    // "...\Files\ab12\doc.pdf" becomes
                                    // "<filesFolder>\ab12\doc.pdf".
                                    attachmentAttributeValue.Content =
                                        Path.Combine(filesFolder, split[split.Length - 2] +
                                                                  Path.DirectorySeparatorChar +
                                                                  split[split.Length - 1]);
                                }
                                //Checks if the file is there
                                if (!File.Exists(attachmentAttributeValue.Content))
                                {
                                    valuesToRemove.Add(extendedAttributeValue);
                                }
                            }
                        }
                    }
                    if (extendedAttributeValue.TableValues != null && extendedAttributeValue.TableValues.Count > 0)
                    {
                        //Deletes the attributes
                        foreach (TableRowValues tableRowValues in extendedAttributeValue.TableValues)
                        {
                            // Row values are copied to a separate collection so the recursive call
                            // can remove entries; the row is then trimmed to match.
                            ExtendedAttributeValueCollection tmp = new ExtendedAttributeValueCollection();
                            foreach (ExtendedAttributeValue tableValue in tableRowValues)
                            {
                                tmp.Add(tableValue);
                            }
                            ChangeAttributeValuesContent(model, tmp, filesFolder);
                            //Validates that all the elements are in the collection, In the
                            //other case they are removed
                            foreach (ExtendedAttributeValue tableValue in tableRowValues.ToArray())
                            {
                                if (!tmp.Contains(tableValue))
                                {
                                    tableRowValues.Remove(tableValue);
                                }
                            }
                        }
                    }
                }
                //Removes the object values not needed
                foreach (ExtendedAttributeValue valueToRemove in valuesToRemove)
                {
                    if (values.Contains(valueToRemove))
                    {
                        values.Remove(valueToRemove);
                    }
                }
            }
        }


        /// <summary>
        /// Deserializes from Json.
        /// </summary>
        /// <typeparam name="T">The object that could compose the json file.</typeparam>
        /// <param name="jsonFileName">The serialized file path.</param>
        /// <returns>The object representation.</returns>
        public static T DeserializeFromJSon<T>(string jsonFileName)
        {
            // Reads the whole file into memory before deserializing.
            using (StreamReader jsonDocument = new StreamReader(jsonFileName))
            {
                return JsonConvert.DeserializeObject<T>(jsonDocument.ReadToEnd());
            }
        }


        /// <summary>
        /// Deserializes from UXF.
        /// </summary>
        /// <typeparam name="T">The object that could compose the uxf file.</typeparam>
        /// <param name="xmlFileName">The serialized file path.</param>
        /// <returns>The object representation.</returns>
        public static T DeserializeFromXml<T>(string xmlFileName)
        {
            // Opens with read sharing so other readers are not blocked; a writer holding the file
            // causes an exception.
            using (Stream fs = new FileStream(xmlFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                return (T)xmlSerializer.Deserialize(fs);
            }
        }


        /// <summary>
        /// Serializes to a Json file
        /// </summary>
        /// <typeparam name="T">The type of the object to serializa</typeparam>
        /// <param name="serializeObject">The object to serialize</param>
        /// <param name="fileName">The file destiny.</param>		
        public static void SerializeToJson<T>(T serializeObject, string fileName)
        {
            // StreamWriter overwrites any existing file and writes UTF-8.
            using (StreamWriter jsonDocument = new StreamWriter(fileName))
            {
                // Null properties are omitted from the output, so on reading they keep the type's
                // default values.
                string jsonString = JsonConvert.SerializeObject(serializeObject, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                jsonDocument.Write(jsonString);
            }
        }


        /// <summary>
        /// Serializes to a Xml file
        /// </summary>
        /// <typeparam name="T">The type of the object to serializa</typeparam>
        /// <param name="serializeObject">The object to serialize</param>
        /// <param name="fileName">The file destiny.</param>		
        public static void SerializeToXml<T>(T serializeObject, string fileName)
        {
            // FileMode.Create truncates an existing file; FileShare.None blocks other processes
            // while writing.
            using (Stream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                xmlSerializer.Serialize(fs, serializeObject);
            }
        }

        /// <summary>
        /// Copy file retry for multi processes support.
        /// </summary>
        /// <param name="sourceFileName">Name of the file to copy.</param>
        /// <param name="destFileName">Name of the destination file.</param>
        public static void CopyFileRetry(string sourceFileName, string destFileName)
        {
            // With 20 retries and 100 ms pauses, a copy blocked by another process is tried for
            // about two seconds before failing.
            for (int i = 0; i < ReadWriteFileRetries; i++)
            {
                try
                {
                    File.Copy(sourceFileName, destFileName, true);
                }
                catch (Exception)
                {
                    // Only the last failure is rethrown; earlier ones are swallowed, whatever the
                    // exception type.
                    if (i == ReadWriteFileRetries - 1)
                    {
                        throw;
                    }
                    System.Threading.Thread.Sleep(100);
                    continue;
                }
                // A successful copy leaves the loop at once.
                break;
            }
        }

        /// <summary>
        /// Copies all the content of the source folder to the destination folder
        /// creating the destination if it does not exits
        /// </summary>
        /// <param name="sourceFolder">The folder to read</param>
        /// <param name="destFolder">The folder where it is copied</param>
        public static void CopyFolder(string sourceFolder, string destFolder)
        {
            // The destination is created before the source check, so an empty destination folder
            // exists even when the source is missing.
            if (!Directory.Exists(destFolder))
                Directory.CreateDirectory(destFolder);
            //Return if the source folder doesn't exist.
            if (!Directory.Exists(sourceFolder))
                return;

            string[] files = Directory.GetFiles(sourceFolder);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                string dest = Path.Combine(destFolder, name);
                // Existing files in the destination are overwritten without retry, unlike
                // CopyFileRetry.
                File.Copy(file, dest, true);
            }
            string[] folders = Directory.GetDirectories(sourceFolder);
            foreach (string folder in folders)
            {
                string name = Path.GetFileName(folder);
                string dest = Path.Combine(destFolder, name);
                // Recurses into subfolders, rebuilding the same tree under the destination.
                PersistenceUtil.CopyFolder(folder, dest);
            }
        }

        /// <summary>
        /// Persist a bitmap as PNG in a file
        /// </summary>
        /// <param name="bitmap">The bitmap to persist</param>
        /// <param name="fileName">The filename of the PNG file</param>
        public static void PersistBitmap(Bitmap bitmap, string fileName)
        {
            if (bitmap != null)
            {
                //Redraws the Bitmap with premultiplied alpha color
                string folder = Path.GetDirectoryName(fileName);
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                // Redraws into a premultiplied 32-bit ARGB bitmap before saving so the PNG encoder
                // receives that pixel format.
                using (Bitmap newbitmap = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppPArgb))
                {
                    Graphics gph = Graphics.FromImage(newbitmap);
                    gph.DrawImage(bitmap, 0, 0);
                    gph.Dispose();
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        // OpenWrite does not truncate, so if an existing file is longer than the
                        // new PNG, its old trailing bytes stay after the image.
                        using (FileStream fileStream = File.OpenWrite(fileName))
                        {
                            //Create memory stream to force encoders when saving the Bitmap
                            newbitmap.Save(memoryStream, ImageFormat.Png);
                            memoryStream.WriteTo(fileStream);
                            fileStream.Close();
                        }
                        memoryStream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Removes not allowed/special characters to be used for file names.
        /// </summary>
        /// <param name="text">The text where those characters will be deleted from.</param>
        /// <returns>Text without not allowed characters for file names.</returns>
        public static string RemoveSpecialCharacters(string text)
        {
            // Null is returned unchanged. Backslash is not removed, so text may still contain a
            // path separator.
            if (text != null)
            {
                //http://en.wikipedia.org/wiki/Path_%28computing%29
                text = text.Replace("/", string.Empty);
                text = text.Replace(":", string.Empty);
                text = text.Replace(@"*", string.Empty);
                text = text.Replace(@"?", string.Empty);
                text = text.Replace("\"", string.Empty);
                text = text.Replace("<", string.Empty);
                text = text.Replace(">", string.Empty);
                text = text.Replace("|", string.Empty);

                //http://support.microsoft.com/kb/177506/
                text = text.Replace("~", string.Empty);
                text = text.Replace("#", string.Empty);
                text = text.Replace("%", string.Empty);
                text = text.Replace("{", string.Empty);
                text = text.Replace("}", string.Empty);
            }
            return text;
        }

        /// <summary>
        /// Determines if the file is locked
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>True, if the file is locked, otherwise false.</returns>
        public static bool IsFileLocked(string fileName)
        {
            try
            {
                FileStream fs = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
                fs.Close();
            }
            catch (IOException ex)
            {
                // The low 16 bits of the HRESULT hold the Win32 error code, e.g. 0x80070020 &
                // 0xFFFF gives 32.
                int errorCode = System.Runtime.InteropServices.Marshal.GetHRForException(ex) & ((1 << 16) - 1);
                //ERROR_SHARING_VIOLATION = 32
                //ERROR_LOCK_VIOLATION = 33
                if (errorCode == 32 || errorCode == 33)
                {
                    return true;
                }
            }
            // Missing files and other IO errors, except sharing and lock violations, report false;
            // non-IO exceptions such as access denied propagate.
            return false;
        }

        /// <summary>
        /// Sealed class to store all the file names that could be saved in the model.
        /// </summary>
        public sealed class ModelFileNames
        {
            #region Public fields

            //Folder names
            /// <summary>
            /// Actions folder name
            /// </summary>
            public const string ActionsFolderName = "Actions";
            /// <summary>
            /// Attached files folder name
            /// </summary>
            public const string AttachedFilesFolderName = "Files";
            /// <summary>
            /// Artifacts folder name
            /// </summary>
            public const string PrireNorArtifactsFolderName = "PrireNorArtifacts";
            /// <summary>
            /// CADI folder name
            /// </summary>
            public const string CADIFolderName = "CADI";
            /// <summary>
            /// Custom artifact definitions images folder name
            /// </summary>
            public const string CustomArtifactTypesImagesFolder = "CustomArtifactDefinitionsImages";
            /// <summary>
            /// Default user folder name
            /// </summary>
            public const string DefaultUserFolderName = "Default";
            /// <summary>
            /// Documentation folder name
            /// </summary>
            public const string DocumentationFolderName = "Documentation";
            /// <summary>
            /// Header footer images folder name
            /// </summary>
            public const string HeaderFooterImagesFolderName = "ImagesHeaderFooter";
            /// <summary>
            /// Image artifact images folder name
            /// </summary>
            public const string ImageArtifactImagesFolderName = "ImageArtifactImages";
            /// <summary>
            /// Users folder name
            /// </summary>
            public const string UsersFolderName = "Users";
            /// <summary>
            /// The folder is used to store the "Expanded" BPM file in the latest version format.
            /// </summary>
            public const string TempModelFilesFolder = "Tmp";


            //Filenames
            /// <summary>
            /// Presentation actions file name
            /// </summary>
            public const string ActionsFileName = "Actions.xml";
            /// <summary>
            /// Model info file name
            /// </summary>
            public const string BPMModelInfoFileName = "ModelInfo.xml";
            /// <summary>
            /// Categories file name
            /// </summary>
            public const string CategoriesFileName = "Categories.xml";
            /// <summary>
            /// Custom artifact types file name
            /// </summary>
            public const string CustomArtifactTypesFile = "CustomArtifactDefinitions.xml";
            /// <summary>
            /// Diagram file name
            /// </summary>
            public const string DiagramFileName = "Diagram.xml";
            /// <summary>
            /// Documentation settings file name
            /// </summary>
            public const string DocumentationSettingsFileName = "DocumentationSettings.xml";
            /// <summary>
            /// Extended attribute values file name
            /// </summary>
            public const string ExtendedAttributeValuesFileName = "ExtendedAttributeValues.xml";
            /// <summary>
            /// Notification file name
            /// </summary>
            public const string NotificationsFileName = "Notifications.json";
            /// <summary>
            /// Participants file name
            /// </summary>
            public const string ParticipantsFileName = "Participants.xml";
            /// <summary>
            /// Preferences file name
            /// </summary>
            public const string PreferencesBppFileName = "Preferences.bpp";
            /// <summary>
            /// Printing preferences file name
            /// </summary>
            public const string PrintingPreferencesFileName = "PrintingPreferences.xml";
            /// <summary>
            /// Thumbnail file name
            /// </summary>
            public const string ThumbnailFileName = "Thumbnail.png";
            /// <summary>
            /// User comments file name
            /// </summary>
            public const string UserCommentsFileName = "Comments.xml";
            /// <summary>
            /// User info file name
            /// </summary>
            public const string UserInfoFileName = "UserInfo.xml";
            /// <summary>
            /// User preferences file name
            /// </summary>
            public const string UserPreferencesFileName = "UserPreferences.xml";
            /// <summary>
            /// Watermark image file name
            /// </summary>
            public const string WatermarkImageFileName = "Watermark.png";


            //Filename extensions
            /// <summary>
            /// Attribute order file extension
            /// </summary>
            public const string AttributeOrderFileExtension = ".order";
            /// <summary>
            /// BPM model extension
            /// </summary>
            public const string BPMModelExtension = ".bpm";
            /// <summary>
            /// Collaboration model extension
            /// </summary>
            public const string CollaborationModelExtension = ".bpmc";
            /// <summary>
            /// Diagram file extension
            /// </summary>
            public const string DiagramFileExtension = ".diag";
            /// <summary>
            /// Diagram lock file extension
            /// </summary>
            public const string DiagramLockFileExtension = ".lock";

            #endregion
        }
    }
}
