/*
 * Reads and writes process models kept either as one zip archive or, when IsInCollaboration is
 * set, as a shared folder next to a ModelInfo.xml entry file. Loading unpacks or copies content
 * into the model's temp folder. It then rebuilds performers, categories, custom artifact types,
 * extended attributes, diagrams, users, comments and preferences from there. Saving runs the other
 * way: each part is written to the temp folder and mirrored to the shared folder in collaboration,
 * while archive models are zipped from a fresh staging folder over model.Path. Each diagram is its
 * own .diag zip holding an XPDL Diagram.xml plus actions, images and attribute values. Format 3
 * models pass through the previous manager in both directions, and
 * IsLoadingFromOrPersistingToPreviousVersion suppresses several shared-folder copies during that
 * conversion.
 */
namespace PrireNor.PM.Persistence.Providers
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Security.AccessControl;
    using System.Text;

    using ICSharpCode.SharpZipLib.Zip;
    using System.Xml;

    using PrireNor.PM.BusinessEntities;
    using PrireNor.PM.BusinessEntities.Actions;
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.BusinessEntities.Common;
    using PrireNor.PM.BusinessEntities.Documentation;
    using PrireNor.PM.BusinessEntities.Interfaces;
    using PrireNor.PM.BusinessEntities.User;
    using PrireNor.PM.BusinessEntities.Util;
    using PrireNor.PM.BusinessEntities.XPDL22;
    using Prirenor.PM.BusinessEntities.PAF;
    using PrireNor.PM.Persistence.Interop.XPDL;
    using PrireNor.PM.Persistence.DiagramInterchange;
    using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters;
    using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping;

    using DiagramModelV3 = PrireNor.PM.BusinessEntities.BackwardCompatibility.DiagramModelV3;
    using BusinessProcessDiagram = PrireNor.PM.BusinessEntities.BPMN.BusinessProcessDiagram;
    using ElementType = PrireNor.PM.BusinessEntities.BPMN20.ElementType;
    using Category = PrireNor.PM.BusinessEntities.User.Category;

    /// <summary>
    /// Persistence manager required to persist in files system
    /// </summary>
    public class FileSystemPersistenceManagerV4 : BasePersistenceManager
    {
        /// <summary>
        /// Creates a new instance of the FileSystemPersistenceManagerV4 class.
        /// </summary>
        public FileSystemPersistenceManagerV4()
        {
            // ExtendedAttributePersistenceManager reads attribute definition files for
            // LoadExtendedAttribute. It also links each definition to the model's element type
            // list after a load.
            this.ExtendedAttributePersistenceManager = new ExtendedAttributePersistenceManagerV4();

            // The zip library's default code page is a static setting, so forcing it to 437 here
            // affects every later zip operation in the process, not just this instance. 437 is the
            // code page the zip format assumes for entry names. The switch happens only when the
            // current culture reports OEM code page 1.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage == 1)
            {
                ICSharpCode.SharpZipLib.Zip.ZipConstants.DefaultCodePage = 437;
            }
        }

        #region Properties

        /// <summary>
        /// A new version 3 manager is built on every access. It gets this instance's
        /// ApplicationType, CustomArtifactTypeManager and UserManager. Two successive reads return
        /// different objects, so state kept by one is not seen by the next. The getter always
        /// returns FileSystemPersistenceManagerV3, which is why later casts to that type hold.
        /// </summary>
        protected override IModelPersistenceManager<DiagramModelV3, PrireNor.PM.BusinessEntities.BPMN.ElementType> PreviousPersistenceManager
        {
            get
            {
                return new BackwardCompatibility.FileSystemPersistenceManagerV3
                {
                    ApplicationType = this.ApplicationType,
                    CustomArtifactTypeManager = this.CustomArtifactTypeManager,
                    UserManager = this.UserManager
                };
            }
        }

        /// <summary>
        /// PersistModelInfo stamps this value into ModelInfo.FilePersistenceVersion on every save.
        /// </summary>
        public override int SupportedPersistenceVersion
        {
            get
            {
                return 4;
            }
        }

        #endregion Properties

        #region Protected methods

        /// <summary>
        /// Rebuilds a format 4 model, and the order of the loaders matters. Custom artifact types
        /// come before extended attributes so their element type entries exist when order files are
        /// matched. Performers, attributes and artifact types come before diagrams, because the
        /// XPDL adapter in LoadDiagramFromTempFile resolves against them. Diagrams come before call
        /// activity references and documentation settings, which look ids up in model.Diagrams.
        /// </summary>
        protected override DiagramModel LoadModel(DiagramModel model)
        {
            string tempModelFolderPath = model.GetTempPath();
            string modelFolderPath = Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path));
            if (Directory.Exists(tempModelFolderPath))
            {
                // The temp folder is wiped so files from an earlier session cannot mix with the
                // content about to be unpacked.
                Directory.Delete(tempModelFolderPath, true);
            }

            if (!model.ModelInfo.IsInCollaboration)
            {
                // Extract the model file into the temp folder
                PersistenceUtil.CopyFileRetry(model.Path, tempModelFolderPath + ".zip");
                // The model is copied to "<temp>.zip" and that copy is unpacked into the temp
                // folder, then deleted by ExtractZipFile. For a model at C:\m\Sales.bpm with temp
                // folder T, the archive is read from T.zip into T, and the user's file is opened
                // only for the copy.
                this.ExtractZipFile(tempModelFolderPath + ".zip", tempModelFolderPath, true);
            }
            else
            {
                if (!Directory.Exists(tempModelFolderPath))
                {
                    Directory.CreateDirectory(tempModelFolderPath);
                }

                // In collaboration, model.Path is the entry file itself: LoadModelInfo parses it
                // directly as ModelInfo XML. Here it is stored in the temp folder as
                // ModelInfo.xml. The per-part loaders below read everything else straight from the
                // shared folder.
                File.Copy(model.Path, Path.Combine(model.GetTempPath(), "ModelInfo.xml"), true);
            }

            string preferencesFilePath = Path.Combine(tempModelFolderPath, "Preferences.bpp");
            // Preferences.bpp is dropped from the unpacked content; Persist writes it again into
            // every archive it builds.
            if (File.Exists(preferencesFilePath))
            {
                File.Delete(preferencesFilePath);
            }

            this.LoadPerformers(model);
            this.LoadCategories(model);
            this.LoadCustomArtifactsTypesDefinitions(model);

            // Each custom artifact type gets an element type entry keyed by its Id. This lets
            // ModelArtifact attributes and "ModelArtifact_<id>.order" files attach to it. The
            // Contains check keeps a type from being added twice.
            foreach (CustomArtifactType customArtifact in model.CustomArtifactTypes)
            {
                if (!model.ExtendedAttributes.ElementTypes.Contains(customArtifact.Id))
                {
                    model.ExtendedAttributes.ElementTypes.Add(new AttributeElementTypeItem<ElementType>(customArtifact.Id));
                }
            }

            this.LoadExtendedAttributes(model);
            this.LoadDiagrams(model);
            // Runs after LoadDiagrams so that references between call activities and other
            // diagrams can be resolved against the fully loaded model.Diagrams.
            DiagramModelV4Mapper.LoadCallActivityReferences(model);

            string usersFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Users, true);
            string defaultUserFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser, true);

            // Copy the users of the collaboration to the local users folder
            if (model.ModelInfo.IsInCollaboration)
            {
                string collabUsersFolderPath = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Users);
                string userCollabFolderPath = PersistenceUtil.GetUserCollaborationFolderPath(model, UserInfo.CurrentUserName, true);
                string userCollabFilePath = Path.Combine(userCollabFolderPath, "UserInfo.xml");

                // Every subfolder of the shared Users folder is named after a user. Each is copied
                // into that user's local folder so LoadUserInfo and LoadComments below can read it
                // locally.
                foreach (string folder in Directory.GetDirectories(collabUsersFolderPath))
                {
                    string userName = Path.GetFileName(folder);
                    string localUserFolderPath = PersistenceUtil.GetUserFolderPath(model, userName, true);
                    PersistenceUtil.CopyFolder(folder, localUserFolderPath);
                }

                // Writes the running user's info into the shared folder on every load, so other
                // participants see this user even before a save.
                this.UserManager.SaveUserInfo(this.UserManager.CurrentUser, userCollabFilePath);
            }

            // Copy the running user preferences to the default user folder
            string historyPath = PersistenceUtil.GetUserFolderPath(model, UserInfo.CurrentUserName, false);
            if (Directory.Exists(historyPath))
            {
                PersistenceUtil.CopyFileRetry(Path.Combine(historyPath, "UserPreferences.xml"), Path.Combine(defaultUserFolderPath, "UserPreferences.xml"));
                PersistenceUtil.CopyFileRetry(Path.Combine(historyPath, "DocumentationSettings.xml"), Path.Combine(defaultUserFolderPath, "DocumentationSettings.xml"));
                PersistenceUtil.CopyFileRetry(Path.Combine(historyPath, "PrintingPreferences.xml"), Path.Combine(defaultUserFolderPath, "PrintingPreferences.xml"));
                PersistenceUtil.CopyFolder(Path.Combine(historyPath, "ImagesHeaderFooter"), Path.Combine(defaultUserFolderPath, "ImagesHeaderFooter"));
            }

            // Users are rebuilt from folders. The "Default" folder is skipped by a
            // case-insensitive comparison because it holds shared preference files, not a person.
            model.Users.Clear();
            foreach (string folder in Directory.GetDirectories(usersFolderPath))
            {
                string userName = Path.GetFileName(folder);
                if (string.Compare(userName, "Default", true) != 0)
                {
                    this.LoadUserInfo(model, userName);
                    this.LoadComments(model, userName);
                }
            }

            this.LoadPrintingPreferences(model);
            this.LoadUserPreferences(model);
            this.LoadDocumentationSettings(model);

            // Models that cannot be saved in their location lose their path
            if (!model.ModelInfo.IsInCollaboration)
            {
                FileInfo fileInfo = new FileInfo(model.Path);
                // The path is cleared so the next save has to ask for a new location. This happens
                // when the file is read-only, marked temporary, locked by another process, or sits
                // under the internet cache or local application data folder. The folder tests are
                // case-insensitive prefix matches on the lowercased paths.
                if ((fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly
                    || (fileInfo.Attributes & FileAttributes.Temporary) == FileAttributes.Temporary
                    || PersistenceUtil.IsFileLocked(model.Path)
                    || model.Path.ToLower().StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache).ToLower())
                    || model.Path.ToLower().StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).ToLower()))
                {
                    model.Path = string.Empty;
                }
            }

            return model;
        }

        /// <summary>
        /// Opens a format 3 model and rewrites it in memory and on disk in the format 4 temp
        /// layout. The previous manager loads it first. The mapper then copies it into this model,
        /// and the format 4 temp folder is rebuilt from scratch. The old manager's temp files are
        /// removed in the finally block whether or not the conversion succeeds.
        /// </summary>
        protected override DiagramModel LoadModelFromPreviousVersion(DiagramModel model)
        {
            DiagramModelV3 oldModel = new DiagramModelV3();
            oldModel.Name = model.Name;
            oldModel.Path = model.Path;
            // ModelInfo is taken from the old format before the full load, so the converted model
            // keeps the original collaboration flag and metadata.
            model.ModelInfo.CopyFrom(this.PreviousPersistenceManager.LoadModelInfo(oldModel));

            oldModel = this.PreviousPersistenceManager.Load(oldModel);
            if (oldModel == null)
            {
                // The previous manager signals failure with null, which is turned into an
                // exception here so callers do not continue with an empty model.
                throw new ApplicationException("Error loading a model with a previous version of persistence.");
            }

            try
            {
                // Action contents that point into the old actions folder are rewritten to the new
                // folder before the mapper copies them, so the mapped actions already hold format
                // 4 paths.
                this.UpdatePathPresentationActions(model, oldModel);
                DiagramModelV4Mapper.CopyFromDiagramModelV3(model, oldModel);

                string tempModelFolderPath = model.GetTempPath();
                if (Directory.Exists(tempModelFolderPath))
                {
                    Directory.Delete(tempModelFolderPath, true);
                }

                System.Threading.Thread.Sleep(50);
                // The temp folder is recreated empty so the format 4 layout below starts from
                // nothing. The short sleep before it separates the recursive delete from the
                // re-creation of the same folder.
                Directory.CreateDirectory(tempModelFolderPath);

                string modelInfoFilePath = Path.Combine(tempModelFolderPath, "ModelInfo.xml");
                // Writes ModelInfo.xml directly into the new temp folder. Persist later copies
                // this file into the archive as its ModelInfo.xml.
                PersistenceUtil.SerializeToXml(model.ModelInfo, modelInfoFilePath);

                this.PersistPerformers(model);
                this.PersistExtendedAttributes(model);
                this.PersistCustomArtifactsDefinitions(model);

                foreach (Collaboration diagram in model.Diagrams)
                {
                    // For each diagram, copies the thumbnail, images, attachments and actions from
                    // the old temp layout and writes attribute values into the new diagram folder.
                    this.LoadDiagramFilesToTemp(model, diagram, oldModel);
                }

                // Copy users
                string oldUsersFolderPath = BackwardCompatibility.PersistenceUtil.GetFolderPath(oldModel, BackwardCompatibility.ModelerSpecialFolder.Users);
                string usersFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Users);
                PersistenceUtil.CopyFolder(oldUsersFolderPath, usersFolderPath);

                // Copy temp files and update the user pictures
                string oldTempFilesFolderPath = BackwardCompatibility.PersistenceUtil.GetFolderPath(oldModel, BackwardCompatibility.ModelerSpecialFolder.TempModelFiles);
                string tempFilesFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.TempModelFiles);
                PersistenceUtil.CopyFolder(oldTempFilesFolderPath, tempFilesFolderPath);

                // The TempModelFiles folder was just copied, so each user's picture path is
                // re-pointed there, keeping only the file name. For example, "<old temp>\a1.png"
                // becomes "<new temp files>\a1.png".
                foreach (UserInfo user in model.Users)
                {
                    string pictureFileName = Path.GetFileName(user.PicturePath);
                    user.PicturePath = Path.Combine(tempFilesFolderPath, pictureFileName);
                }

                // Loaded last because it drops settings for diagrams, processes and elements that
                // cannot be found in the converted model.Diagrams.
                this.LoadDocumentationSettings(model);
            }
            catch
            {
                throw;
            }
            finally
            {
                // Clears the old manager's temp files on success and on failure alike. Each access
                // to PreviousPersistenceManager yields a new instance, so this call works only
                // from oldModel's paths.
                this.PreviousPersistenceManager.DeleteTempFiles(oldModel);
            }

            return model;
        }

        /// <summary>
        /// Saves the model in format 3. The model is mapped into a DiagramModelV3, and the format 3
        /// temp layout is built from the format 4 temp folder. The previous manager then writes the
        /// final file. A null model does nothing. The old temp folder is removed in the finally
        /// block whatever the outcome.
        /// </summary>
        protected override void PersistInPreviousVersion(DiagramModel model, int persistenceVersion)
        {
            if (model != null)
            {
                DiagramModelV3 oldModel = new DiagramModelV3();
                oldModel.Name = model.Name;
                oldModel.Path = model.Path;
                string tempModelFolderPath = model.GetTempPath();
                string oldTempModelFolderPath = oldModel.GetTempPath();

                try
                {
                    // Presentation action paths are rebased before the mapper copies the actions
                    // into the old model.
                    this.UpdatePathPresentationActionsToOldVersion(model);
                    DiagramModelV4Mapper.CopyToDiagramModelV3(model, oldModel);

                    // The old temp folder is emptied and recreated, so stale diagram folders from
                    // an earlier conversion cannot end up in the saved file.
                    if (Directory.Exists(oldTempModelFolderPath))
                    {
                        Directory.Delete(oldTempModelFolderPath, true);
                    }

                    Directory.CreateDirectory(oldTempModelFolderPath);

                    foreach (BusinessProcessDiagram businessProcessDiagram in oldModel.Diagrams)
                    {
                        this.PersistDiagramFilesInPreviousVersionToTemp(oldModel, businessProcessDiagram, model);
                    }

                    // Writes the current preferences to the Default and running-user folders, so
                    // the Users folder copied next carries them into the old layout.
                    this.PersistUserPreferences(model);

                    // Copy users
                    string usersFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Users);
                    string oldUsersFolderPath = BackwardCompatibility.PersistenceUtil.GetFolderPath(oldModel, BackwardCompatibility.ModelerSpecialFolder.Users);
                    PersistenceUtil.CopyFolder(usersFolderPath, oldUsersFolderPath);

                    // The cast holds because the getter only ever builds a
                    // FileSystemPersistenceManagerV3.
                    BackwardCompatibility.FileSystemPersistenceManagerV3 previousManager = (BackwardCompatibility.FileSystemPersistenceManagerV3)this.PreviousPersistenceManager;
                    previousManager.LoadDocumentationSettings(oldModel);

                    // Performers are persisted only in the temp folder
                    bool isInCollaboration = oldModel.ModelInfo.IsInCollaboration;
                    oldModel.ModelInfo.IsInCollaboration = false;
                    previousManager.PersistPerformers(oldModel);
                    oldModel.ModelInfo.IsInCollaboration = isInCollaboration;

                    // A fresh previous-version manager performs the actual write of the format 3
                    // file.
                    this.PreviousPersistenceManager.Persist(oldModel, persistenceVersion);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (Directory.Exists(oldTempModelFolderPath))
                    {
                        Directory.Delete(oldTempModelFolderPath, true);
                    }
                }
            }
        }

        #endregion Protected methods

        #region Public methods

        /// <summary>
        /// Best effort: a failure to delete the temp folder, for example because a file is still
        /// open, is swallowed and the folder stays behind.
        /// </summary>
        public override void DeleteTempFiles(DiagramModel model)
        {
            string tempModelFolderName = model.GetTempPath();
            if (Directory.Exists(tempModelFolderName))
            {
                try
                {
                    // Delete temp folder.
                    Directory.Delete(tempModelFolderName, true);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Each subfolder name under the collaboration Users folder is taken as a user name and its
        /// comments are loaded. The per-user collections returned are not kept here; LoadComments
        /// stores them in model.UserComments.
        /// </summary>
        public override void LoadComments(DiagramModel model)
        {
            if (model != null)
            {
                string tempUsersFolderName = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Users, true);
                DirectoryInfo usersTempFolder = new DirectoryInfo(tempUsersFolderName);
                DirectoryInfo[] userFolders = usersTempFolder.GetDirectories();
                foreach (DirectoryInfo userFolder in userFolders)
                {
                    LoadComments(model, userFolder.Name);
                }
            }
        }

        /// <summary>
        /// Loads one user's comments and stores them under the lowercased user name, replacing any
        /// earlier entry. In collaboration, the shared Comments.xml is copied over the local one
        /// first. If the shared file is missing, null is returned without reading the local file.
        /// Despite the .xml name, the file holds JSON, written by SerializeToJson in
        /// PersistComments. Null is also returned for a missing or empty local file, and
        /// model.UserComments is then left unchanged.
        /// </summary>
        public override CommentCollection LoadComments(DiagramModel model, string userName)
        {
            userName = userName.ToLower();
            string userTempFolderName = PersistenceUtil.GetUserFolderPath(model, userName, true);
            string commentsLocaltFileName = Path.Combine(userTempFolderName, "Comments.xml");
            if (model.ModelInfo.IsInCollaboration)
            {
                string userTempCollabFolderName = PersistenceUtil.GetUserCollaborationFolderPath(model, userName, true);
                string commentsCollabFileName = Path.Combine(userTempCollabFolderName, "Comments.xml");
                if (!File.Exists(commentsCollabFileName))
                {
                    return null;
                }

                PersistenceUtil.CopyFileRetry(commentsCollabFileName, commentsLocaltFileName);
            }

            if (!File.Exists(commentsLocaltFileName))
            {
                return null;
            }

            CommentCollection comments = PersistenceUtil.DeserializeFromJSon<CommentCollection>(commentsLocaltFileName);
            if (comments == null)
            {
                return null;
            }

            if (model.UserComments.ContainsKey(userName))
            {
                model.UserComments[userName] = comments;
            }
            else
            {
                model.UserComments.Add(userName, comments);
            }

            return comments;
        }

        /// <summary>
        /// Loads one diagram by id from "&lt;temp&gt;/&lt;id&gt;.diag". For archive models that
        /// file was unpacked from the model zip. In collaboration it is first copied from the
        /// shared folder. ExtractZipFile deletes the .diag after unpacking it, and the finally
        /// block removes the collaboration copy if it is still there. The diagram's working folder
        /// is wiped before extraction, so files left from an earlier load cannot survive into this
        /// one.
        /// </summary>
        public override Collaboration LoadDiagram(DiagramModel model, Guid diagramId)
        {
            string tempDiagramFileName = Path.Combine(model.GetTempPath(), diagramId.ToString() + ".diag");
            string diagramTempFolderPath = PersistenceUtil.GetFolderPath(model, diagramId, ModelerSpecialFolder.Diagram);

            try
            {
                if (Directory.Exists(diagramTempFolderPath))
                {
                    Directory.Delete(diagramTempFolderPath, true);
                }

                if (model.ModelInfo.IsInCollaboration)
                {
                    string diagramFileName = Path.Combine(model.GetTempPath(), diagramId.ToString() + ".diag");
                    diagramFileName = PersistenceUtil.GetCollaborationDiagramFilePath(model, diagramId);
                    PersistenceUtil.CopyFileRetry(diagramFileName, tempDiagramFileName);
                }

                Collaboration loadedDiagram = null;
                try
                {
                    // Any failure while unpacking or parsing is taken to mean an older file
                    // format, and the diagram is loaded again through the format 3 manager by id.
                    loadedDiagram = this.LoadDiagramFromTempFile(model, tempDiagramFileName, diagramTempFolderPath);
                }
                catch
                {
                    //Load diagram using previous persistence version
                    return this.LoadDiagramFromPreviousVersion(model, diagramId, null);
                }

                // Actions, image artifact pictures and attribute values are read from the unpacked
                // diagram folder. ChangeAttributeValuesContent receives that same folder once the
                // values are in the model.
                this.LoadPresentationActions(model, loadedDiagram, diagramTempFolderPath);
                this.LoadImageArtifactImages(model, loadedDiagram, Path.Combine(diagramTempFolderPath, "ImageArtifactImages"));
                this.LoadExtendedAttributesValues(model, loadedDiagram, diagramTempFolderPath);
                PersistenceUtil.ChangeAttributeValuesContent(model, loadedDiagram, diagramTempFolderPath);

                // Add bpmn diagram into model's diagram collection.
                model.Diagrams[loadedDiagram.Id] = loadedDiagram;

                // Called after the diagram is placed in model.Diagrams, because
                // LoadDiagramLockInfo looks the diagram up there by id.
                this.LoadDiagramLockInfo(model, diagramId);
                return loadedDiagram;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (model.ModelInfo.IsInCollaboration)
                {
                    if (File.Exists(tempDiagramFileName))
                    {
                        File.Delete(tempDiagramFileName);
                    }
                }
            }
        }

        /// <summary>
        /// Imports a diagram from any .diag path and returns null if the file does not exist. The
        /// file is copied under a random name in the system temp folder and unpacked into a new
        /// temp folder. The result is copied into the model's own diagram folder, keyed by the id
        /// read from the file. A diagram already in the model with the same id is replaced. Both
        /// temporary items are deleted in the finally block.
        /// </summary>
        public override Collaboration LoadDiagram(DiagramModel model, string diagramFileName)
        {
            if (!File.Exists(diagramFileName))
            {
                return null;
            }

            string diagramTempFolderPath = PersistenceUtil.GetNewTempFolder();
            string tempDiagramFileName = Path.Combine(Path.GetTempPath(), string.Format("{0}.diag", Guid.NewGuid().ToString()));

            try
            {
                PersistenceUtil.CopyFileRetry(diagramFileName, tempDiagramFileName);

                Collaboration loadedDiagram = null;
                try
                {
                    loadedDiagram = this.LoadDiagramFromTempFile(model, tempDiagramFileName, diagramTempFolderPath);
                }
                catch
                {
                    // Load diagram using previous persistence version
                    return this.LoadDiagramFromPreviousVersion(model, null, diagramFileName);
                }

                // The working folder is derived from the id found inside the file, not from the
                // file name. Importing "copy.diag" whose content has id G therefore fills the
                // folder for G.
                string localDiagramFolderPath = PersistenceUtil.GetFolderPath(model, loadedDiagram.Id, ModelerSpecialFolder.Diagram, true);
                PersistenceUtil.CopyFolder(diagramTempFolderPath, localDiagramFolderPath);
                this.LoadPresentationActions(model, loadedDiagram, localDiagramFolderPath);
                this.LoadImageArtifactImages(model, loadedDiagram, Path.Combine(localDiagramFolderPath, "ImageArtifactImages"));
                this.LoadExtendedAttributesValues(model, loadedDiagram, localDiagramFolderPath);
                PersistenceUtil.ChangeAttributeValuesContent(model, loadedDiagram, localDiagramFolderPath);

                // Add bpmn diagram into model's diagram collection.
                model.Diagrams[loadedDiagram.Id] = loadedDiagram;
                this.LoadDiagramLockInfo(model, loadedDiagram.Id);
                return loadedDiagram;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (File.Exists(tempDiagramFileName))
                {
                    File.Delete(tempDiagramFileName);
                }

                if (Directory.Exists(diagramTempFolderPath))
                {
                    Directory.Delete(diagramTempFolderPath, true);
                }
            }
        }

        /// <summary>
        /// Returns null unless the diagram is loaded, the model is in collaboration and a .lock
        /// file exists. The lock text is parsed into the diagram's own LockInfo object, which is
        /// also what gets returned.
        /// </summary>
        public override LockInfo LoadDiagramLockInfo(DiagramModel model, Guid diagramId)
        {
            Collaboration diagram = model.Diagrams[diagramId];
            if (diagram != null && model.ModelInfo.IsInCollaboration)
            {
                string lockFilePath = PersistenceUtil.GetCollaborationDiagramLockFilePath(model, diagramId);
                if (File.Exists(lockFilePath))
                {
                    using (StreamReader reader = new StreamReader(lockFilePath))
                    {
                        diagram.LockInfo.LoadFromString(reader.ReadToEnd());
                        return diagram.LockInfo;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Loads one attribute definition from "&lt;id&gt;.xml" in the local Documentation folder.
        /// In collaboration, the shared copy replaces the local one first and is expected to exist
        /// there. A loaded definition replaces an existing one with the same id at the same list
        /// position, or is appended. It is then linked to the model's element types.
        /// </summary>
        public override ExtendedAttribute<ElementType> LoadExtendedAttribute(DiagramModel model, Guid extendedAttributeId)
        {
            string extendedAttributeFile = string.Format("{0}.xml", extendedAttributeId.ToString());
            string localAttributeFile = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation), extendedAttributeFile);

            if (model.ModelInfo.IsInCollaboration)
            {
                string collabAttributeFile = Path.Combine(PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Documentation), extendedAttributeFile);
                if (File.Exists(localAttributeFile))
                {
                    File.Delete(localAttributeFile);
                }

                File.Copy(collabAttributeFile, localAttributeFile);
            }

            if (!File.Exists(localAttributeFile))
            {
                return null;
            }

            ExtendedAttribute<ElementType> attribute = this.ExtendedAttributePersistenceManager.LoadExtendedAttribute(localAttributeFile);
            ExtendedAttribute<ElementType> localAttribute = model.ExtendedAttributes.Definitions[extendedAttributeId];
            if (localAttribute == null)
            {
                model.ExtendedAttributes.Definitions.Add(attribute);
            }
            else
            {
                int index = model.ExtendedAttributes.Definitions.IndexOf(localAttribute);
                model.ExtendedAttributes.Definitions[index] = attribute;
            }

            this.ExtendedAttributePersistenceManager.UpdateExtendedAttributeElementTypes(attribute, model.ExtendedAttributes.ElementTypes);
            return attribute;
        }

        /// <summary>
        /// Order files are named per element type. A ModelArtifact order for custom type G is
        /// "ModelArtifact_G.order", and for that type CustomArtifactTypeId must have a value. Any
        /// other type uses its enum name, for example "Participant.order". In collaboration, a
        /// missing shared file yields null without looking at the local one.
        /// </summary>
        public override ExtendedAttributeOrder<ElementType> LoadExtendedAttributeOrder(DiagramModel model, AttributeElementTypeItem<ElementType> elementTypeItem)
        {
            string orderFile = (elementTypeItem.ElementType == ElementType.ModelArtifact ? string.Format("{0}_{1}.order", elementTypeItem.ElementType.ToString(), elementTypeItem.CustomArtifactTypeId.Value.ToString()) : string.Format("{0}.order", elementTypeItem.ElementType.ToString()));
            string localOrderFile = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation), orderFile);

            if (model.ModelInfo.IsInCollaboration)
            {
                string collabOrderFile = Path.Combine(PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Documentation), orderFile);
                if (!File.Exists(collabOrderFile))
                {
                    return null;
                }

                if (File.Exists(localOrderFile))
                {
                    File.Delete(localOrderFile);
                }

                File.Copy(collabOrderFile, localOrderFile);
            }

            if (!File.Exists(localOrderFile))
            {
                return null;
            }

            return this.LoadExtendedAttributeOrderFile(model, localOrderFile);
        }

        /// <summary>
        /// Reads every GUID-named .xml file in the Documentation folder, shared in collaboration
        /// and local otherwise, as an attribute definition. Files with other names are ignored. The
        /// local folder is created even when the shared one is the source.
        /// </summary>
        public override ExtendedAttributeCollection<ElementType> LoadExtendedAttributes(DiagramModel model)
        {
            string localDocumentationFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation);
            if (!Directory.Exists(localDocumentationFolderPath))
            {
                Directory.CreateDirectory(localDocumentationFolderPath);
            }

            string currentFolder = localDocumentationFolderPath;

            if (model.ModelInfo.IsInCollaboration)
            {
                currentFolder = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Documentation);
            }

            ExtendedAttributeCollection<ElementType> attributes = new ExtendedAttributeCollection<ElementType>();
            DirectoryInfo docDirectory = new DirectoryInfo(currentFolder);

            if (docDirectory.Exists)
            {
                FileInfo[] extendedAttributesFiles = docDirectory.GetFiles("*.xml");
                foreach (FileInfo file in extendedAttributesFiles)
                {
                    string filename = Path.GetFileNameWithoutExtension(file.FullName);
                    if (StringUtil.IsGuid(filename))
                    {
                        // LoadExtendedAttribute also inserts each definition into the model as it
                        // goes. The collected list is kept separately so the model's list can be
                        // replaced wholesale below.
                        attributes.Add(this.LoadExtendedAttribute(model, new Guid(filename)));
                    }
                }
            }

            // Replacing the definitions with the collected list drops any definition whose file no
            // longer exists on disk. The list order follows the order of the directory listing.
            model.ExtendedAttributes.Definitions.Clear();
            model.ExtendedAttributes.Definitions.AddRange(attributes);
            attributes.Clear();

            foreach (ExtendedAttribute<ElementType> attribute in model.ExtendedAttributes.Definitions)
            {
                this.ExtendedAttributePersistenceManager.UpdateExtendedAttributeElementTypes(attribute, model.ExtendedAttributes.ElementTypes);
            }

            // Orders are loaded after all definitions are in place, because each order file lists
            // attribute ids that are resolved against model.ExtendedAttributes.Definitions.
            this.LoadExtendedAttributesOrder(model);
            return model.ExtendedAttributes.Definitions;
        }

        /// <summary>
        /// Finds the model's metadata in three attempts, each swallowing its own errors. First,
        /// model.Path parsed as plain ModelInfo XML means a collaboration entry file. Second, a zip
        /// containing ModelInfo.xml means an archive model. Otherwise the format 3 manager is
        /// asked.
        /// </summary>
        public override ModelInfo LoadModelInfo(DiagramModel model)
        {
            // First try with the new persistence
            try
            {
                ModelInfo info = PersistenceUtil.DeserializeFromXml<ModelInfo>(model.Path);
                // A file that parses directly as ModelInfo is by definition a collaboration entry
                // file, so the flag is set here regardless of what the file says.
                info.IsInCollaboration = true;
                return info;
            }
            catch
            {
            }

            // If the previous try fails, try to load the model using the previous version of the persistence.
            string tempModelFolderPath = PersistenceUtil.GetNewTempFolder();
            FastZip zip;

            // Second try with zip persistence
            try
            {
                zip = new FastZip();
                // The third argument is a name filter, so only ModelInfo.xml is unpacked rather
                // than the whole archive. The temp folder is deleted in the finally block whether
                // or not it is found.
                zip.ExtractZip(model.Path, tempModelFolderPath, "ModelInfo.xml");
                string[] files = Directory.GetFiles(tempModelFolderPath);
                foreach (string file in files)
                {
                    // Exact, case-sensitive match on the file name. An archive whose entry differs
                    // only in case falls through to the format 3 attempt.
                    if (string.Compare(Path.GetFileName(file), "ModelInfo.xml") == 0)
                    {
                        ModelInfo info = PersistenceUtil.DeserializeFromXml<ModelInfo>(file);
                        info.IsInCollaboration = false;
                        return info;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (Directory.Exists(tempModelFolderPath))
                {
                    Directory.Delete(tempModelFolderPath, true);
                }
            }

            // Third try with zip persistence (previous version)
            DiagramModelV3 modelInPreviousVersion = new DiagramModelV3();
            modelInPreviousVersion.Name = model.Name;
            modelInPreviousVersion.Path = model.Path;

            return this.PreviousPersistenceManager.LoadModelInfo(modelInPreviousVersion);
        }

        /// <summary>
        /// Replaces model.Performers with the performers read from the Participants file. In
        /// collaboration, the shared file overwrites the local one when it exists. The adapter
        /// turns the XPDL Participants element into ResourceRole objects. With no file, the model
        /// ends with an empty performer list.
        /// </summary>
        public override List<ResourceRole> LoadPerformers(DiagramModel model)
        {
            string tempModelFolderPath = model.GetTempPath();
            string localPerformersFilePath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Participants);
            List<ResourceRole> performers = new List<ResourceRole>();
            if (!Directory.Exists(tempModelFolderPath))
            {
                Directory.CreateDirectory(tempModelFolderPath);
            }

            if (model.ModelInfo.IsInCollaboration)
            {
                string performersCollabFilePath = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Participants);
                if (File.Exists(performersCollabFilePath))
                {
                    File.Copy(performersCollabFilePath, localPerformersFilePath, true);
                }
            }

            PerformerAdapter adapter = new PerformerAdapter(new ElementIdAdapter());

            if (File.Exists(localPerformersFilePath))
            {
                performers = adapter.LoadList(PersistenceUtil.DeserializeFromXml<Participants>(localPerformersFilePath));
            }

            model.Performers.Clear();
            model.Performers.AddRange(performers);

            return performers;
        }

        /// <summary>
        /// Replaces the comment categories only when the file holds at least one category. A
        /// missing or empty file leaves the model's existing categories in place. Returns
        /// model.CommentCategories itself, or null for a null model. In collaboration, the shared
        /// file overwrites the local one first.
        /// </summary>
        public override List<Category> LoadCategories(DiagramModel model)
        {
            List<Category> comments = null;
            if (model != null)
            {
                string tempFolder = model.GetTempPath();
                string localCategoriesFilePath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Categories);
                List<Category> categories = null;

                if (!Directory.Exists(tempFolder))
                {
                    Directory.CreateDirectory(tempFolder);
                }

                if (model.ModelInfo.IsInCollaboration)
                {
                    string categoriesCollabFilePath = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Categories);
                    if (File.Exists(categoriesCollabFilePath))
                    {
                        File.Copy(categoriesCollabFilePath, localCategoriesFilePath, true);
                    }
                }

                // For compatibility with other applications that uses XPDL
                BackwardCompatibility.BPMNXPDL21Adapter transformer = new BackwardCompatibility.BPMNXPDL21Adapter(this.ApplicationType);

                if (File.Exists(localCategoriesFilePath))
                {
                    categories = PersistenceUtil.DeserializeFromXml<List<Category>>(localCategoriesFilePath);
                }

                if (categories != null && categories.Count > 0)
                {
                    model.CommentCategories.Clear();
                    model.CommentCategories.AddRange(categories);
                    // The loaded items were already added to the model, so clearing this temporary
                    // list does not remove them.
                    categories.Clear();
                }

                comments = model.CommentCategories;
            }

            return comments;
        }

        /// <summary>
        /// Loads one user into model.Users with a freshly written picture file. The running user
        /// comes from UserManager.CurrentUser, and no file is read for them. Any other user is read
        /// from a local UserInfo.xml, copied from the shared folder first in collaboration. If that
        /// file is missing or fails to parse, the user already in the model is kept. If there is
        /// none either, a placeholder user named userName with display name "No Name" and a stock
        /// picture is created.
        /// </summary>
        public override UserInfo LoadUserInfo(DiagramModel model, string userName)
        {
            bool isCurrentUser = string.Compare(userName, UserInfo.CurrentUserName, true) == 0;
            string localUserFilePath = null;

            // Gets the path
            localUserFilePath = Path.Combine(PersistenceUtil.GetUserFolderPath(model, userName, true), "UserInfo.xml");

            // Retrieve the user file if the model is in a collaboration
            if (!isCurrentUser && model.ModelInfo.IsInCollaboration)
            {
                string userCollabFilePath = PersistenceUtil.GetUserCollaborationFolderPath(model, userName, true);

                // Get the users info file
                string collabUserFilePath = Path.Combine(userCollabFilePath, "UserInfo.xml");
                PersistenceUtil.CopyFileRetry(collabUserFilePath, localUserFilePath);
            }

            // Gets the info to the user
            UserInfo user = null;
            string userPicturePath = null;
            if (isCurrentUser && this.UserManager.CurrentUser != null)
            {
                user = this.UserManager.CurrentUser;
                // The old picture file is deleted because a new file name is generated below on
                // every load.
                if (!string.IsNullOrEmpty(user.PicturePath) && File.Exists(user.PicturePath))
                {
                    File.Delete(user.PicturePath);
                }
            }
            else
            {
                user = model.Users[userName];
                if (user != null && !string.IsNullOrEmpty(user.PicturePath) && File.Exists(user.PicturePath))
                {
                    File.Delete(user.PicturePath);
                }

                if (File.Exists(localUserFilePath))
                {
                    try
                    {
                        user = PersistenceUtil.DeserializeFromXml<UserInfo>(localUserFilePath);
                    }
                    catch
                    {
                    }
                }
            }

            // Create a new picture path for the user
            userPicturePath = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.TempModelFiles), string.Format("{0}.png", Guid.NewGuid().ToString()));

            if (user == null)
            {
                //When the file has been deleted, reset information and send the anonymous properties
                user = new UserInfo();
                user.Name = userName;
                user.DisplayName = "No Name";
                user.Picture = PrireNor.PM.Resources.UI.Controls.Images.User64;
            }

            user.PicturePath = userPicturePath;
            // The existing entry is looked up by the name stored in the loaded UserInfo rather
            // than by userName, and is replaced by the new object.
            UserInfo localUser = model.Users[user.Name];
            if (localUser != null)
            {
                model.Users.Remove(localUser);
            }

            model.Users.Add(user);

            // Save the user picture in the path
            if (!string.IsNullOrEmpty(user.PicturePath))
            {
                PersistenceUtil.PersistBitmap(user.Picture, user.PicturePath);
            }

            return user;
        }

        /// <summary>
        /// Saves the whole model. Each diagram is zipped into a staging folder, and in
        /// collaboration also into the shared folder. Every other part is then written through the
        /// Persist* methods, ModelInfo last. Archive models then gather the local content into the
        /// staging folder, zip it beside the staging folder and copy the zip over model.Path. The
        /// staging folder and zip are deleted in the finally block.
        /// </summary>
        public override void Persist(DiagramModel model)
        {
            if (model != null)
            {
                string tempModelFolderPath = model.GetTempPath();
                string usersFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Users, true);
                string defaultUserFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser, true);
                string modelFolderPath = Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path));
                string tempZipFileNameWithoutExtension = PersistenceUtil.GetNewTempFolder();
                // This path is the temp ModelInfo.xml written by PersistModelInfo; it is what the
                // archive receives as its own ModelInfo.xml.
                string thumbnailPath = Path.Combine(model.GetTempPath(), "ModelInfo.xml");
                FileInfo fileInfo = new FileInfo(model.Path);
                // The zip sits beside the staging folder and takes the model file's extension.
                // With staging folder "X\abc" and model "Sales.bpm", the zip is "X\abc.bpm".
                string tempZipFileName = tempZipFileNameWithoutExtension + fileInfo.Extension;

                try
                {
                    if (model.ModelInfo.IsInCollaboration && !Directory.Exists(modelFolderPath))
                    {
                        Directory.CreateDirectory(modelFolderPath);
                    }

                    foreach (Collaboration diagram in model.Diagrams)
                    {
                        bool addModification = false;

                        // Modification history for changed diagrams: a diagram with no entries, or
                        // whose last entry belongs to another user, gets a new entry. If the
                        // running user's last entry is 10 minutes old or more, a new entry is
                        // added too. If it is younger, only its date is refreshed. For example, an
                        // entry from 4 minutes ago is moved to now; one from 12 minutes ago stays
                        // and a new one follows it.
                        if (diagram.HasChanged)
                        {
                            if (diagram.Modifications.Count > 0)
                            {
                                Modification lastModification = diagram.Modifications[diagram.Modifications.Count - 1];
                                if (string.Compare(lastModification.UserName, UserInfo.CurrentUserName, true) == 0)
                                {
                                    TimeSpan elapsedTime = DateTime.UtcNow - lastModification.Date;
                                    if (elapsedTime.TotalMinutes >= 10)
                                    {
                                        addModification = true;
                                    }
                                    else
                                    {
                                        lastModification.Date = DateTime.UtcNow;
                                    }
                                }
                                else
                                {
                                    addModification = true;
                                }
                            }
                            else
                            {
                                addModification = true;
                            }
                        }

                        if (addModification)
                        {
                            Modification m = new Modification();
                            m.UserName = UserInfo.CurrentUserName;
                            m.Date = DateTime.UtcNow;
                            diagram.Modifications.Add(m);
                        }

                        // This local-time stamp is added for every diagram on each save, changed
                        // or not; the Modifications entries above use UTC.
                        diagram.ModificationDate.Add(DateTime.Now);
                        // Returns "<staging>/<id>.diag". For archive models these files become the
                        // root-level .diag entries that LoadDiagrams finds after unpacking.
                        string diagramFileName = this.GenerateDiagramFile(model, diagram, tempZipFileNameWithoutExtension);
                        if (model.ModelInfo.IsInCollaboration)
                        {
                            string localDiagramFileName = Path.Combine(modelFolderPath, diagram.Id.ToString() + ".diag");
                            string localDiagramLockFileName = Path.Combine(modelFolderPath, diagram.Id.ToString() + ".lock");

                            File.Copy(diagramFileName, localDiagramFileName, true);
                            // A lock file is created only when none exists, with IsLocked set to
                            // false. A lock already held by another participant is therefore never
                            // overwritten by a save.
                            if (!File.Exists(localDiagramLockFileName))
                            {
                                diagram.LockInfo.IsLocked = false;
                                using (StreamWriter writer = new StreamWriter(localDiagramLockFileName))
                                {
                                    writer.Write(diagram.LockInfo.ToString());
                                }
                            }
                        }
                    }

                    // These writers fill the temp, Default and history folders that the archive
                    // branch below copies from. The Default preference files and the Participants
                    // file must exist before the File.Copy calls further down.
                    this.PersistPerformers(model);
                    this.PersistCategories(model);
                    this.PersistExtendedAttributes(model);
                    this.PersistCustomArtifactsDefinitions(model);
                    this.PersistPrintingPreferences(model);
                    this.PersistUserPreferences(model);
                    this.PersistDocumentationSettings(model);
                    this.PersistUserInfo(model);
                    this.PersistComments(model);

                    // Model info should always be saved at the end
                    this.PersistModelInfo(model);

                    // If in collaboration folder users should have been copied to collaboration folder, else copy it to new temp folder.
                    if (model.ModelInfo.IsInCollaboration)
                    {
                        // Copy users from local path to collaboration path
                        string[] folders = Directory.GetDirectories(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Users));
                        if (folders != null && folders.Length > 0)
                        {
                            foreach (string folder in folders)
                            {
                                // The Default folder is compared by full path and skipped. A user
                                // folder is copied to the shared Users folder only when the shared
                                // folder has none for that user, so existing shared user data is
                                // left as is.
                                if (string.Compare(folder, defaultUserFolderPath, true) != 0)
                                {
                                    string userName = Path.GetFileName(folder);
                                    string userFolder = PersistenceUtil.GetUserCollaborationFolderPath(model, userName, false);

                                    if (!Directory.Exists(userFolder))
                                    {
                                        //The user is not in the collaboration, copy it
                                        PersistenceUtil.CopyFolder(folder, userFolder);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The Documentation and custom artifact folders are copied into the
                        // staging folder under the folder names LoadModel expects to find after
                        // unpacking.
                        PersistenceUtil.CopyFolder(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation), Path.Combine(tempZipFileNameWithoutExtension, "Documentation"));
                        PersistenceUtil.CopyFolder(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Artifacts), Path.Combine(tempZipFileNameWithoutExtension, "PrireNorArtifacts"));

                        // Copy users and put the most updated information
                        string tempFolderForAllUsersFolder = Path.Combine(tempZipFileNameWithoutExtension, ModelerSpecialFolder.Users.ToString());
                        foreach (string folder in Directory.GetDirectories(usersFolderPath))
                        {
                            // If local user info is different than the running projec user, copy it to the its user folder in the new file.
                            // The running user will be updated later
                            string userName = Path.GetFileName(folder);

                            // Only folder names are compared here, case-insensitively, to skip
                            // Default. The running user's folder is copied like any other and
                            // completed below.
                            if (string.Compare(userName, Path.GetFileName(defaultUserFolderPath), true) != 0)
                            {
                                string destinationFolder = Path.Combine(tempFolderForAllUsersFolder, userName);
                                PersistenceUtil.CopyFolder(folder, destinationFolder);
                            }
                        }

                        // Copy running user info inside the new temp file
                        string tempFolderForRunningUser = Path.Combine(Path.Combine(tempZipFileNameWithoutExtension, "Users"), UserInfo.CurrentUserName);
                        if (!Directory.Exists(tempFolderForRunningUser))
                        {
                            Directory.CreateDirectory(tempFolderForRunningUser);
                        }

                        // Copy running user info so that a picture could be added to it later
                        string localFolderForRunningUser = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Users), UserInfo.CurrentUserName);
                        if (!Directory.Exists(localFolderForRunningUser))
                        {
                            Directory.CreateDirectory(localFolderForRunningUser);
                        }

                        string userPersistedFilePath = Path.Combine(tempFolderForRunningUser, "UserInfo.xml");
                        // If the running user's folder held no UserInfo.xml, it is created from
                        // UserManager. The copy back into the local folder makes the local and
                        // archived files identical.
                        if (!File.Exists(userPersistedFilePath))
                        {
                            this.UserManager.SaveUserInfo(this.UserManager.CurrentUser, userPersistedFilePath);
                        }

                        File.Copy(userPersistedFilePath, Path.Combine(localFolderForRunningUser, "UserInfo.xml"), true);

                        // Copy default to history folder
                        string tempDefaultFolder = Path.Combine(Path.Combine(tempZipFileNameWithoutExtension, "Users"), "Default");
                        if (!Directory.Exists(tempDefaultFolder))
                        {
                            Directory.CreateDirectory(tempDefaultFolder);
                        }

                        // Copy images
                        File.Copy(Path.Combine(defaultUserFolderPath, "UserPreferences.xml"), Path.Combine(tempDefaultFolder, "UserPreferences.xml"), true);
                        File.Copy(Path.Combine(defaultUserFolderPath, "PrintingPreferences.xml"), Path.Combine(tempDefaultFolder, "PrintingPreferences.xml"), true);
                        File.Copy(Path.Combine(defaultUserFolderPath, "DocumentationSettings.xml"), Path.Combine(tempDefaultFolder, "DocumentationSettings.xml"), true);
                        PersistenceUtil.CopyFolder(Path.Combine(defaultUserFolderPath, "ImagesHeaderFooter"), Path.Combine(tempDefaultFolder, "ImagesHeaderFooter"));

                        // Copy participants
                        File.Copy(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Participants), Path.Combine(tempZipFileNameWithoutExtension, "Participants.xml"), true);

                        // Finally copy the thumbnail
                        File.Copy(thumbnailPath, Path.Combine(tempZipFileNameWithoutExtension, "ModelInfo.xml"), true);

                        // Create preferences needed by open xml docs utility zip encryption
                        File.WriteAllText(Path.Combine(tempZipFileNameWithoutExtension, "Preferences.bpp"), PreferencesBppXML);

                        // Compress the whole file and copy it to the final location
                        ICSharpCode.SharpZipLib.Zip.FastZip fZip = new ICSharpCode.SharpZipLib.Zip.FastZip();
                        fZip.CreateEmptyDirectories = true;
                        // The whole staging folder is zipped recursively, empty folders included,
                        // with an empty filter that matches everything. Only then is the model
                        // file overwritten, so the file at model.Path is replaced by a finished
                        // archive.
                        fZip.CreateZip(tempZipFileName, tempZipFileNameWithoutExtension, true, "");
                        File.Copy(tempZipFileName, model.Path, true);
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Delete temp directory
                    Directory.Delete(tempZipFileNameWithoutExtension, true);

                    // Delete the temp file
                    if (File.Exists(tempZipFileName))
                    {
                        File.Delete(tempZipFileName);
                    }
                }
            }
        }

        public override void PersistComments(DiagramModel model)
        {
            this.PersistComments(model, UserInfo.CurrentUserName);
        }

        /// <summary>
        /// Writes the comments stored under userName and does nothing if the model has none for
        /// that name. The local file goes under the running user's folder. The shared copy goes
        /// under userName's folder in the collaboration.
        /// </summary>
        public override void PersistComments(DiagramModel model, string userName)
        {
            if (model != null)
            {
                if (!model.UserComments.ContainsKey(userName))
                {
                    return;
                }

                //First persist new commments from user
                string tempUserFolderPath = PersistenceUtil.GetUserFolderPath(model, UserInfo.CurrentUserName, true);
                string localCommentsFilePath = Path.Combine(tempUserFolderPath, "Comments.xml");
                CommentCollection comments = model.UserComments[userName];
                PersistenceUtil.SerializeToJson(comments, localCommentsFilePath);

                //if the model is in a collaboration, updates the comments file in the collaboration folder
                if (model.ModelInfo.IsInCollaboration)
                {
                    string collaborationCommentsFilePath = PersistenceUtil.GetUserCollaborationFolderPath(model, userName, true);
                    string commentsFilePath = Path.Combine(collaborationCommentsFilePath, "Comments.xml");
                    PersistenceUtil.CopyFileRetry(localCommentsFilePath, commentsFilePath);
                }
            }
        }

        /// <summary>
        /// Writes one custom artifact type to the local artifacts folder and, in a collaboration,
        /// to the shared PrireNorArtifacts folder. The shared copy is skipped while converting to
        /// or from version 3, so the old-format work never writes into a live shared folder.
        /// </summary>
        public override void PersistCurtomArtifactType(DiagramModel model, CustomArtifactType customArtifact)
        {
            if (model != null && customArtifact != null)
            {
                string templateArtifactsFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Artifacts);
                if (!Directory.Exists(templateArtifactsFolderPath))
                {
                    Directory.CreateDirectory(templateArtifactsFolderPath);
                }

                string fileName = string.Format("{0}.xml", customArtifact.Id.ToString());
                string fullPath = Path.Combine(templateArtifactsFolderPath, fileName);
                if (File.Exists(fullPath))
                {
                    File.Delete(fullPath);
                }

                // The old file is deleted first so the serializer always writes a new file rather
                // than writing into an existing one.
                PersistenceUtil.SerializeToXml(customArtifact, fullPath);

                // If the model is in a collaboration, then the custom artifacts definitions are also available
                // to other users through the collaboration folder
                if (model.ModelInfo.IsInCollaboration && !this.IsLoadingFromOrPersistingToPreviousVersion)
                {
                    // The shared folder sits beside the entry file, named after it without
                    // extension. For "\\srv\m\Sales.xml", the artifact files go under
                    // "\\srv\m\Sales\".
                    string collaborationFolder = Path.Combine(Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path)), "PrireNorArtifacts");
                    string artifactTypeFilePathInCollabFolder = Path.Combine(collaborationFolder, Path.GetFileName(fullPath));

                    if (!Directory.Exists(collaborationFolder))
                    {
                        Directory.CreateDirectory(collaborationFolder);
                    }

                    File.Copy(fullPath, artifactTypeFilePathInCollabFolder, true);
                }
            }
        }

        /// <summary>
        /// Saves one diagram. It applies the same 10-minute modification rule as Persist, but
        /// whether or not the diagram has changed. The .diag is built in a private temp folder that
        /// is deleted afterwards. For archive models, only the diagram's working folder in the
        /// model temp is updated, and the change reaches the model file at the next Persist. In
        /// collaboration the .diag is copied to the shared folder and HasChanged is cleared.
        /// </summary>
        public override void PersistDiagram(DiagramModel model, Collaboration diagram)
        {
            if (model != null && diagram != null)
            {
                string tempDiagramFolderPath = PersistenceUtil.GetNewTempFolder();
                try
                {
                    bool addModification = false;

                    if (diagram.Modifications.Count > 0)
                    {
                        Modification lastModification = diagram.Modifications[diagram.Modifications.Count - 1];
                        if (string.Compare(lastModification.UserName, UserInfo.CurrentUserName, true) == 0)
                        {
                            TimeSpan elapsedTime = DateTime.UtcNow - lastModification.Date;
                            if (elapsedTime.TotalMinutes >= 10)
                            {
                                addModification = true;
                            }
                            else
                            {
                                lastModification.Date = DateTime.UtcNow;
                            }
                        }
                        else
                        {
                            addModification = true;
                        }
                    }
                    else
                    {
                        addModification = true;
                    }

                    if (addModification)
                    {
                        Modification m = new Modification();
                        m.UserName = UserInfo.CurrentUserName;
                        m.Date = DateTime.UtcNow;
                        diagram.Modifications.Add(m);
                    }

                    diagram.ModificationDate.Add(DateTime.Now);
                    string diagramFileName = this.GenerateDiagramFile(model, diagram, tempDiagramFolderPath);
                    if (model.ModelInfo.IsInCollaboration)
                    {
                        string localCollabFolderPath = Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path));
                        if (!Directory.Exists(localCollabFolderPath))
                        {
                            Directory.CreateDirectory(localCollabFolderPath);
                        }

                        PersistenceUtil.CopyFileRetry(diagramFileName, Path.Combine(localCollabFolderPath, Path.GetFileName(diagramFileName)));
                        diagram.HasChanged = false;

                        string collabLockFileName = Path.Combine(localCollabFolderPath, diagram.Id.ToString() + ".lock");
                        // A new lock file is written through PersistDiagramLockInfo only if none
                        // exists, so an existing lock in the shared folder is kept.
                        if (!File.Exists(collabLockFileName))
                        {
                            this.PersistDiagramLockInfo(model, diagram);
                        }
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (Directory.Exists(tempDiagramFolderPath))
                    {
                        Directory.Delete(tempDiagramFolderPath, true);
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites the diagram's .lock file in the shared folder with LockInfo's text form,
        /// which LoadDiagramLockInfo reads back with LoadFromString. Outside collaboration nothing
        /// is written.
        /// </summary>
        public override void PersistDiagramLockInfo(DiagramModel model, Collaboration diagram)
        {
            if (model != null && diagram != null)
            {
                if (model.ModelInfo.IsInCollaboration)
                {
                    string localCollabFolderPath = Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path));
                    if (!Directory.Exists(localCollabFolderPath))
                    {
                        Directory.CreateDirectory(localCollabFolderPath);
                    }

                    string collabLockFileName = Path.Combine(localCollabFolderPath, diagram.Id.ToString() + ".lock");

                    using (StreamWriter writer = new StreamWriter(collabLockFileName, false))
                    {
                        writer.Write(diagram.LockInfo.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// The same settings file goes to up to three places. The Default folder is what
        /// LoadDocumentationSettings reads. The running user's folder feeds later loads through
        /// LoadModel. The running user's shared folder is used in collaboration.
        /// </summary>
        public override void PersistDocumentationSettings(DiagramModel model)
        {
            if (model != null)
            {
                string tempUsersFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser, true);
                string localDocumentationPath = Path.Combine(tempUsersFolderPath, "DocumentationSettings.xml");

                // Persist in the  users temp folder
                PersistenceUtil.SerializeToXml(model.DocumentationSettings, localDocumentationPath);

                // Persist in the history folder
                string historyPath = PersistenceUtil.GetUserFolderPath(model, UserInfo.CurrentUserName, true);
                PersistenceUtil.CopyFileRetry(localDocumentationPath, Path.Combine(historyPath, "DocumentationSettings.xml"));

                // Persist in the collaboration folder
                if (model.ModelInfo.IsInCollaboration)
                {
                    string userCollabFolderPath = PersistenceUtil.GetUserCollaborationFolderPath(model, UserInfo.CurrentUserName, true);
                    string printPreferencesInCollabPath = Path.Combine(userCollabFolderPath, "DocumentationSettings.xml");
                    PersistenceUtil.CopyFileRetry(localDocumentationPath, printPreferencesInCollabPath);
                }
            }
        }

        /// <summary>
        /// Writes one definition to "&lt;id&gt;.xml" in the local Documentation folder and, in
        /// collaboration, to the shared Documentation folder. ModifiedBy and ModificationDate are
        /// stamped from the current user, except during format conversion, where the original
        /// values are kept and the shared copy is skipped.
        /// </summary>
        public override void PersistExtendedAttribute(DiagramModel model, ExtendedAttribute<ElementType> attribute)
        {
            if (model != null)
            {
                if (!this.IsLoadingFromOrPersistingToPreviousVersion)
                {
                    attribute.ModifiedBy = this.UserManager.CurrentUser.Name;
                    attribute.ModificationDate = DateTime.Now;
                }

                string localDocumentationFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation);
                if (!Directory.Exists(localDocumentationFolderPath))
                {
                    Directory.CreateDirectory(localDocumentationFolderPath);
                }

                string attributeFileName = string.Format("{0}.xml", attribute.Id.ToString());
                string fullPath = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation), attributeFileName);

                if (File.Exists(fullPath))
                {
                    File.Delete(fullPath);
                }

                PersistenceUtil.SerializeToXml(attribute, fullPath);

                if (model.ModelInfo.IsInCollaboration && !this.IsLoadingFromOrPersistingToPreviousVersion)
                {
                    string collaborationFolder = Path.Combine(Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path)), "Documentation");
                    string attributeFilePathInCollabFolder = Path.Combine(collaborationFolder, Path.GetFileName(fullPath));

                    if (!Directory.Exists(collaborationFolder))
                    {
                        Directory.CreateDirectory(collaborationFolder);
                    }

                    File.Copy(fullPath, attributeFilePathInCollabFolder, true);
                }
            }
        }

        /// <summary>
        /// Writes the order of the element type that extendedAttributeOrder points to. The file
        /// name follows the same rule as LoadExtendedAttributeOrder, for example
        /// "ModelArtifact_G.order". The serialized object is elementType.AttributesOrder, with
        /// ExtendedAttributeIds cleared just before writing. The loader later resolves the ids read
        /// from the file against the definitions.
        /// </summary>
        public override void PersistExtendedAttributeOrder(DiagramModel model, ExtendedAttributeOrder<ElementType> extendedAttributeOrder)
        {
            if (model != null)
            {
                string localDocumentationFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation);
                AttributeElementTypeItem<ElementType> elementType = extendedAttributeOrder.ElementType;

                if (!Directory.Exists(localDocumentationFolderPath))
                {
                    Directory.CreateDirectory(localDocumentationFolderPath);
                }

                string orderFileName = (elementType.ElementType == ElementType.ModelArtifact ? string.Format("{0}_{1}.order", elementType.ElementType.ToString(), elementType.CustomArtifactTypeId.Value.ToString()) : string.Format("{0}.order", elementType.ElementType.ToString()));
                elementType.AttributesOrder.ExtendedAttributeIds = null;

                if (!this.IsLoadingFromOrPersistingToPreviousVersion)
                {
                    elementType.AttributesOrder.ModifiedBy = UserInfo.CurrentUserName;
                }

                orderFileName = Path.Combine(localDocumentationFolderPath, orderFileName);

                // Remove the order file if it exists. The order file is re-written to avoid a bug where the order file persisted in a
                // different machine kept some information of removed attributes.
                if (File.Exists(orderFileName))
                {
                    File.Delete(orderFileName);
                }

                PersistenceUtil.SerializeToXml(elementType.AttributesOrder, orderFileName);

                if (model.ModelInfo.IsInCollaboration && !this.IsLoadingFromOrPersistingToPreviousVersion)
                {
                    string collaborationFolder = Path.Combine(Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path)), "Documentation");
                    string attributeFilePathInCollabFolder = Path.Combine(collaborationFolder, Path.GetFileName(orderFileName));

                    if (!Directory.Exists(collaborationFolder))
                    {
                        Directory.CreateDirectory(collaborationFolder);
                    }

                    File.Copy(orderFileName, attributeFilePathInCollabFolder, true);
                }
            }
        }

        /// <summary>
        /// Writes every definition, then one order file per element type that has at least one
        /// attribute in its order. Types with an empty order are skipped, and no file is written
        /// for them.
        /// </summary>
        public override void PersistExtendedAttributes(DiagramModel model)
        {
            if (model != null)
            {
                string localDocumentationFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation);
                if (!Directory.Exists(localDocumentationFolderPath))
                {
                    Directory.CreateDirectory(localDocumentationFolderPath);
                }

                if (model.ModelInfo.IsInCollaboration && !this.IsLoadingFromOrPersistingToPreviousVersion)
                {
                    string collabDocumentationFolderPath = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Documentation);
                    if (!Directory.Exists(collabDocumentationFolderPath))
                    {
                        Directory.CreateDirectory(collabDocumentationFolderPath);
                    }
                }

                foreach (ExtendedAttribute<ElementType> attributeDefinition in model.ExtendedAttributes.Definitions)
                {
                    this.PersistExtendedAttribute(model, attributeDefinition);
                }

                foreach (AttributeElementTypeItem<ElementType> attributesElement in model.ExtendedAttributes.ElementTypes)
                {
                    if (attributesElement.AttributesOrder.ExtendedAttributes.Count == 0)
                    {
                        continue;
                    }

                    this.PersistExtendedAttributeOrder(model, attributesElement.AttributesOrder);
                }
            }
        }

        /// <summary>
        /// Serializes model.Performers into XPDL Participants form in the temp Participants file.
        /// In collaboration it also copies that file into the shared folder, except during format
        /// conversion.
        /// </summary>
        public override void PersistPerformers(DiagramModel model)
        {
            if (model != null)
            {
                string tempModelFolderPath = model.GetTempPath();
                if (!Directory.Exists(tempModelFolderPath))
                {
                    Directory.CreateDirectory(tempModelFolderPath);
                }

                string localPerformersFilePath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Participants);

                if (File.Exists(localPerformersFilePath))
                {
                    File.Delete(localPerformersFilePath);
                }

                PerformerAdapter adapter = new PerformerAdapter(new ElementIdAdapter());
                PersistenceUtil.SerializeToXml(adapter.PersistList(model.Performers), localPerformersFilePath);

                if (model.ModelInfo.IsInCollaboration && !this.IsLoadingFromOrPersistingToPreviousVersion)
                {
                    string localCollabFolderPath = Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path));
                    if (!Directory.Exists(localCollabFolderPath))
                    {
                        Directory.CreateDirectory(localCollabFolderPath);
                    }

                    File.Copy(localPerformersFilePath, PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Participants), true);
                }
            }
        }

        /// <summary>
        /// Writes the comment categories to the local file and, in collaboration, to the shared
        /// folder. Unlike most writers here, the shared copy is made even during format conversion.
        /// </summary>
        public override void PersistCategories(DiagramModel model)
        {
            if (model != null)
            {
                string tempModelFolderPath = model.GetTempPath();
                if (!Directory.Exists(tempModelFolderPath))
                {
                    Directory.CreateDirectory(tempModelFolderPath);
                }

                string localCategoriesFilePath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Categories);

                if (File.Exists(localCategoriesFilePath))
                {
                    File.Delete(localCategoriesFilePath);
                }

                PersistenceUtil.SerializeToXml(model.CommentCategories, localCategoriesFilePath);

                if (model.ModelInfo.IsInCollaboration)
                {
                    string localCollabFolderPath = Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path));
                    if (!Directory.Exists(localCollabFolderPath))
                    {
                        Directory.CreateDirectory(localCollabFolderPath);
                    }

                    File.Copy(localCategoriesFilePath, PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Categories), true);
                }
            }
        }

        /// <summary>
        /// The ImagesHeaderFooter folder travels with the printing preferences to the running
        /// user's folder and, in collaboration, to their shared folder.
        /// </summary>
        public override void PersistPrintingPreferences(DiagramModel model)
        {
            if (model != null)
            {
                // Persist in the  users temp folder
                string tempUsersFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser, true);
                string localPrintPreferencesPath = Path.Combine(tempUsersFolderPath, "PrintingPreferences.xml");
                PersistenceUtil.SerializeToXml(model.PrintPreferences, localPrintPreferencesPath);

                // Persist in the history folder
                string historyPath = PersistenceUtil.GetUserFolderPath(model, UserInfo.CurrentUserName, true);
                PersistenceUtil.CopyFileRetry(localPrintPreferencesPath, Path.Combine(historyPath, "PrintingPreferences.xml"));
                PersistenceUtil.CopyFolder(Path.Combine(tempUsersFolderPath, "ImagesHeaderFooter"), Path.Combine(historyPath, "ImagesHeaderFooter"));

                // Persist in the collaboration folder
                if (model.ModelInfo.IsInCollaboration)
                {
                    string userCollabFolderPath = PersistenceUtil.GetUserCollaborationFolderPath(model, UserInfo.CurrentUserName, true);
                    PersistenceUtil.CopyFileRetry(localPrintPreferencesPath, Path.Combine(userCollabFolderPath, "PrintingPreferences.xml"));
                    PersistenceUtil.CopyFolder(Path.Combine(tempUsersFolderPath, "ImagesHeaderFooter"), Path.Combine(userCollabFolderPath, "ImagesHeaderFooter"));
                }
            }
        }

        /// <summary>
        /// Saves the running user's info locally and, in collaboration, to the shared folder. It
        /// makes sure model.Users contains that user, adding the UserManager's own object if
        /// missing. The picture is then rewritten under a new random .png name, after the previous
        /// file is deleted.
        /// </summary>
        public override void PersistUserInfo(DiagramModel model)
        {
            if (model != null)
            {
                // Persist user in their temp folder
                string tempUserFolderPath = PersistenceUtil.GetUserFolderPath(model, UserInfo.CurrentUserName, true);
                string userFilePath = Path.Combine(tempUserFolderPath, "UserInfo.xml");
                this.UserManager.SaveUserInfo(this.UserManager.CurrentUser, userFilePath);

                // If the model is in a collaboration, copy the user file to the collaboration folder
                if (model.ModelInfo.IsInCollaboration)
                {
                    string userCollabFolderPath = PersistenceUtil.GetUserCollaborationFolderPath(model, UserInfo.CurrentUserName, true);
                    string userFilePathInCollabFolder = Path.Combine(userCollabFolderPath, "UserInfo.xml");

                    PersistenceUtil.CopyFileRetry(userFilePath, userFilePathInCollabFolder);
                }

                // Must update the user in the model, if not the model doesn't have the user picture set to the model.
                UserInfo u = model.Users[UserInfo.CurrentUserName];
                if (u == null)
                {
                    model.Users.Add(this.UserManager.CurrentUser);
                }

                if (!string.IsNullOrEmpty(this.UserManager.CurrentUser.PicturePath) && File.Exists(this.UserManager.CurrentUser.PicturePath))
                {
                    File.Delete(this.UserManager.CurrentUser.PicturePath);
                }

                // Create a new picture path for the user
                this.UserManager.CurrentUser.PicturePath = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.TempModelFiles), string.Format("{0}.png", Guid.NewGuid().ToString()));

                // Save the user picture in the path
                PersistenceUtil.PersistBitmap(this.UserManager.CurrentUser.Picture, this.UserManager.CurrentUser.PicturePath);
            }
        }

        /// <summary>
        /// Same three-place pattern as the other preference writers. The shared copy is skipped
        /// during format conversion, so PersistInPreviousVersion can call this without touching the
        /// collaboration.
        /// </summary>
        public override void PersistUserPreferences(DiagramModel model)
        {
            if (model != null)
            {
                // Persist in the  users temp folder
                string tempUsersFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser, true);
                string localUserPreferencesPath = Path.Combine(tempUsersFolderPath, "UserPreferences.xml");
                PersistenceUtil.SerializeToXml(model.UserPreferences, localUserPreferencesPath);

                // Persist in the history folder
                string historyPath = PersistenceUtil.GetUserFolderPath(model, UserInfo.CurrentUserName, true);
                PersistenceUtil.CopyFileRetry(localUserPreferencesPath, Path.Combine(historyPath, "UserPreferences.xml"));

                if (model.ModelInfo.IsInCollaboration && !this.IsLoadingFromOrPersistingToPreviousVersion)
                {
                    string collabUserFolderPath = PersistenceUtil.GetUserCollaborationFolderPath(model, UserInfo.CurrentUserName, true);
                    string localUserPreferencesCollabPath = Path.Combine(collabUserFolderPath, "UserPreferences.xml");
                    PersistenceUtil.CopyFileRetry(localUserPreferencesPath, localUserPreferencesCollabPath);
                }
            }
        }

        /// <summary>
        /// Stamps the modification time, a fixed application version string and the persistence
        /// version, then rewrites the temp ModelInfo.xml. In collaboration that file also
        /// overwrites model.Path, the entry file that LoadModelInfo's first attempt parses.
        /// </summary>
        public override void PersistModelInfo(DiagramModel model)
        {
            string modelInfoFilePath = Path.Combine(model.GetTempPath(), "ModelInfo.xml");
            if (File.Exists(modelInfoFilePath))
            {
                File.Delete(modelInfoFilePath);
            }

            model.ModelInfo.ModifiedDate = DateTime.Now;
            model.ModelInfo.ModifiedVersion = "2.4.0.8";
            model.ModelInfo.FilePersistenceVersion = this.SupportedPersistenceVersion;

            // Update the model info file.
            PersistenceUtil.SerializeToXml(model.ModelInfo, modelInfoFilePath);

            // If the model is in a collaboration then the model info should be copied to its collaboration folder
            // this is because when open process manager analyzes if the model is out of the date and need to compare
            // with the model's version.
            if (model.ModelInfo.IsInCollaboration)
            {
                File.Copy(modelInfoFilePath, model.Path, true);
            }
        }

        /// <summary>
        /// Removes the diagram from the model and, in collaboration, deletes its shared .diag and
        /// .lock files. For archive models nothing is deleted here. The next Persist writes .diag
        /// files only for diagrams still in the model.
        /// </summary>
        public override void RemoveDiagram(DiagramModel model, Guid diagramId)
        {
            if (model != null)
            {
                Collaboration diagram = model.Diagrams[diagramId];
                if (diagram != null)
                {
                    model.Diagrams.Remove(diagram);
                }

                if (model.ModelInfo.IsInCollaboration)
                {
                    string localDiagramFileName = PersistenceUtil.GetCollaborationDiagramFilePath(model, diagramId);
                    if (File.Exists(localDiagramFileName))
                    {
                        File.Delete(localDiagramFileName);
                    }

                    string localDiagramLockFileName = PersistenceUtil.GetCollaborationDiagramLockFilePath(model, diagramId);
                    if (File.Exists(localDiagramLockFileName))
                    {
                        File.Delete(localDiagramLockFileName);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the definition from the model and deletes its local file and, in collaboration,
        /// its shared file. Order files that list the id are not changed; the order loader drops
        /// ids without a definition.
        /// </summary>
        public override void RemoveExtendedAttribute(DiagramModel model, Guid attributeId)
        {
            if (model != null)
            {
                string attributeFile = string.Format("{0}.xml", attributeId.ToString());
                string fullPath = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation), attributeFile);
                ExtendedAttribute<ElementType> attributeDefinition = model.ExtendedAttributes.Definitions[attributeId];

                if (attributeDefinition != null)
                {
                    model.ExtendedAttributes.Definitions.Remove(attributeDefinition);
                }

                if (File.Exists(fullPath))
                {
                    File.Delete(fullPath);
                }

                if (model.ModelInfo.IsInCollaboration)
                {
                    string collaborationFolder = Path.Combine(Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path)), "Documentation");
                    string attributeFilePathInCollabFolder = Path.Combine(collaborationFolder, Path.GetFileName(fullPath));

                    if (File.Exists(attributeFilePathInCollabFolder))
                    {
                        File.Delete(attributeFilePathInCollabFolder);
                    }
                }
            }
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Written as Preferences.bpp into every archive by Persist, and deleted again by LoadModel
        /// after unpacking.
        /// </summary>
        private const string PreferencesBppXML = "<?xml version=\"1.0\" encoding=\"utf-8\"?><ProjectPreferences><VersionFile version=\"3\" /></ProjectPreferences>";

        /// <summary>
        /// Extracts a zip file from the given path
        /// </summary>
        /// <param name="zipFileName">
        /// Zip file to extract
        /// </param>
        /// <param name="folderName">
        /// Folderto store zip contents
        /// </param>
        /// <param name="deleteZipFile">
        /// Value indicating if zip file should be deleted after extraction.
        /// </param>
        private void ExtractZipFile(string zipFileName, string folderName, bool deleteZipFile)
        {
            // The target folder is created even when the zip is missing, so callers always find
            // the folder, possibly empty.
            if (!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }

            FastZip fZip = new FastZip();

            if (File.Exists(zipFileName))
            {
                // An empty filter extracts every entry. The zip is deleted only after a complete
                // extraction, and a failure to delete it is ignored.
                fZip.ExtractZip(zipFileName, folderName, "");
                if (deleteZipFile)
                {
                    try
                    {
                        // Remove zip file
                        File.Delete(zipFileName);
                    }
                    catch
                    {
                        // dummy, temp file deletion shouldn't fail
                    }
                }
            }
        }

        /// <summary>
        /// Builds the diagram's .diag. The diagram is converted to an XPDL package and written as
        /// Diagram.xml in the diagram's working folder. Actions and extended attribute values are
        /// then written there, and images no longer used are pruned. Finally the whole folder is
        /// zipped into "&lt;folder&gt;/&lt;id&gt;.diag". The adapter receives an empty attribute
        /// holder, since attribute values travel in ExtendedAttributeValues.xml instead. The
        /// working folder stays in place and is returned to as the source of later saves.
        /// </summary>
        private string GenerateDiagramFile(DiagramModel model, Collaboration diagram, string folder)
        {
            ExtendedAttributesHolder<ElementType> holder = new ExtendedAttributesHolder<ElementType>();
            BPMNXPDL22Adapter transformer = new BPMNXPDL22Adapter(this.ApplicationType, holder, model.CustomArtifactTypes, model.Performers);
            string diagramFolderPath = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Diagram);
            string xpdlFileName = Path.Combine(diagramFolderPath, "Diagram.xml");
            if (!Directory.Exists(diagramFolderPath))
            {
                Directory.CreateDirectory(diagramFolderPath);
            }

            if (File.Exists(xpdlFileName))
            {
                File.Delete(xpdlFileName);
            }

            PackageType pkg = transformer.PersistXPDLPackageFromBPMNDiagram(diagram);
            PersistenceUtil.SerializeToXml(pkg, xpdlFileName);

            this.PersistActions(model, diagram);
            this.PersistImageArtifactImages(model, diagram);
            this.PersistExtendedAttributesValues(model, diagram);

            string diagramFileName = Path.Combine(folder, diagram.Id.ToString() + ".diag");
            FastZip diagramZip = new FastZip();
            diagramZip.CreateEmptyDirectories = true;
            diagramZip.CreateZip(diagramFileName, diagramFolderPath, true, "");
            return diagramFileName;
        }

        /// <summary>
        /// Loads a custom artifact type from a file
        /// </summary>
        /// <param name="model">
        /// Model where the custom artifact type should be loaded
        /// </param>
        /// <param name="customArtifactTypeId">
        /// Custom artifact type id.
        /// </param>
        /// <returns>Loaded customa artifact type</returns>
        private CustomArtifactType LoadCustomArtifactType(DiagramModel model, Guid customArtifactTypeId)
        {
            string fileName = string.Format("{0}.xml", customArtifactTypeId.ToString());
            string filePath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Artifacts);
            string fullPath = Path.Combine(filePath, fileName);

            // In collaboration the shared file replaces the local one before reading, and is
            // expected to exist.
            if (model.ModelInfo.IsInCollaboration)
            {
                string collaborationFilePath = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Artifacts);
                string collaborationFullPath = Path.Combine(collaborationFilePath, fileName);

                if (File.Exists(fullPath))
                {
                    File.Delete(fullPath);
                }

                File.Copy(collaborationFullPath, fullPath);
            }

            if (!File.Exists(fullPath))
            {
                return null;
            }

            CustomArtifactType customArtifact = PersistenceUtil.DeserializeFromXml<CustomArtifactType>(fullPath);
            // The loaded type replaces the one with the same id at its list position, or is
            // appended.
            CustomArtifactType localArtifact = model.CustomArtifactTypes[customArtifactTypeId];

            // Add the new artifact.
            if (localArtifact == null)
            {
                model.CustomArtifactTypes.Add(customArtifact);
            }
            else
            {
                int index = model.CustomArtifactTypes.IndexOf(localArtifact);
                model.CustomArtifactTypes[index] = customArtifact;
            }

            // Update artifact from the 'template' repository so changes in the template are picked up by
            // the diagram
            CustomArtifactType templCustomArtifact = this.CustomArtifactTypeManager.CustomArtifactTypes[customArtifactTypeId];
            if (templCustomArtifact != null)
            {
                int index = model.CustomArtifactTypes.IndexOf(customArtifact);
                model.CustomArtifactTypes[index] = templCustomArtifact;
            }

            return customArtifact;
        }

        /// <summary>
        /// Loads every GUID-named .xml file from the artifacts folder, shared in collaboration and
        /// local otherwise, as a custom artifact type. The local folder is created first because
        /// LoadCustomArtifactType copies shared files into it.
        /// </summary>
        private void LoadCustomArtifactsTypesDefinitions(DiagramModel model)
        {
            string localArtifactsFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Artifacts);
            string currentFolder = localArtifactsFolderPath;

            if (model.ModelInfo.IsInCollaboration)
            {
                currentFolder = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Artifacts);
            }

            if (!Directory.Exists(localArtifactsFolderPath))
            {
                Directory.CreateDirectory(localArtifactsFolderPath);
            }

            DirectoryInfo docDirectory = new DirectoryInfo(currentFolder);
            if (docDirectory.Exists)
            {
                FileInfo[] customArtifactTypeFiles = docDirectory.GetFiles("*.xml");
                foreach (FileInfo file in customArtifactTypeFiles)
                {
                    string filename = Path.GetFileNameWithoutExtension(file.Name);
                    if (StringUtil.IsGuid(filename))
                    {
                        this.LoadCustomArtifactType(model, new Guid(filename));
                    }
                }
            }
        }

        /// <summary>
        /// Archive models look for the .diag files unpacked at the temp root; collaboration models
        /// look in the shared folder beside the entry file. Only files whose name is a GUID are
        /// loaded, each through LoadDiagram by that id.
        /// </summary>
        private void LoadDiagrams(DiagramModel model)
        {
            // Loads all the diagrams in the model.
            string currentFolder = model.GetTempPath();

            if (model.ModelInfo.IsInCollaboration)
            {
                currentFolder = Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path));
            }

            DirectoryInfo modelFolder = new DirectoryInfo(currentFolder);
            FileInfo[] diagramFiles = modelFolder.GetFiles("*.diag");
            foreach (FileInfo diagramFile in diagramFiles)
            {
                string diagramFileName = Path.GetFileNameWithoutExtension(diagramFile.Name);
                if (StringUtil.IsGuid(diagramFileName))
                {
                    // If the file is a diagram file, it will be loaded into the model it is passed
                    this.LoadDiagram(model, new Guid(diagramFileName));
                }
            }
        }

        /// <summary>
        /// Reads the Default folder's DocumentationSettings.xml into the model, then reconnects the
        /// settings to live objects. Settings for a missing diagram are dropped. Process settings
        /// whose id is neither a Participant nor a SubProcess in that diagram are dropped too.
        /// Listed element ids are resolved and added to Elements, and ids that cannot be found are
        /// left out. A missing file keeps the model's current settings but still runs this
        /// clean-up.
        /// </summary>
        private void LoadDocumentationSettings(DiagramModel model)
        {
            string userInfoFilePath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser);
            DocumentationSettings documentationSettings = new DocumentationSettings();

            string documentationSettingsPath = Path.Combine(userInfoFilePath, "DocumentationSettings.xml");

            if (File.Exists(documentationSettingsPath))
            {
                documentationSettings = PersistenceUtil.DeserializeFromXml<DocumentationSettings>(documentationSettingsPath);

                // Copy the loaded settings to the current model
                model.DocumentationSettings.DiagramDocumentationSettings = documentationSettings.DiagramDocumentationSettings;
                model.DocumentationSettings.SelectedDiagramsInDocumentation = documentationSettings.SelectedDiagramsInDocumentation;
                model.DocumentationSettings.ChangeDocumentationSettings = documentationSettings.ChangeDocumentationSettings;
                model.DocumentationSettings.HtmlPath = documentationSettings.HtmlPath;
                model.DocumentationSettings.PdfPath = documentationSettings.PdfPath;
                model.DocumentationSettings.WordPath = documentationSettings.WordPath;
                model.DocumentationSettings.WordTemplatePath = documentationSettings.WordTemplatePath;
                model.DocumentationSettings.DiagramOrientation = documentationSettings.DiagramOrientation;
            }

            // Sync the documentation settings diagramId with the value in the files
            foreach (DiagramDocumentationSettings diagramDocumentationSettings in model.DocumentationSettings.DiagramDocumentationSettings.ToArray())
            {
                Guid diagramId = new Guid(diagramDocumentationSettings.ElementId);
                Collaboration diagram = model.Diagrams[diagramId];
                if (diagram == null)
                {
                    model.DocumentationSettings.DiagramDocumentationSettings.Remove(diagramDocumentationSettings);
                    continue;
                }

                diagramDocumentationSettings.Element = diagram;
                foreach (ProcessDocSettings processDocumentationSettings in diagramDocumentationSettings.Settings.ToArray())
                {
                    Participant process = null;
                    SubProcess subProcess = null;

                    GraphicalElementBase p = BPMN20ModelUtil.GetElement(diagram, new Guid(processDocumentationSettings.ProcessId));

                    if (p != null && p.ElementType == ElementType.Participant)
                    {
                        process = (Participant)p;
                        processDocumentationSettings.Process = process;
                    }
                    else if (p != null && p.ElementType == ElementType.SubProcess)
                    {
                        subProcess = (SubProcess)p;
                        processDocumentationSettings.Process = subProcess;
                    }

                    if (processDocumentationSettings.Process == null)
                    {
                        diagramDocumentationSettings.Settings.Remove(processDocumentationSettings);
                        continue;
                    }

                    // For a participant, elements are searched across the whole diagram. For a
                    // subprocess, the search is limited to that subprocess's own graphical
                    // elements.
                    foreach (Guid elementId in processDocumentationSettings.ElementIds)
                    {
                        GraphicalElementBase element = null;
                        if (p.ElementType == ElementType.Participant)
                        {
                            element = BPMN20ModelUtil.GetElement(diagram, elementId);
                        }
                        else if (p.ElementType == ElementType.SubProcess)
                        {
                            element = ((SubProcess)processDocumentationSettings.Process).GetGraphicalElement(elementId.ToString());
                        }

                        if (element != null)
                        {
                            processDocumentationSettings.Elements.Add(element);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies one order file to the model and returns the model's own order object, not the
        /// deserialized one. A file that fails to parse yields null. The element type entry is
        /// found by custom artifact id for ModelArtifact and by enum value otherwise. The file's
        /// entry is added if the model has none. The order is rebuilt from the file's ids, skipping
        /// ids without a definition. For example, ids [A, B, C] with B deleted give the order [A,
        /// C].
        /// </summary>
        private ExtendedAttributeOrder<ElementType> LoadExtendedAttributeOrderFile(DiagramModel model, string orderFileName)
        {
            ExtendedAttributeOrder<ElementType> extendedAttributeOrder = null;
            try
            {
                extendedAttributeOrder = PersistenceUtil.DeserializeFromXml<ExtendedAttributeOrder<ElementType>>(orderFileName);
            }
            catch
            {
            }

            if (extendedAttributeOrder == null)
            {
                return null;
            }

            // Synch the order with local extended properties definitions
            AttributeElementTypeItem<ElementType> localElementTypeItem = null;

            if (extendedAttributeOrder.ElementType.ElementType == ElementType.ModelArtifact)
            {
                localElementTypeItem = model.ExtendedAttributes.ElementTypes[extendedAttributeOrder.ElementType.CustomArtifactTypeId.Value];
            }
            else
            {
                localElementTypeItem = model.ExtendedAttributes.ElementTypes[extendedAttributeOrder.ElementType.ElementType];
            }

            if (localElementTypeItem == null)
            {
                localElementTypeItem = extendedAttributeOrder.ElementType;
                model.ExtendedAttributes.ElementTypes.Add(localElementTypeItem);
            }

            localElementTypeItem.AttributesOrder.ModifiedBy = extendedAttributeOrder.ModifiedBy;
            localElementTypeItem.AttributesOrder.ExtendedAttributes.Clear();

            foreach (Guid attributeId in extendedAttributeOrder.ExtendedAttributeIds)
            {
                ExtendedAttribute<ElementType> attributeDefinition = model.ExtendedAttributes.Definitions[attributeId];
                if (attributeDefinition != null)
                {
                    localElementTypeItem.AttributesOrder.ExtendedAttributes.Add(attributeDefinition);
                }
            }

            return localElementTypeItem.AttributesOrder;
        }

        /// <summary>
        /// In collaboration, shared .order files are first copied over the local ones, but only
        /// names the loader can use. "ModelArtifact_&lt;guid&gt;" qualifies when the part after the
        /// first '_' is a GUID. A plain name qualifies when it is an ElementType enum member
        /// (case-sensitive). Every .order file in the local folder is then applied, whatever its
        /// name.
        /// </summary>
        private void LoadExtendedAttributesOrder(DiagramModel model)
        {
            string localDocumentationFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation);

            if (model.ModelInfo.IsInCollaboration)
            {
                string collabDocFolderPath = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Documentation);

                DirectoryInfo directory = new DirectoryInfo(collabDocFolderPath);
                FileInfo[] orderFiles = null;
                if (directory.Exists)
                {
                    orderFiles = directory.GetFiles("*.order");

                    // Copy order files to the user's local temp folder
                    foreach (FileInfo file in orderFiles)
                    {
                        // Avoid copying unused files in case of old order files or corrupted folders.
                        // Files should be copied only if they start with element type in case of model artifacts
                        // and are not a guid.
                        string filename = Path.GetFileNameWithoutExtension(file.Name);
                        bool copy = false;

                        if (filename.StartsWith(ElementType.ModelArtifact.ToString()))
                        {
                            string[] realName = filename.Split(new char[] { '_' });
                            if (StringUtil.IsGuid(realName[1]))
                            {
                                copy = true;
                            }
                        }
                        else if (Enum.IsDefined(typeof(ElementType), filename))
                        {
                            copy = true;
                        }

                        if (copy)
                        {
                            File.Copy(file.FullName, Path.Combine(localDocumentationFolderPath, file.Name), true);
                        }
                    }
                }
            }

            if (!Directory.Exists(localDocumentationFolderPath))
            {
                Directory.CreateDirectory(localDocumentationFolderPath);
            }

            // Load the local template files
            DirectoryInfo currentDirectory = new DirectoryInfo(localDocumentationFolderPath);
            FileInfo[] files = currentDirectory.GetFiles("*.order");
            foreach (FileInfo file in files)
            {
                this.LoadExtendedAttributeOrderFile(model, file.FullName);
            }
        }

        /// <summary>
        /// Values are stored per diagram id. A missing file leaves any existing entry for that
        /// diagram untouched.
        /// </summary>
        private void LoadExtendedAttributesValues(DiagramModel model, Collaboration diagram, string folderName)
        {
            string localFileName = Path.Combine(folderName, "ExtendedAttributeValues.xml");
            if (!File.Exists(localFileName))
            {
                return;
            }

            model.ExtendedAttributes.Values[diagram.Id] = PersistenceUtil.DeserializeFromXml<DiagramAttributeValues>(localFileName);
        }

        /// <summary>
        /// The images folder is created if needed, so the recursive scan below can list it even for
        /// a diagram without pictures.
        /// </summary>
        private void LoadImageArtifactImages(DiagramModel model, Collaboration diagram, string imagesFolder)
        {
            if (!Directory.Exists(imagesFolder))
            {
                Directory.CreateDirectory(imagesFolder);
            }

            this.LoadImageArtifactImages(imagesFolder, BPMN20ModelUtil.GetElements(diagram));
        }

        /// <summary>
        /// Walks the elements recursively through subprocesses. Each image artifact takes the first
        /// file in the folder whose name without extension equals its id. The picture is copied
        /// into a new Bitmap inside the using blocks, so the file stream and source image can be
        /// closed without losing the picture.
        /// </summary>
        private void LoadImageArtifactImages(string imagesFolder, List<GraphicalElementBase> graphicalElements)
        {
            foreach (GraphicalElementBase graphicalElement in graphicalElements)
            {
                if (graphicalElement.ElementType == ElementType.ImageArtifact)
                {
                    ImageArtifact imageArtifact = (ImageArtifact)graphicalElement;
                    DirectoryInfo tempImageFolder = new DirectoryInfo(imagesFolder);
                    FileInfo[] files = tempImageFolder.GetFiles();
                    foreach (FileInfo file in files)
                    {
                        if (Path.GetFileNameWithoutExtension(file.Name) == imageArtifact.Id.ToString())
                        {
                            using (FileStream tempFile = new FileStream(file.FullName, FileMode.Open, FileAccess.Read))
                            {
                                using (Image streamImage = Image.FromStream(tempFile))
                                {
                                    imageArtifact.Picture = new Bitmap(streamImage);
                                }
                                break;
                            }
                        }
                    }
                }
                else if (graphicalElement.ElementType == ElementType.SubProcess)
                {
                    SubProcess subProcess = (SubProcess)graphicalElement;
                    this.LoadImageArtifactImages(imagesFolder, subProcess.GraphicalElements);
                }
            }
        }

        /// <summary>
        /// Loads Actions.xml into PresentationActions under the diagram id, replacing any earlier
        /// entry. ChangePresentationActionsContent then runs on that diagram's actions. Without the
        /// file nothing changes.
        /// </summary>
        private void LoadPresentationActions(DiagramModel model, Collaboration diagram, string actionsFolder)
        {
            string localFileName = Path.Combine(actionsFolder, "Actions.xml");
            if (!File.Exists(localFileName))
            {
                return;
            }

            DiagramActions actions = PersistenceUtil.DeserializeFromXml<DiagramActions>(localFileName);
            if (model.PresentationActions.ContainsKey(diagram.Id))
            {
                model.PresentationActions[diagram.Id] = actions;
            }
            else
            {
                model.PresentationActions.Add(diagram.Id, actions);
            }

            // Update the urls to view documentation
            PersistenceUtil.ChangePresentationActionsContent(model, diagram.Id);
        }

        /// <summary>
        /// Reads printing preferences from the Default folder, which LoadModel has just refreshed
        /// from the running user's folder. A missing file keeps the current preferences.
        /// </summary>
        private void LoadPrintingPreferences(DiagramModel model)
        {
            string userInfoFilePath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser);
            string printingPreferencesPath = Path.Combine(userInfoFilePath, "PrintingPreferences.xml");
            if (File.Exists(printingPreferencesPath))
            {
                model.PrintPreferences = PersistenceUtil.DeserializeFromXml<PrintingPreferences>(printingPreferencesPath);
            }
        }

        /// <summary>
        /// Data is loaded before results because results are attached to the scenarios held in
        /// ProcessAnalysisData.
        /// </summary>
        private void LoadProcesssAnalysis(DiagramModel model, Collaboration diagram, string tempDiagramFolderName)
        {
            this.LoadProcessAnalysisData(model, diagram, tempDiagramFolderName);
            this.LoadProcessAnalysisResult(model, diagram, tempDiagramFolderName);
        }

        private void LoadProcessAnalysisData(DiagramModel model, Collaboration diagram, string tempDiagramFolderName)
        {
            string diagramFileName = Path.Combine(tempDiagramFolderName, "ProcessAnalysisData.xml");
            if (!File.Exists(diagramFileName))
            {
                return;
            }

            diagram.ProcessAnalysisData = PersistenceUtil.DeserializeFromXml<ProcessAnalysisData>(diagramFileName);
        }

        /// <summary>
        /// Reads the format written by PersistProcessAnalysisResult: ScenarioResults with Result
        /// children. Each Result's text becomes the SimulationResult of the scenario whose Id
        /// matches its scenarioId attribute. Empty ids and unknown scenarios are skipped.
        /// </summary>
        private void LoadProcessAnalysisResult(DiagramModel model, Collaboration diagram, string tempDiagramFolderName)
        {
            string diagramFileName = Path.Combine(tempDiagramFolderName, "ProcessAnalysisResult.xml");
            if (!File.Exists(diagramFileName))
            {
                return;
            }

            var xmlDoc = new XmlDocument();
            xmlDoc.Load(diagramFileName);
            XmlNodeList results = xmlDoc.SelectNodes("/ScenarioResults/Result");
            foreach (XmlNode result in results)
            {
                if (String.IsNullOrEmpty(result.Attributes["scenarioId"].Value))
                    continue;
                var tempScenario = FindScenarioById(result.Attributes["scenarioId"].Value, diagram.ProcessAnalysisData);
                if (tempScenario != null)
                    tempScenario.SimulationResult = result.InnerText;
            }
        }

        /// <summary>
        /// Linear search with exact string equality; returns the first matching scenario or null.
        /// </summary>
        private Scenario FindScenarioById(string scenarioId, ProcessAnalysisData processAnalysisData)
        {
            foreach (Scenario scenario in processAnalysisData.Scenarios)
            {
                if (scenarioId == scenario.Id)
                    return scenario;
            }
            return null;
        }

        /// <summary>
        /// Copies the loaded values into the model's existing preferences object instead of
        /// replacing it, so references held elsewhere stay valid.
        /// </summary>
        private void LoadUserPreferences(DiagramModel model)
        {
            string userInfoFilePath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser);
            string userPreferencesPath = Path.Combine(userInfoFilePath, "UserPreferences.xml");

            if (File.Exists(userPreferencesPath))
            {
                model.UserPreferences.CopyFrom(PersistenceUtil.DeserializeFromXml<ModelUserPreferences>(userPreferencesPath));
            }
        }

        /// <summary>
        /// Zips the diagram's working folder into a sibling "&lt;folder&gt;.diag" and then deletes
        /// the folder.
        /// </summary>
        private void PackageDiagramFolder(DiagramModel model, Collaboration diagram)
        {
            string tempDiagramFolderName = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Diagram);
            if (!Directory.Exists(tempDiagramFolderName))
            {
                Directory.CreateDirectory(tempDiagramFolderName);
            }

            FastZip diagramZip = new FastZip();
            diagramZip.CreateEmptyDirectories = true;
            diagramZip.CreateZip(tempDiagramFolderName + ".diag", tempDiagramFolderName, true, "");
            Directory.Delete(tempDiagramFolderName, true);
        }

        /// <summary>
        /// Writes the diagram's actions to Actions.xml in its working folder. Each file in the
        /// Actions folder must be named by an action GUID, since new Guid throws on any other name.
        /// A file is deleted unless its action still exists and is an UploadFile or Editor action.
        /// </summary>
        private void PersistActions(DiagramModel model, Collaboration diagram)
        {
            string folderPath = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Diagram);
            string actionsFolderPath = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Actions);
            string actionsFilePath = Path.Combine(folderPath, "Actions.xml");

            if (!Directory.Exists(actionsFolderPath))
            {
                Directory.CreateDirectory(actionsFolderPath);
            }

            if (File.Exists(actionsFilePath))
            {
                File.Delete(actionsFilePath);
            }

            DiagramActions actions = model.PresentationActions.GetDiagramActions(diagram.Id);
            string uploadsFolder = string.Empty;

            // Deletes unused upload files
            DirectoryInfo d = new DirectoryInfo(actionsFolderPath);
            FileInfo[] files = d.GetFiles();
            foreach (FileInfo file in files)
            {
                Guid actionId = new Guid(Path.GetFileNameWithoutExtension(file.FullName));
                PresentationAction action = actions[actionId];
                if (action == null || (action.Type != ActionType.UploadFile && action.Type != ActionType.Editor))
                {
                    File.Delete(file.FullName);
                }
            }

            PersistenceUtil.SerializeToXml(actions, actionsFilePath);
        }

        /// <summary>
        /// Creates the local folder and, in collaboration outside conversion, the shared one, then
        /// writes each custom artifact type through PersistCurtomArtifactType.
        /// </summary>
        private void PersistCustomArtifactsDefinitions(DiagramModel model)
        {
            string localArtifactsFolderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Artifacts);
            if (!Directory.Exists(localArtifactsFolderPath))
            {
                Directory.CreateDirectory(localArtifactsFolderPath);
            }

            if (model.ModelInfo.IsInCollaboration && !this.IsLoadingFromOrPersistingToPreviousVersion)
            {
                string artifactsCollabFolderPath = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Artifacts);
                if (!Directory.Exists(artifactsCollabFolderPath))
                {
                    Directory.CreateDirectory(artifactsCollabFolderPath);
                }
            }

            foreach (CustomArtifactType customArtifact in model.CustomArtifactTypes)
            {
                this.PersistCurtomArtifactType(model, customArtifact);
            }
        }

        /// <summary>
        /// Diagrams without an attribute value entry write nothing. Otherwise the values go to
        /// ExtendedAttributeValues.xml, and the attachments folder is pruned against them.
        /// </summary>
        private void PersistExtendedAttributesValues(DiagramModel model, Collaboration diagram)
        {
            if (!model.ExtendedAttributes.Values.ContainsKey(diagram.Id))
            {
                return;
            }

            string attachmentsFolder = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Attachments);
            string localFileName = Path.Combine(PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Diagram), "ExtendedAttributeValues.xml");
            DiagramAttributeValues diagramAttributeValues = model.ExtendedAttributes.Values[diagram.Id];
            if (File.Exists(localFileName))
            {
                File.Delete(localFileName);
            }

            PersistenceUtil.SerializeToXml(diagramAttributeValues, localFileName);

            // Verify that attachments folder exists
            if (!Directory.Exists(attachmentsFolder))
            {
                Directory.CreateDirectory(attachmentsFolder);
            }

            this.VerifyAttachments(diagramAttributeValues, attachmentsFolder);
        }

        /// <summary>
        /// Writes no pictures; it only deletes .png files whose GUID name no longer matches any
        /// element in the diagram, subprocesses included. Each .png name must parse as a GUID.
        /// </summary>
        private void PersistImageArtifactImages(DiagramModel model, Collaboration diagram)
        {
            string imagesFolder = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.ImageArtifactImages);
            if (!Directory.Exists(imagesFolder))
            {
                Directory.CreateDirectory(imagesFolder);
            }

            // Remove unused images
            DirectoryInfo d = new DirectoryInfo(imagesFolder);
            FileInfo[] files = d.GetFiles("*.png");
            foreach (FileInfo file in files)
            {
                Guid artifactId = new Guid(Path.GetFileNameWithoutExtension(file.FullName));
                GraphicalElementBase imageArtifact = BPMN20ModelUtil.GetElementRecursive(diagram, artifactId);
                if (imageArtifact == null)
                {
                    File.Delete(file.FullName);
                }
            }
        }

        private void PersistProcessAnalysis(DiagramModel model, Collaboration diagram)
        {
            this.PersistProcessAnalysisData(model, diagram);
            this.PersistProcessAnalysisResult(model, diagram);
        }

        private void PersistProcessAnalysisData(DiagramModel model, Collaboration diagram)
        {
            string tempDiagramFolderName = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Diagram);
            string diagramFileName = Path.Combine(tempDiagramFolderName, "ProcessAnalysisData.xml");
            if (File.Exists(diagramFileName))
            {
                File.Delete(diagramFileName);
            }

            DefinitionsAdapter definitionsAdapter = new DefinitionsAdapter();
            DISerializationUtil.Serialize(diagram.ProcessAnalysisData, diagramFileName);
        }

        /// <summary>
        /// Rebuilds ProcessAnalysisResult.xml as a ScenarioResults root with one Result element per
        /// scenario that has a non-empty SimulationResult. Each carries the scenario id as an
        /// attribute and the result as text. FileMode.Create truncates any existing file.
        /// </summary>
        private void PersistProcessAnalysisResult(DiagramModel model, Collaboration diagram)
        {
            string tempDiagramFolderName = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Diagram);
            string diagramFileName = Path.Combine(tempDiagramFolderName, "ProcessAnalysisResult.xml");
            if (File.Exists(diagramFileName))
            {
                File.Delete(diagramFileName);
            }

            var xmlDoc = new XmlDocument();
            XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlElement root = xmlDoc.CreateElement("ScenarioResults");

            xmlDoc.InsertBefore(xmldecl, xmlDoc.DocumentElement);
            xmlDoc.AppendChild(root);

            foreach (Scenario scenario in diagram.ProcessAnalysisData.Scenarios)
            {
                if (String.IsNullOrEmpty(scenario.SimulationResult))
                    continue;
                XmlText simulationResult = xmlDoc.CreateTextNode(scenario.SimulationResult);
                XmlElement resultNode = xmlDoc.CreateElement("Result");
                resultNode.SetAttribute("scenarioId", scenario.Id);
                resultNode.AppendChild(simulationResult);
                xmlDoc.DocumentElement.AppendChild(resultNode);
            }

            using (var fs = new FileStream(diagramFileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                xmlDoc.Save(fs);
            }
        }

        /// <summary>
        /// The attachments folder holds one subfolder per element, named by its GUID. A subfolder
        /// whose element has no values is deleted whole. Otherwise a file is kept only if some
        /// value's Content, or a table cell's Content, equals its full path. Every other file is
        /// deleted.
        /// </summary>
        private void VerifyAttachments(DiagramAttributeValues diagramAttributeValues, string folder)
        {
            if (!Directory.Exists(folder))
            {
                return;
            }

            string[] directories = Directory.GetDirectories(folder);
            for (int i = 0; i < directories.Length; i++)
            {
                // Lets check if the extended attribute is still valid
                string folderName = directories[i].Substring(directories[i].LastIndexOf(Path.DirectorySeparatorChar) + 1);
                ElementAttributeValues values = diagramAttributeValues[new Guid(folderName)];
                if (values != null)
                {
                    // Here check for unused files
                    string[] files = Directory.GetFiles(directories[i]);
                    for (int j = 0; j < files.Length; j++)
                    {
                        bool isValid = false;
                        foreach (ExtendedAttributeValue val in values.Values)
                        {
                            if (val.Content.CompareTo(files[j]) == 0)
                            {
                                isValid = true;
                                break;
                            }

                            // In case of tables loops to search in the table rows
                            if (val.TableValues != null && val.TableValues.Count > 0)
                            {
                                foreach (TableRowValues tableRowVals in val.TableValues)
                                {
                                    foreach (ExtendedAttributeValue tableVal in tableRowVals)
                                    {
                                        if (tableVal.Content.CompareTo(files[j]) == 0)
                                        {
                                            isValid = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // Delete the attachment
                        if (!isValid && File.Exists(files[j]))
                        {
                            File.Delete(files[j]);
                        }
                    }
                }
                else
                {
                    // Delete the folder
                    if (Directory.Exists(directories[i]))
                    {
                        Directory.Delete(directories[i], true);
                    }
                }
            }
        }

        /// <summary>
        /// Copies one converted diagram's files from the format 3 temp layout into the format 4
        /// layout. That covers the thumbnail, image artifact pictures, attachments and action
        /// files. Actions.xml is then written, plus attribute values if the model has any for the
        /// diagram.
        /// </summary>
        private void LoadDiagramFilesToTemp(DiagramModel model, Collaboration collaboration, DiagramModelV3 oldModel)
        {
            string diagramFileName = string.Format("{0}.xml", collaboration.Id.ToString());
            string localDiagramFolderPath = PersistenceUtil.GetFolderPath(model, collaboration.Id, ModelerSpecialFolder.Diagram);
            if (!Directory.Exists(localDiagramFolderPath))
            {
                Directory.CreateDirectory(localDiagramFolderPath);
            }

            string oldDiagramFolderPath = BackwardCompatibility.PersistenceUtil.GetFolderPath(oldModel, collaboration.Id, BackwardCompatibility.ModelerSpecialFolder.Diagram);
            string thumbnailFilePath = Path.Combine(oldDiagramFolderPath, "Thumbnail.png");
            if (File.Exists(thumbnailFilePath))
            {
                File.Copy(thumbnailFilePath, Path.Combine(localDiagramFolderPath, "Thumbnail.png"), true);
            }

            string imageArtifactsFolderPath = PersistenceUtil.GetFolderPath(model, collaboration.Id, ModelerSpecialFolder.ImageArtifactImages); // img folder
            string oldImageArtifactsFolderPath = BackwardCompatibility.PersistenceUtil.GetFolderPath(oldModel, collaboration.Id, BackwardCompatibility.ModelerSpecialFolder.ImageArtifactImages); // img folder
            PersistenceUtil.CopyFolder(oldImageArtifactsFolderPath, imageArtifactsFolderPath);

            string attachmentsFolderPath = PersistenceUtil.GetFolderPath(model, collaboration.Id, ModelerSpecialFolder.Attachments);
            string oldAttachmentsFolderPath = BackwardCompatibility.PersistenceUtil.GetFolderPath(oldModel, collaboration.Id, BackwardCompatibility.ModelerSpecialFolder.Attachments);
            PersistenceUtil.CopyFolder(oldAttachmentsFolderPath, attachmentsFolderPath);
            // Runs after the attachments are copied into the new folder, on the diagram's new
            // working folder.
            PersistenceUtil.ChangeAttributeValuesContent(model, collaboration, localDiagramFolderPath);

            string localDocumentationFolderPath = PersistenceUtil.GetFolderPath(model, collaboration.Id, ModelerSpecialFolder.Actions); // actions folder
            string oldDocumentationFolderPath = BackwardCompatibility.PersistenceUtil.GetFolderPath(oldModel, collaboration.Id, BackwardCompatibility.ModelerSpecialFolder.Actions); // actions folder
            PersistenceUtil.CopyFolder(oldDocumentationFolderPath, localDocumentationFolderPath);
            this.PersistActions(model, collaboration);

            if (model.ExtendedAttributes.Values.ContainsKey(collaboration.Id))
            {
                string attValuesFilePath = Path.Combine(localDiagramFolderPath, "ExtendedAttributeValues.xml");
                PersistenceUtil.SerializeToXml(model.ExtendedAttributes.Values[collaboration.Id], attValuesFilePath);
            }
        }

        /// <summary>
        /// Loads one diagram through the format 3 manager, by id when diagramId has a value and by
        /// file name otherwise. A temporary DiagramModelV3 carries the model's name, path, info and
        /// custom artifact types. The mapper turns the old diagram into a Collaboration, whose
        /// files are then copied into the format 4 layout. The old manager's temp files are deleted
        /// in the finally block.
        /// </summary>
        private Collaboration LoadDiagramFromPreviousVersion(DiagramModel model, Guid? diagramId, string diagramName)
        {
            var oldModel = new DiagramModelV3();
            oldModel.Name = model.Name;
            oldModel.Path = model.Path;
            oldModel.ModelInfo.CopyFrom(model.ModelInfo);
            oldModel.CustomArtifactTypes.AddRange(model.CustomArtifactTypes);

            Collaboration diagram = null;

            try
            {
                BusinessProcessDiagram businessProcessDiagram = null;
                if (diagramId.HasValue)
                {
                    businessProcessDiagram = ((BackwardCompatibility.FileSystemPersistenceManagerV3)this.PreviousPersistenceManager).LoadDiagram(oldModel, diagramId.Value);
                }
                else
                {
                    businessProcessDiagram = ((BackwardCompatibility.FileSystemPersistenceManagerV3)this.PreviousPersistenceManager).LoadDiagram(oldModel, diagramName);
                }

                diagram = DiagramModelV4Mapper.CopyFromDiagramModelV3(model, oldModel, businessProcessDiagram);
                this.LoadDiagramFilesToTemp(model, diagram, oldModel);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (oldModel != null)
                {
                    this.PreviousPersistenceManager.DeleteTempFiles(oldModel);
                }
            }

            return diagram;
        }

        /// <summary>
        /// Unpacks the .diag, which deletes it, then reads Diagram.xml and converts the XPDL
        /// package into a Collaboration. The adapter uses the model's extended attributes, custom
        /// artifact types and performers, so these must be loaded first. Errors propagate, and both
        /// LoadDiagram overloads treat them as a sign of the older format.
        /// </summary>
        private Collaboration LoadDiagramFromTempFile(DiagramModel model, string tempDiagramFileName, string diagramTempFolderPath)
        {
            this.ExtractZipFile(tempDiagramFileName, diagramTempFolderPath, true);

            // Changes the xpdl file to bpmn file
            PackageType pkg = new PackageType();
            Collaboration diagram = new Collaboration();
            BPMNXPDL22Adapter transformer = new BPMNXPDL22Adapter(this.ApplicationType, model.ExtendedAttributes, model.CustomArtifactTypes, model.Performers);

            StringBuilder xpdl = null;
            string tempDiagramFilePath = Path.Combine(diagramTempFolderPath, "Diagram.xml");
            using (StreamReader reader = new StreamReader(tempDiagramFilePath))
            {
                xpdl = new StringBuilder(reader.ReadToEnd());
            }

            if (xpdl != null)
            {
                pkg = DeserializeXpdlPackageFromXml(xpdl);
            }

            // Create an BPMN diagram from the XPDL package
            diagram = transformer.CreateBPMNDiagramFromXPDLPackage(pkg);
            diagram.IsOnlyOneProcess = false;

            return diagram;
        }

        /// <summary>
        /// Mirror of LoadDiagramFilesToTemp for saving in format 3. Files are copied from the
        /// format 4 diagram folders into the freshly created format 3 ones. The thumbnail copy does
        /// not overwrite, which relies on the old folder having just been recreated empty.
        /// </summary>
        private void PersistDiagramFilesInPreviousVersionToTemp(DiagramModelV3 modelInPreviousVersion, BusinessProcessDiagram businessProcessDiagram, DiagramModel model)
        {
            string diagramFileName = string.Format("{0}.xml", businessProcessDiagram.Id.ToString());
            string oldDiagramFolderPath = BackwardCompatibility.PersistenceUtil.GetFolderPath(modelInPreviousVersion, businessProcessDiagram.Id, BackwardCompatibility.ModelerSpecialFolder.Diagram);
            if (!Directory.Exists(oldDiagramFolderPath))
            {
                Directory.CreateDirectory(oldDiagramFolderPath);
            }

            string localDiagramFolderPath = PersistenceUtil.GetFolderPath(model, businessProcessDiagram.Id, ModelerSpecialFolder.Diagram);
            string thumbnailFilePath = Path.Combine(localDiagramFolderPath, "Thumbnail.png");
            if (File.Exists(thumbnailFilePath))
            {
                File.Copy(thumbnailFilePath, Path.Combine(oldDiagramFolderPath, "Thumbnail.png"));
            }

            string oldImageArtifactsFolderPath = BackwardCompatibility.PersistenceUtil.GetFolderPath(modelInPreviousVersion, businessProcessDiagram.Id, BackwardCompatibility.ModelerSpecialFolder.ImageArtifactImages); // img folder
            string imageArtifactsFolderPath = PersistenceUtil.GetFolderPath(model, businessProcessDiagram.Id, ModelerSpecialFolder.ImageArtifactImages);
            BackwardCompatibility.PersistenceUtil.CopyFolder(imageArtifactsFolderPath, oldImageArtifactsFolderPath);

            string oldAttachmentsFolderPath = BackwardCompatibility.PersistenceUtil.GetFolderPath(modelInPreviousVersion, businessProcessDiagram.Id, BackwardCompatibility.ModelerSpecialFolder.Attachments);
            string attachmentsFolderPath = PersistenceUtil.GetFolderPath(model, businessProcessDiagram.Id, ModelerSpecialFolder.Attachments);
            BackwardCompatibility.PersistenceUtil.CopyFolder(attachmentsFolderPath, oldAttachmentsFolderPath);
            BackwardCompatibility.PersistenceUtil.ChangeAttributeValuesContent(modelInPreviousVersion, businessProcessDiagram, oldDiagramFolderPath);

            string oldDocumentationFolderPath = BackwardCompatibility.PersistenceUtil.GetFolderPath(modelInPreviousVersion, businessProcessDiagram.Id, BackwardCompatibility.ModelerSpecialFolder.Actions); // actions folder
            string localDocumentationFolderPath = PersistenceUtil.GetFolderPath(model, businessProcessDiagram.Id, ModelerSpecialFolder.Actions); // actions folder
            BackwardCompatibility.PersistenceUtil.CopyFolder(localDocumentationFolderPath, oldDocumentationFolderPath);

            if (modelInPreviousVersion.ExtendedAttributes.Values.ContainsKey(businessProcessDiagram.Id))
            {
                string attValuesFilePath = Path.Combine(oldDiagramFolderPath, "ExtendedAttributeValues.xml");
                BackwardCompatibility.PersistenceUtil.SerializeToXml(modelInPreviousVersion.ExtendedAttributes.Values[businessProcessDiagram.Id], attValuesFilePath);
            }
        }

        /// <summary>
        /// Rewrites UploadFile and Editor action contents by plain text replacement of the old
        /// actions folder path with the new one. For example, "&lt;old actions&gt;\a.docx" becomes
        /// "&lt;new actions&gt;\a.docx". Other action types and diagrams without actions are left
        /// as they are.
        /// </summary>
        private void UpdatePathPresentationActions(DiagramModel model, DiagramModelV3 oldModel)
        {
            foreach (BusinessProcessDiagram businessProcessDiagram in oldModel.Diagrams)
            {
                string tempActionsFolderName = PersistenceUtil.GetFolderPath(model, businessProcessDiagram.Id, ModelerSpecialFolder.Actions);
                string tempFolderName = BackwardCompatibility.PersistenceUtil.GetFolderPath(oldModel, businessProcessDiagram.Id, BackwardCompatibility.ModelerSpecialFolder.Actions);
                if (oldModel.PresentationActions.ContainsKey(businessProcessDiagram.Id))
                {
                    DiagramActions actions = oldModel.PresentationActions.GetDiagramActions(businessProcessDiagram.Id);
                    foreach (PresentationAction action in actions)
                    {
                        if (action.Type == ActionType.UploadFile || action.Type == ActionType.Editor)
                        {
                            action.Content = action.Content.Replace(tempFolderName, tempActionsFolderName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Before saving in format 3, each diagram's action contents are passed through
        /// ChangePresentationActionsContent.
        /// </summary>
        private void UpdatePathPresentationActionsToOldVersion(DiagramModel model)
        {
            foreach (Collaboration businessProcessDiagram in model.Diagrams)
            {
                PersistenceUtil.ChangePresentationActionsContent(model, businessProcessDiagram.Id);
            }
        }

        /// <summary>
        /// Picks the first free file name in the folder and returns its full path. For "report.pdf"
        /// it tries "report.pdf", then "report (2).pdf", "report (3).pdf" and so on. Counting
        /// starts at 1, so the plain name is tried before any numbered one.
        /// </summary>
        private static string GetNewAttachmentFileName(string originalFileName, string elementAttachmentsFolder)
        {
            int counter = 1;
            string attachmentDestinationFile = null;

            do
            {
                attachmentDestinationFile = counter == 1
                                                ? Path.GetFileName(originalFileName)
                                                : string.Format(
                                                    "{0} ({1}){2}",
                                                    Path.GetFileNameWithoutExtension(originalFileName),
                                                    counter,
                                                    Path.GetExtension(originalFileName));

                attachmentDestinationFile = Path.Combine(elementAttachmentsFolder, attachmentDestinationFile);
                counter++;
            }
            while (File.Exists(attachmentDestinationFile));

            return attachmentDestinationFile;
        }

        #endregion Private methods
    }
}
