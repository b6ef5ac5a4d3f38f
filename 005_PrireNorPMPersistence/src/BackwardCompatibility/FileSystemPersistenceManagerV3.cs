/*
 * Loads and saves process models in a layout where each diagram is its own zipped .diag package,
 * and converts to and from the older layout handled by FileSystemPersistenceManagerV2. A model is
 * either one zip archive, which is unpacked into the model's temp path on load and rebuilt from a
 * staging folder on save, or a collaborative model. A collaborative model's path is a ModelInfo
 * XML file next to a shared folder holding per-diagram .diag and .lock files, definitions and
 * per-user files. Loading runs in a fixed order, because later steps resolve ids against objects
 * loaded earlier. Saving writes every part to the local temp folders, mirrors it into the shared
 * folder in collaboration, then zips the result or leaves the shared copies in place. Upgrading
 * and downgrading pass through a Project object that the V2 manager reads or writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using PrireNor.PM.BusinessEntities.BackwardCompatibility;
using System.IO;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.XPDL;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Actions;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Interfaces;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using System.Threading;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.Persistence.Preferences.Providers;
using PrireNor.PM.Persistence.Providers;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.Resources;
using System.Text;
using System.Xml;
using CustomProps = PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;
using OldActions = PrireNor.PM.BusinessEntities.BackwardCompatibility.Actions;
using Participant = PrireNor.PM.BusinessEntities.BPMN.Participant;
using Participants = PrireNor.PM.BusinessEntities.XPDL.Participants;
using Modification = PrireNor.PM.BusinessEntities.Common.Modification;
using Pool = PrireNor.PM.BusinessEntities.BPMN.Pool;
using OpenedElementType = PrireNor.PM.BusinessEntities.OpenedElementType;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    /// <summary>
    /// The base class gets DiagramModelV3 as this format's model and Project as the previous
    /// format's model, with ElementType for both remaining type arguments;
    /// PreviousPersistenceManager supplies the older manager that the chain falls back to.
    /// </summary>
    public class FileSystemPersistenceManagerV3 : ChainPersistenceManager<DiagramModelV3, Project, ElementType, ElementType>
    {
	#region Fields (1) 

        /// <summary>
        /// Written as Preferences.bpp into the staging folder when a non-collaborative model is
        /// zipped. LoadModel deletes that file right after extraction, so it exists only inside the
        /// archive and never reaches the loaded model's temp data.
        /// </summary>
        private const string PreferencesBppXML = "<?xml version=\"1.0\" encoding=\"utf-8\"?><ProjectPreferences><VersionFile version=\"3\" /></ProjectPreferences>";

	#endregion 

	#region Constructors (1) 

        /// <summary>
        /// Installs the V3 reader and writer for extended attributes. LoadExtendedAttribute reads
        /// definitions through it, and the upgrade path in
        /// LoadExtendedAttributesFromPreviousVersion writes through it, skipping definitions if it
        /// is ever null.
        /// </summary>
        public FileSystemPersistenceManagerV3()
        {
            this.ExtendedAttributePersistenceManager = new Documentation.ExtendedAttributePersistenceManagerV3();

            //Calculate ANSI encoding
            if (System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage == 1)
            {
                // DefaultCodePage is a static setting of the zip library, so this choice applies
                // to every archive read or written in the process afterwards, not only by this
                // instance. It is made only when the current culture reports OEM code page 1;
                // otherwise the library default is left alone.
                ICSharpCode.SharpZipLib.Zip.ZipConstants.DefaultCodePage = 437;
            }
        }


	#endregion 

	#region Properties (2) 

        /// <summary>
        /// A new V2 manager is built on every read of this property, receiving this instance's
        /// ApplicationType and CustomArtifactTypeManager. A caller that reads the property twice,
        /// as LoadModelFromPreviousVersion does for the header and then the full model, works with
        /// two separate instances that share only those two settings.
        /// </summary>
        protected override IModelPersistenceManager<Project, ElementType> PreviousPersistenceManager
        {
            get
            {
                FileSystemPersistenceManagerV2 persistenceManager = new FileSystemPersistenceManagerV2();
                persistenceManager.ApplicationType = ApplicationType;
                persistenceManager.CustomArtifactTypeManager = CustomArtifactTypeManager;

                return persistenceManager;
            }
        }


        /// <summary>
        /// Stamped into ModelInfo.FilePersistenceVersion by Persist and by
        /// LoadModelFromPreviousVersion, so any model saved or upgraded here carries 3 in its
        /// header.
        /// </summary>
        public override int SupportedPersistenceVersion
        {
            get
            {
                return 3;
            }
        }

	#endregion 

	#region Methods (68) 


	#region Public Methods (3) 

        /// <summary>
        /// Removes the model's whole temp folder recursively. Any failure, such as a file still
        /// held open by another process, is swallowed and can leave the folder partly or fully in
        /// place; callers get no signal either way.
        /// </summary>
        public override void DeleteTempFiles(DiagramModelV3 model)
        {
            string modelTempPath = model.GetTempPath();

            if(Directory.Exists(modelTempPath))
            {
                try
                {
                    Directory.Delete(modelTempPath, true);
                }
                catch
                {
                    //Suppress error
                }
            }
        }

        /// <summary>
        /// Returns the model header in one of three ways, tried in order: the path itself parsed as
        /// ModelInfo XML, then ModelInfo.xml extracted from the zip archive at that path, then the
        /// V2 manager's reader. Failures of the first two steps are swallowed so the next one is
        /// tried.
        /// </summary>
        public override ModelInfo LoadModelInfo(DiagramModelV3 model)
        {
            ModelInfo result;

            try
            {
                // A collaborative model's path is the header file Persist writes beside the shared
                // folder, so a successful parse marks the model collaborative and returns at once.
                // A zip archive fails to parse as XML and falls through to the extraction below.
                result = PersistenceUtil.DeserializeFromXml<ModelInfo>(model.Path);
                result.IsInCollaboration = true;

                return result;
            }
            catch
            {
                //No problem, continue
            }

            // Each call extracts into its own GUID-named folder below a fixed subfolder of the
            // system temp path, so two concurrent calls never read each other's files; the finally
            // block removes the folder again.
            string directory = Path.Combine(Path.Combine(Path.GetTempPath(), "BPM")
                                            , Guid.NewGuid().ToString());

            FastZip zip;

            if(!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            try
            {
                // Every entry path is checked before anything is extracted. An archive with an
                // entry that would land outside the folder throws, the empty catch swallows it,
                // and the method ends up handing the file to the V2 reader.
                EnsureZipEntriesInFolder(model.Path, directory);

                zip = new FastZip();
                // The filter restricts extraction to ModelInfo.xml; the loop then checks the exact
                // file name before deserializing, and a header found in an archive is marked not
                // collaborative.
                zip.ExtractZip(model.Path, directory, "ModelInfo.xml");

                string[] fileList = Directory.GetFiles(directory);
                foreach(string file in fileList)
                {
                    if(string.Compare(Path.GetFileName(file), "ModelInfo.xml") == 0)
                    {
                        result = PersistenceUtil.DeserializeFromXml<ModelInfo>(file);
                        result.IsInCollaboration = false;

                        return result;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Runs even when a header was found and returned from inside the try, so the
                // extraction folder never outlives the call.
                if(Directory.Exists(directory))
                {
                    Directory.Delete(directory, true);
                }
            }

            // Reached when the archive has no ModelInfo.xml or any step above failed. The file is
            // then treated as the older format, and a Project carrying only name and path is
            // passed to the V2 reader.
            Project oldModel = new Project();
            oldModel.Name = model.Name;
            oldModel.Path = model.Path;

            return PreviousPersistenceManager.LoadModelInfo(oldModel);
        }

        /// <summary>
        /// Saves the model. Each diagram is packed into a .diag file in a staging folder, and every
        /// other part is written to the local temp folders. In collaboration, diagrams, lock files
        /// and the header are mirrored into the shared folder; otherwise the staging folder is
        /// completed and zipped over model.Path. A null model is ignored. The staging folder is
        /// deleted at the end in both modes.
        /// </summary>
        public override void Persist(DiagramModelV3 model)
        {
            if(model == null)
            {
                return;
            }

            string modelTempPath = model.GetTempPath();
            // The staging folder takes a new GUID name per call; it receives the .diag files and,
            // for archive models, every file that goes into the zip.
            string tempPath = Path.Combine(Path.GetTempPath(),Guid.NewGuid().ToString());
            // Shared folder of a collaborative model: the model file's directory plus its name
            // without extension, so C:\Models\Sales.bpmc gives C:\Models\Sales.
            string collaborationFolder = Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path));

            if(!Directory.Exists(modelTempPath))
            {
                Directory.CreateDirectory(modelTempPath);
            }

            if(Directory.Exists(tempPath))
            {
                Directory.Delete(tempPath, true);
            }

            Directory.CreateDirectory(tempPath);

            // The shared folder must exist before the diagram loop, because each diagram's .diag
            // and .lock files are copied into it.
            if(model.ModelInfo.IsInCollaboration && !Directory.Exists(collaborationFolder))
            {
                Directory.CreateDirectory(collaborationFolder);
            }

            //Generate diagram files
            //Check if modifications to be make
            bool makeNewModification;
            Modification mod, newMod;
            TimeSpan elapsedTime;
            string diagramFileName, collaborationDiagramFileName, collaborationLockFileName;
            foreach(BusinessProcessDiagram diagram in model.Diagrams)
            {
                // Modification records are kept only for diagrams with HasChanged set. A change by
                // the same user, compared case-insensitively, within 10 minutes of that user's
                // last record only moves the record's date to now. An older record, another user's
                // record, or no record adds a new one. For example, a save 4 minutes after one's
                // own last record updates it, and a save 12 minutes after adds a record.
                makeNewModification = false;
                //Check

                if(diagram.HasChanged)
                {
                    if(diagram.Modifications.Count > 0)
                    {
                        // Only the last record is considered; earlier records are never updated
                        // here.
                        mod = diagram.Modifications[diagram.Modifications.Count - 1];

                        if(string.Compare(mod.UserName, PrireNor.PM.BusinessEntities.User.UserInfo.CurrentUserName, true) == 0)
                        {
                            // Record dates are kept in UTC, so the elapsed time is measured
                            // against DateTime.UtcNow; a local timestamp here would shift the
                            // 10-minute window by the UTC offset.
                            elapsedTime = DateTime.UtcNow - mod.Date;

                            if(elapsedTime.TotalMinutes >= 10)
                            {
                                makeNewModification = true;
                            }
                            else
                            {
                                // Moving the existing record's date extends the current editing
                                // session, so frequent saves by one user do not add a record each
                                // time.
                                mod.Date = DateTime.UtcNow;
                            }
                        }
                        else
                        {
                            // When someone else made the last change, the saving user always gets
                            // a new record, whatever the timing.
                            makeNewModification = true;
                        }
                    }
                    else
                    {
                        makeNewModification = true;
                    }
                }

                if(makeNewModification)
                {
                    newMod = new Modification();
                    newMod.UserName = PrireNor.PM.BusinessEntities.User.UserInfo.CurrentUserName;
                    newMod.Date = DateTime.UtcNow;
                    diagram.Modifications.Add(newMod);
                }

                // Unlike the records above, ModificationDate receives a local timestamp on every
                // save of every diagram, changed or not.
                diagram.ModificationDate.Add(DateTime.Now);
                // GenerateDiagramFile rewrites the diagram's working folder and zips it into the
                // staging folder as <id>.diag, returning that file's path.
                diagramFileName = GenerateDiagramFile(model, diagram, tempPath);

                if(model.ModelInfo.IsInCollaboration)
                {
                    // In collaboration each diagram is published as <shared folder>\<id>.diag,
                    // overwriting the previous copy, with a companion <id>.lock file beside it.
                    collaborationDiagramFileName = Path.Combine(collaborationFolder, diagram.Id.ToString() + ".diag");
                    collaborationLockFileName = Path.Combine(collaborationFolder, diagram.Id.ToString() + ".lock");

                    //Copy the file to the collaboration folder
                    File.Copy(diagramFileName, collaborationDiagramFileName, true);

                    // A lock file is created only when none exists, and it is written as unlocked.
                    // The in-memory LockInfo is set to unlocked as well. An existing lock file,
                    // which may reflect another user's lock, is left untouched.
                    if(!File.Exists(collaborationLockFileName))
                    {
                        diagram.LockInfo.IsLocked = false;

                        // The file holds LockInfo's text form, which LoadDiagramLockInfo and
                        // LoadDiagram(string) read back with LockInfo.LoadFromString.
                        using(StreamWriter sw = new StreamWriter(collaborationLockFileName))
                        {
                            sw.Write(diagram.LockInfo.ToString());
                        }
                    }
                }
            }

            // Each Persist* step writes its part into the local temp folders and, in
            // collaboration, into the shared folder. The staging copies further down read several
            // of these local files, such as the participants file and the default user's
            // preference files, so these steps must run first.
            PersistPerformers(model);
            PersistCategories(model);

            //Persist global model attributes
            PersistExtendedAttributes(model);

            //Save artifacts
            PersistCustomArtifactsDefinitions(model);

            // The default user folder must exist before the printing, user and documentation
            // preference files are written into it; for archive models those three files are
            // copied from it into the staging folder below.
            string userDefaultFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser);
            if(!Directory.Exists(userDefaultFolder))
            {
                Directory.CreateDirectory(userDefaultFolder);
            }

            //Save printing preferences
            PersistPrintingPreferences(model);

            //Save user preferences
            PersistUserPreferences(model);

            //Save documentation settings
            PersistDocumentationSettings(model);

            //Save local user information
            PersistUserInfo(model);

            //Delete the model info if exists
            string modelInfoFile = Path.Combine(model.GetTempPath(), "ModelInfo.xml");
            // The previous header is removed and rewritten with the current local time, the fixed
            // application version string and persistence version 3.
            if(File.Exists(modelInfoFile))
            {
                File.Delete(modelInfoFile);
            }

            //Persist model information
            model.ModelInfo.ModifiedDate = DateTime.Now;
            model.ModelInfo.ModifiedVersion = "2.5.1.1";
            model.ModelInfo.FilePersistenceVersion = SupportedPersistenceVersion;

            // This ModelInfo.xml in the model temp path is the single source for both the shared
            // header copy and the archive's copy.
            PersistenceUtil.SerializeToXml(model.ModelInfo, modelInfoFile);

            if(model.ModelInfo.IsInCollaboration)
            {
                // The collaborative header goes beside the shared folder as <model name>.bpmc.
                // LoadModelInfo recognises such a file as collaborative because it parses directly
                // as ModelInfo XML.
                string modelInfoCollaboration = Path.Combine(Path.GetDirectoryName(collaborationFolder), model.Name + ".bpmc");
                File.Copy(modelInfoFile, modelInfoCollaboration, true);
            }

            //Copy the files to the temporal folders
            if(!model.ModelInfo.IsInCollaboration)
            {
                //Copy documentation files
                PersistenceUtil.CopyFolder(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation), Path.Combine(tempPath, "Documentation"));

                //Copy artifacts
                PersistenceUtil.CopyFolder(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Artifacts), Path.Combine(tempPath, "PrireNorArtifacts"));

                //Copy users folder
                string usersFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Users);
                // From here on only archive models are handled. Documentation and artifacts have
                // just been copied into the staging folder; next come every user folder except the
                // default one, then the current user's info, the default preferences,
                // participants, the header and Preferences.bpp, and finally the zip.
                string destUsersFolder = Path.Combine(tempPath, ModelerSpecialFolder.Users.ToString());
                string destUserFolder, directory;

                foreach(string userDirectory in Directory.GetDirectories(usersFolder))
                {
                    directory = Path.GetFileName(userDirectory);

                    // The default user folder is skipped, compared by name case-insensitively,
                    // because its preference files are copied separately into a Users\Default
                    // folder in the staging area below.
                    if(string.Compare(directory, Path.GetFileName(userDefaultFolder), true) != 0)
                    {
                        destUserFolder = Path.Combine(destUsersFolder, directory);
                        PersistenceUtil.CopyFolder(userDirectory, destUserFolder);
                    }
                }

                //Save the current user's information and preferences
                string destCurrentUserFolder = Path.Combine(Path.Combine(tempPath, ModelerSpecialFolder.Users.ToString()), UserInfo.CurrentUserName);
                // The current user's folder is created both in staging and in the local Users
                // folder, so the UserInfo.xml copy below has a target even for a user saving this
                // model for the first time.
                string sourceCurrentUserFolder = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Users),PrireNor.PM.BusinessEntities.User.UserInfo.CurrentUserName);

                if(!Directory.Exists(destCurrentUserFolder))
                {
                    Directory.CreateDirectory(destCurrentUserFolder);
                }

                if(!Directory.Exists(sourceCurrentUserFolder))
                {
                    Directory.CreateDirectory(sourceCurrentUserFolder);
                }

                //Copy user information
                string destUserInfo = Path.Combine(destCurrentUserFolder, "UserInfo.xml");
                
                // Unless the user's own folder was copied above with a UserInfo.xml in it, the
                // file is written fresh from UserManager.CurrentUser. The staged file is then
                // copied back to the local Users folder, overwriting, so both places hold the same
                // version.
                if(!File.Exists(destUserInfo))
                {
                    UserManager.SaveUserInfo(UserManager.CurrentUser, destUserInfo);
                }

                File.Copy(destUserInfo, Path.Combine(sourceCurrentUserFolder, "UserInfo.xml"), true);

                //Copy default user preferences and printing preferences
                string sourceDefaultUserFolder = Path.Combine(Path.Combine(tempPath, ModelerSpecialFolder.Users.ToString()), "Default");
                if(!Directory.Exists(sourceDefaultUserFolder))
                {
                    Directory.CreateDirectory(sourceDefaultUserFolder);
                }
                // These copies need all three files to exist in the default user folder;
                // PersistPrintingPreferences, PersistUserPreferences and
                // PersistDocumentationSettings have just written them there.
                File.Copy(Path.Combine(userDefaultFolder, "UserPreferences.xml"), Path.Combine(sourceDefaultUserFolder, "UserPreferences.xml"),true);
                File.Copy(Path.Combine(userDefaultFolder, "PrintingPreferences.xml"), Path.Combine(sourceDefaultUserFolder, "PrintingPreferences.xml"),true);
                File.Copy(Path.Combine(userDefaultFolder, "DocumentationSettings.xml"), Path.Combine(sourceDefaultUserFolder, "DocumentationSettings.xml"),true);

                //Copy header and footer images
                PersistenceUtil.CopyFolder(Path.Combine(userDefaultFolder, "ImagesHeaderFooter"), Path.Combine(sourceDefaultUserFolder, "ImagesHeaderFooter"));

                // The Participants special folder resolves to a file, the one PersistPerformers
                // wrote, and it lands in the archive root as Participants.xml.
                string participants = PersistenceUtil.GetFolderPath(model,ModelerSpecialFolder.Participants);
                File.Copy(participants, Path.Combine(tempPath, "Participants.xml"), true);

                //Copiar el modelinfo.xml
                File.Copy(modelInfoFile, Path.Combine(tempPath, "ModelInfo.xml"), true);
                File.WriteAllText(Path.Combine(tempPath, "Preferences.bpp"), PreferencesBppXML);

                //Create the file
                FastZip fastZip = new FastZip();
                // CreateEmptyDirectories keeps empty folders, such as an unused documentation
                // folder, inside the archive; the staging folder is then zipped recursively into
                // the file at model.Path.
                fastZip.CreateEmptyDirectories = true;
                fastZip.CreateZip(model.Path, tempPath, true, "");
            }

            // Removed in both modes; for a collaborative model the .diag files were already copied
            // to the shared folder inside the loop.
            Directory.Delete(tempPath, true);
        }

	#endregion Public Methods 

	#region Protected Methods (3) 

        /// <summary>
        /// Unpacks the model and loads all its parts into the in-memory model. An archive model is
        /// copied beside its temp folder, checked and extracted. A collaborative model only gets
        /// its header copied in as ModelInfo.xml, because diagrams, definitions and user data are
        /// read from the shared folder. Returns the same model object.
        /// </summary>
        protected override DiagramModelV3 LoadModel(DiagramModelV3 model)
        {
            string modelTempPath = model.GetTempPath();

            // The temp folder is wiped first so files left over from an earlier session cannot mix
            // with the freshly extracted ones.
            if(Directory.Exists(modelTempPath))
            {
                Directory.Delete(modelTempPath, true);
            }

            if(!model.ModelInfo.IsInCollaboration)
            {
                // The archive is copied to <temp path>.zip and extracted from that copy, which
                // ExtractZipFile then deletes, so model.Path itself is only read by this one copy.
                File.Copy(model.Path, modelTempPath + ".zip");
                ExtractZipFile(modelTempPath + ".zip", modelTempPath, true);
            }
            else
            {
                // The temp folder starts empty in collaboration, and ModelInfo.xml is taken
                // straight from model.Path, which for such models is the header file itself.
                if(!Directory.Exists(modelTempPath))
                {
                    Directory.CreateDirectory(modelTempPath);
                }

                File.Copy(model.Path, Path.Combine(model.GetTempPath(), "ModelInfo.xml"), true);
            }

            // Preferences.bpp only marks the archive and is not part of the loaded data, so it is
            // removed after extraction.
            string preferencesFile = Path.Combine(modelTempPath, "Preferences.bpp");
            if(File.Exists(preferencesFile))
            {
                File.Delete(preferencesFile);
            }

            // The order matters. Definitions and artifact types must be in the model before any
            // diagram is loaded, because LoadDiagram gives model.ExtendedAttributes and
            // model.CustomArtifactTypes to the XPDL converter.
            LoadParticipants(model);
            LoadCategories(model);
            LoadExtendedAttributes(model);
            LoadCustomArtifactsTypesDefinitions(model);

            // Every custom artifact type gets an element type entry, keyed by its id, so
            // attributes can be attached to it even when no order file mentioned it.
            foreach(CustomArtifactType artifactType in model.CustomArtifactTypes)
            {
                if(!model.ExtendedAttributes.ElementTypes.Contains(artifactType.Id))
                {
                    model.ExtendedAttributes.ElementTypes.Add(new AttributeElementTypeItem<ElementType>(artifactType.Id));
                }
            }

            // RelateSubProcess runs only after every diagram is loaded, because a reusable
            // subprocess may point at a diagram that comes later in the loading loop.
            LoadDiagrams(model);
            RelateSubProcess(model);

            string defaultUserFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser);
            if(!Directory.Exists(defaultUserFolder))
            {
                Directory.CreateDirectory(defaultUserFolder);
            }

            string usersFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Users);

            // In collaboration every shared user folder except the default one is copied into the
            // local Users folder. Then the current user's shared folder is created, given the
            // local UserInfo.xml or one written from UserManager.CurrentUser, and copied into the
            // local default user folder.
            if(model.ModelInfo.IsInCollaboration)
            {
                string collaborationUsersFolder = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Users);
                string collaborationCurrentUserFolder = Path.Combine(collaborationUsersFolder, PrireNor.PM.BusinessEntities.User.UserInfo.CurrentUserName);
                string directory;

                //Copy the users from the collaboration folder
                foreach(string userDirectory in Directory.GetDirectories(collaborationUsersFolder))
                {
                    directory = Path.GetFileName(userDirectory);

                    if(directory.CompareTo(Path.GetFileName(defaultUserFolder)) != 0)
                    {
                        PersistenceUtil.CopyFolder(userDirectory, Path.Combine(usersFolder, directory));
                    }
                }

                if(!Directory.Exists(collaborationCurrentUserFolder))
                {
                    Directory.CreateDirectory(collaborationCurrentUserFolder);
                }

                //Copy the local user information
                string sourceUserInfo = Path.Combine(UserSettingsProvider.LocalSettingsPath, "UserInfo.xml");
                string destUserInfo = Path.Combine(collaborationCurrentUserFolder, "UserInfo.xml");

                // The UserInfo.xml under the local settings path takes precedence; only when it
                // does not exist is the current user object saved instead.
                if(File.Exists(sourceUserInfo))
                {
                    File.Copy(sourceUserInfo, destUserInfo, true);
                }
                else
                {
                    UserManager.SaveUserInfo(UserManager.CurrentUser, destUserInfo);
                }

                // After this copy the local default user folder holds the current user's shared
                // preference files, which LoadPrintingPreferences, LoadUserPreferences and
                // LoadDocumentationSettings read further down.
                PersistenceUtil.CopyFolder(collaborationCurrentUserFolder, defaultUserFolder);
            }

            // The user list is rebuilt from scratch, one call per local user folder; LoadUserInfo
            // returns null and adds nothing for folders it decides to skip.
            model.Users.Clear();

            foreach(string userDirectory in Directory.GetDirectories(usersFolder))
            {
                LoadUserInfo(model, userDirectory);
            }

            // Documentation settings come after everything else because they resolve diagram, pool
            // and element ids against the diagrams loaded above.
            LoadComments(model);
            LoadPrintingPreferences(model);
            LoadUserPreferences(model);
            LoadDocumentationSettings(model);

            //A model that can't be saved in its location loses its path
            if(!model.ModelInfo.IsInCollaboration)
            {
                // An archive model whose file is read-only, marked temporary or locked, or that
                // lies under the internet cache or local application data folder (compared
                // case-insensitively), gets an empty Path, so the loaded model is no longer tied
                // to that location.
                FileInfo fileInfo = new FileInfo(model.Path);

                if((fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly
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
        /// Upgrades an older file. The V2 manager loads it into a Project, and every part is
        /// converted into V3 objects and written into a fresh temp layout for this model. The
        /// result can then be worked on and saved as V3 without reading the old file again. The old
        /// temp folder is removed at the end.
        /// </summary>
        protected override DiagramModelV3 LoadModelFromPreviousVersion(DiagramModelV3 model)
        {
            Project oldModel = new Project();
            oldModel.Name = model.Name;
            oldModel.Path = model.Path;

            // The header is read first and copied into model.ModelInfo, then the full model; a
            // null Project aborts with an ApplicationException before anything in the new temp
            // path is touched.
            model.ModelInfo.CopyFrom(PreviousPersistenceManager.LoadModelInfo(oldModel));
            oldModel = PreviousPersistenceManager.Load(oldModel);

            if(oldModel == null)
            {
                throw new ApplicationException("Error loading a model with a previous version of persistence.");
            }

            string modelTempPath = model.GetTempPath();
            string oldModelTempPath = oldModel.GetTempPath();

            try
            {
                if(Directory.Exists(modelTempPath))
                {
                    Directory.Delete(modelTempPath, true);
                }

                // A short pause separates the recursive delete of the temp folder from re-creating
                // a folder at the same path.
                Thread.Sleep(50);
                Directory.CreateDirectory(modelTempPath);

                //Model information
                model.ModelInfo.FilePersistenceVersion = SupportedPersistenceVersion;
                // The header is written already carrying persistence version 3.
                string modelInfoFile = Path.Combine(modelTempPath, "ModelInfo.xml");
                PersistenceUtil.SerializeToXml(model.ModelInfo, modelInfoFile);

                //Participants
                model.Participants.Clear();
                // Participants are taken over from the old model and written in XPDL form as
                // Participants.xml in the new temp root.
                model.Participants.AddRange(oldModel.Participants);
                string participantsFile = Path.Combine(modelTempPath, "Participants.xml");
                PersistenceUtil.SerializeToXml(BPMNXPDL21Adapter.GetParticipantsXPDL(model.Participants), participantsFile);

                // Attribute definitions are converted before diagrams, because the per-diagram
                // value conversion looks up model.ExtendedAttributes.Definitions. Artifact types
                // follow the diagrams, and the preference conversions run last.
                LoadExtendedAttributesFromPreviousVersion(model, oldModel, modelTempPath);
                LoadDiagramsFromPreviousVersion(model, oldModel, modelTempPath, oldModelTempPath);
                LoadCustomArtifactTypesFromPreviousVersion(model, oldModel);

                // The default user folder must exist before the three preference converters write
                // their files into it.
                string defaultUserFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser);
                if(!Directory.Exists(defaultUserFolder))
                {
                    Directory.CreateDirectory(defaultUserFolder);
                }

                LoadUserPreferencesFromPreviousModel(model, oldModel);
                LoadPrintingPreferencesFromPreviousVersion(model, oldModel, oldModelTempPath);
                LoadDocumentationSettingsFromPreviousVersion(model, oldModel);
            }
            finally
            {
                // The old model's temp folder is removed whether the conversion succeeded or
                // threw.
                if(Directory.Exists(oldModelTempPath))
                {
                    Directory.Delete(oldModelTempPath, true);
                }
            }

            return model;
        }

        /// <summary>
        /// Saves in an older persistence format. A Project is filled from this model, with its
        /// supporting files prepared in the Project's temp layout, and handed to the V2 manager
        /// along with the requested version. A null model is ignored. The old temp folder is always
        /// removed afterwards.
        /// </summary>
        protected override void PersistInPreviousVersion(DiagramModelV3 model, int persistenceVersion)
        {
            if(model == null)
            {
                return;
            }

            // The Project gets only name and path; its temp path decides where the old layout is
            // built.
            Project oldModel = new Project();
            oldModel.Name = model.Name;
            oldModel.Path = model.Path;

            string oldModelTempPath = oldModel.GetTempPath();

            try
            {
                if(Directory.Exists(oldModelTempPath))
                {
                    Directory.Delete(oldModelTempPath, true);
                }

                Directory.CreateDirectory(oldModelTempPath);

                // The V2 manager's own folder helper gives the documentation folder of the old
                // layout, created up front.
                string documentationFolder = FileSystemPersistenceManagerV2.GetFolderPath(oldModel, ModelerSpecialFolder.Documentation);
                Directory.CreateDirectory(documentationFolder);

                oldModel.Participants.Clear();
                oldModel.Participants.AddRange(model.Participants);

                // Definitions go first: CopyDiagramsToOldModel converts each diagram's attribute
                // values and actions, and both look up the custom properties created here.
                CopyExtendedAttributeDefinitionsToOldModel(model, oldModel);
                CopyDiagramsToOldModel(model, oldModel);
                CopyDocumentationSettingsToOldModel(model, oldModel);
                CopyCustomArtifactTypesToOldModel(model, oldModel);
                CopyPreferencesToOldModel(model, oldModel);

                // The V2 manager writes the old file from the Project and the files prepared in
                // its temp layout.
                PreviousPersistenceManager.Persist(oldModel, persistenceVersion);
            }
            finally
            {
                // Removed whether or not the V2 manager succeeded.
                if(Directory.Exists(oldModelTempPath))
                {
                    Directory.Delete(oldModelTempPath, true);
                }
            }
        }

	#endregion Protected Methods 

	#region Private Methods (19) 

        /// <summary>
        /// Extracts all entries of an existing zip into folderName after every entry path has been
        /// checked; a missing zip file is ignored without error. When deleteZipFile is set, the zip
        /// is removed afterwards and a failed delete is ignored.
        /// </summary>
        private void ExtractZipFile(string zipFileName, string folderName, bool deleteZipFile)
        {
            FastZip fastZip = new FastZip();

            if(File.Exists(zipFileName))
            {
                // The check throws before anything is written, so a rejected archive leaves the
                // target folder as it was.
                EnsureZipEntriesInFolder(zipFileName, folderName);
                fastZip.ExtractZip(zipFileName, folderName, "");

                if(deleteZipFile)
                {
                    try
                    {
                        File.Delete(zipFileName);
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Throws InvalidDataException when any entry would resolve to a place outside folderName.
        /// Entry names use '/' and may start with a separator; both are normalised before
        /// Path.GetFullPath resolves "." and ".." parts. With folder C:\t\x, the entry "a/b.xml"
        /// resolves to C:\t\x\a\b.xml and passes, while "../y.xml" resolves to C:\t\y.xml and
        /// throws.
        /// </summary>
        private static void EnsureZipEntriesInFolder(string zipFileName, string folderName)
        {
            // The trailing separator makes the prefix test exact, so C:\t\xy\file does not count
            // as being inside C:\t\x.
            string baseFolder = Path.GetFullPath(folderName).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

            // Opening the archive reads only its entry list; nothing is extracted here, and the
            // file is closed when the using block ends.
            using(ZipFile zipFile = new ZipFile(zipFileName))
            {
                foreach(ZipEntry entry in zipFile)
                {
                    // Leading separators are trimmed because Path.Combine returns a rooted second
                    // argument unchanged; an entry such as "/x" is therefore treated as relative
                    // to the folder.
                    string entryName = entry.Name.Replace('/', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar);
                    string target = Path.GetFullPath(Path.Combine(baseFolder, entryName));

                    // The second test admits an entry that resolves to the folder itself, such as
                    // "./", whose full path lacks the trailing separator. Both comparisons ignore
                    // case.
                    if(!target.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase)
                        && string.Compare(target + Path.DirectorySeparatorChar, baseFolder, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        throw new InvalidDataException("Zip entry '" + entry.Name + "' is outside the target folder.");
                    }
                }
            }
        }

        /// <summary>
        /// Writes all of a diagram's files into its working folder and packs that folder into
        /// &lt;folder&gt;\&lt;id&gt;.diag, returning the package path. Diagram.xml holds the XPDL
        /// package built from the diagram. Actions, image cleanup and attribute values are handled
        /// before zipping, so the package contains their current state.
        /// </summary>
        private string GenerateDiagramFile(DiagramModelV3 model, BusinessProcessDiagram diagram, string folder)
        {
            BPMNXPDL21Adapter converter = new BPMNXPDL21Adapter(ApplicationType);

            // The diagram's working folder under the model temp path; it is reused across saves
            // and is what LoadDiagram fills on load.
            string folderName = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Diagram);
            string fileName = Path.Combine(folderName, "Diagram.xml");

            if(!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }

            if(File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            PackageType package = converter.CreateXPDLPackageFromBPMNDiagram(diagram, null);
            PersistenceUtil.SerializeToXml(package, fileName);

            PersistActions(model, diagram);
            PersistImageArtifactImages(model, diagram);
            PersistExtendedAttributesValues(model, diagram);

            string diagramFile = Path.Combine(folder,diagram.Id.ToString() + ".diag");

            FastZip fastZip = new FastZip();
            fastZip.CreateEmptyDirectories = true;
            // The package is named after the diagram id because LoadDiagrams only loads .diag
            // files whose base name is a GUID.
            fastZip.CreateZip(diagramFile, folderName, true, "");

            return diagramFile;
        }

        /// <summary>
        /// Loads one custom artifact type from "&lt;id&gt;.xml". In collaboration the shared file
        /// first replaces the local one. Returns null when there is no local file. The loaded type
        /// replaces the model entry with the same id or is appended. If CustomArtifactTypeManager
        /// knows that id, the manager's instance takes the slot instead, while the method still
        /// returns the deserialized object.
        /// </summary>
        private CustomArtifactType LoadCustomArtifactType(DiagramModelV3 model, Guid customArtifactTypeId)
        {
            string fileName = string.Format("{0}.xml", customArtifactTypeId.ToString());
            string file = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Artifacts), fileName);
            string collaborationCustomTypeFile;

            if(model.ModelInfo.IsInCollaboration)
            {
                // The shared file is expected to exist. Because this File.Copy does not overwrite,
                // the local copy is deleted before copying.
                collaborationCustomTypeFile = Path.Combine(PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Artifacts), fileName);

                if(File.Exists(file))
                {
                    File.Delete(file);
                }

                File.Copy(collaborationCustomTypeFile, file);
            }

            if(!File.Exists(file))
            {
                return null;
            }

            CustomArtifactType customArtifactType = PersistenceUtil.DeserializeFromXml<CustomArtifactType>(file);
            CustomArtifactType currentCustomArtifactType = model.CustomArtifactTypes[customArtifactTypeId];

            if(currentCustomArtifactType == null)
            {
		model.CustomArtifactTypes.Add(customArtifactType);
            }
            else
            {
                // Replacement keeps the position of the existing entry in the collection.
                int pos = model.CustomArtifactTypes.IndexOf(currentCustomArtifactType);
		model.CustomArtifactTypes[pos] = customArtifactType;
            }

            CustomArtifactType managerCustomArtifactType = CustomArtifactTypeManager.CustomArtifactTypes[customArtifactTypeId];

            if(managerCustomArtifactType != null)
            {
                // pos is the slot of the deserialized type just stored; the manager's instance is
                // written over it.
                int pos = model.CustomArtifactTypes.IndexOf(customArtifactType);
                model.CustomArtifactTypes[pos] = managerCustomArtifactType;
            }

            return customArtifactType;
        }

        /// <summary>
        /// Loads every artifact type file whose base name is a GUID, from the shared folder in
        /// collaboration or the local folder otherwise; other .xml files are ignored. The local
        /// folder is created in both modes because LoadCustomArtifactType copies shared files into
        /// it.
        /// </summary>
        private void LoadCustomArtifactsTypesDefinitions(DiagramModelV3 model)
        {
            string folderName = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Artifacts);
            string actualFolder = folderName;

            if(model.ModelInfo.IsInCollaboration)
            {
                actualFolder = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Artifacts);
            }

            if(!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }

            DirectoryInfo directory = new DirectoryInfo(actualFolder);
            FileInfo[] definitionFiles = directory.GetFiles("*.xml");
            string fileNameWithoutExtension;
            foreach(FileInfo aFile in definitionFiles)
            {
                fileNameWithoutExtension = Path.GetFileNameWithoutExtension(aFile.Name);

                // IsGuid filters out files whose names the Guid constructor below would reject.
                if(StringUtil.IsGuid(fileNameWithoutExtension))
                {
                    LoadCustomArtifactType(model, new Guid(fileNameWithoutExtension));
                }
            }
        }

        /// <summary>
        /// Finds the diagram packages, &lt;guid&gt;.diag files in the model temp path or in the
        /// shared folder for collaboration, and loads each by id; LoadDiagram decides for itself
        /// where to read the package.
        /// </summary>
        private void LoadDiagrams(DiagramModelV3 model)
        {
            string folderName = model.GetTempPath();

            if(model.ModelInfo.IsInCollaboration)
            {
                // The shared folder is the same one Persist copies .diag files into.
                folderName = Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path));
            }

            DirectoryInfo directory = new DirectoryInfo(folderName);
            FileInfo[] diagramFiles = directory.GetFiles("*.diag");
            string fileNameWithoutExtension;
            foreach(FileInfo aFile in diagramFiles)
            {
                fileNameWithoutExtension = Path.GetFileNameWithoutExtension(aFile.Name);

                if(StringUtil.IsGuid(fileNameWithoutExtension))
                {
                    LoadDiagram(model, new Guid(fileNameWithoutExtension));
                }
            }
        }

        /// <summary>
        /// Reads DocumentationSettings.xml from the default user folder, if present, and binds its
        /// entries to loaded objects. Settings for diagrams not in the model are dropped. Each
        /// process setting resolves to a pool or an embedded subprocess, or is dropped. Its element
        /// ids resolve into Elements, silently skipping ids that are not found. Diagrams must
        /// already be loaded.
        /// </summary>
        internal void LoadDocumentationSettings(DiagramModelV3 model)
        {
            string folderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser);
            string file = Path.Combine(folderPath ,"DocumentationSettings.xml");

            if(File.Exists(file))
            {
                // Without the file, the model's current settings are kept and still rebound below.
                model.DocumentationSettings = PersistenceUtil.DeserializeFromXml<DocumentationSettings>(file);
            }

            Guid elementId;
            BusinessProcessDiagram diagram;
            Pool pool;
            GraphicalElement element;

            // ToArray takes a snapshot, so entries can be removed from the live list inside the
            // loop without breaking the enumeration.
            foreach(DiagramDocumentationSettings aDiagramSetting in model.DocumentationSettings.DiagramDocumentationSettings.ToArray())
            {
                // ElementId is stored as a string; a value that is not a GUID makes the Guid
                // constructor throw and ends the load.
                elementId = new Guid(aDiagramSetting.ElementId);

                diagram = model.Diagrams[elementId];

                if(diagram == null)
                {
                    model.DocumentationSettings.DiagramDocumentationSettings.Remove(aDiagramSetting);

                    continue;
                }

                aDiagramSetting.Element = diagram;

                foreach(ProcessDocSettings aProcessDocSetting in aDiagramSetting.Settings.ToArray())
                {
                    // The id is tried as a pool first; only when no pool matches is it looked up
                    // as an element, and then only an embedded subprocess is accepted.
                    pool = diagram.GetPool(aProcessDocSetting.ProcessId);

                    if (pool != null)
                    {
                        aProcessDocSetting.Process = pool;
                    }
                    else
                    {
                        element = diagram.GetElement(aProcessDocSetting.ProcessId);
                        if(element != null && element.ElementType == ElementType.EmbeddedSubProcess)
                        {
                            aProcessDocSetting.Process = element;
                        }
                    }

                    if(aProcessDocSetting.Process == null)
                    {
                        aDiagramSetting.Settings.Remove(aProcessDocSetting);

                        continue;
                    }

                    // Element lookup follows the resolved process's type: a Process searches the
                    // whole diagram, an EmbeddedSubProcess searches only its own graphical
                    // elements, and any other type adds no elements.
                    foreach(Guid elementGuid in aProcessDocSetting.ElementIds)
                    {
                        element = null;

                        if(((GraphicalElement)aProcessDocSetting.Process).ElementType == ElementType.Process)
                        {
                            element = diagram.GetElement(elementGuid.ToString());
                        }
                        else if(((GraphicalElement)aProcessDocSetting.Process).ElementType == ElementType.EmbeddedSubProcess)
                        {
                            element = ((EmbeddedSubProcess)aProcessDocSetting.Process).GetGraphicalElement(elementGuid.ToString());
                        }

                        if(element != null)
                        {
                            aProcessDocSetting.Elements.Add(element);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one .order file and applies it to the model's element type of the same kind (for
        /// custom artifacts, the same artifact type id), adding the file's element type when the
        /// model has none. The order list is cleared and refilled from
        /// model.ExtendedAttributes.Definitions by id. Ids without a loaded definition are skipped,
        /// so definitions must be loaded first. Returns the updated order.
        /// </summary>
        private ExtendedAttributeOrder<ElementType> LoadExtendedAttributeOrderFile(DiagramModelV3 model, string orderFileName)
        {
            ExtendedAttributeOrder<ElementType> extendedAttributeOrder = PersistenceUtil.DeserializeFromXml<ExtendedAttributeOrder<ElementType>>(orderFileName);

            AttributeElementTypeItem<ElementType> oldElementType = null;

            // For a custom artifact the lookup uses CustomArtifactTypeId.Value, which throws when
            // the file carries no artifact type id.
            if(extendedAttributeOrder.ElementType.ElementType == ElementType.CustomArtifact)
            {
                oldElementType = model.ExtendedAttributes.ElementTypes[extendedAttributeOrder.ElementType.CustomArtifactTypeId.Value];
            }
            else
            {
                oldElementType = model.ExtendedAttributes.ElementTypes[extendedAttributeOrder.ElementType.ElementType];
            }

            // An order file for an element type the model does not know yet registers that element
            // type, taken from the file itself.
            if (oldElementType == null)
            {
                //add the element type
                oldElementType = extendedAttributeOrder.ElementType;
                model.ExtendedAttributes.ElementTypes.Add(oldElementType);
            }

            oldElementType.AttributesOrder.ModifiedBy = extendedAttributeOrder.ModifiedBy;
            oldElementType.AttributesOrder.ExtendedAttributes.Clear();

            //Load extended attributes
            ExtendedAttribute<ElementType> extendedAttribute;
            // The file stores attribute ids; each one is resolved to the definition object
            // currently in the model.
            foreach (Guid attributeId in extendedAttributeOrder.ExtendedAttributeIds)
            {
                extendedAttribute = model.ExtendedAttributes.Definitions[attributeId];

                if (extendedAttribute != null)
                {
                    oldElementType.AttributesOrder.ExtendedAttributes.Add(extendedAttribute);
                }
            }

            return oldElementType.AttributesOrder;
        }

        /// <summary>
        /// In collaboration mode, valid order files are copied from the shared folder first. Valid
        /// names are "&lt;ElementType&gt;.order" or "CustomArtifact_&lt;guid&gt;.order"; others are
        /// ignored. File.Copy here overwrites, so the shared copy replaces an existing local one.
        /// </summary>
        private void LoadExtendedAttributesOrder(DiagramModelV3 model)
        {
            //Define el folder.
            string folderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation);

            DirectoryInfo directoryCollaboration = null;
            FileInfo[] orderFileList = null;

            if(model.ModelInfo.IsInCollaboration)
            {
                string folderPathCollaboration = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Documentation);

                directoryCollaboration = new DirectoryInfo(folderPathCollaboration);
                orderFileList = directoryCollaboration.GetFiles("*.order");

                string nameWithoutExtension;
                string[] nameSplitted;
                bool success;

                foreach(FileInfo file in orderFileList)
                {
                    nameWithoutExtension = Path.GetFileNameWithoutExtension(file.Name);
                    success = false;

                    // A name like "CustomArtifact_<guid>" is accepted when the part after the
                    // first underscore is a GUID. Any other name must match an ElementType member
                    // exactly, case included.
                    if(nameWithoutExtension.StartsWith(ElementType.CustomArtifact.ToString()))
                    {
                        nameSplitted = nameWithoutExtension.Split('_');

                        if(StringUtil.IsGuid(nameSplitted[1]))
                        {
                            success = true;
                        }
                    }
                    else if(Enum.IsDefined(typeof(ElementType), nameWithoutExtension))
                    {
                        success = true;
                    }

                    if(success)
                    {
                        // The copy overwrites, so the shared version replaces an existing local
                        // file of the same name.
                        File.Copy(file.FullName, Path.Combine(folderPath, file.Name), true);
                    }
                }
            }

            if(!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            // Every .order file in the local folder is then applied, with no name check, including
            // local files that were not refreshed from the shared folder.
            directoryCollaboration = new DirectoryInfo(folderPath);
            orderFileList = directoryCollaboration.GetFiles("*.order");

            foreach(FileInfo orderFileName in orderFileList)
            {
                LoadExtendedAttributeOrderFile(model, orderFileName.FullName);
            }
        }

        /// <summary>
        /// Replaces the diagram's entry in model.ExtendedAttributes.Values with the contents of
        /// ExtendedAttributeValues.xml from the unpacked diagram folder. Without that file the
        /// existing entry is kept as it is.
        /// </summary>
        private void LoadExtendedAttributesValues(DiagramModelV3 model, BusinessProcessDiagram diagram, string folderName)
        {
            string fileName = Path.Combine(folderName, "ExtendedAttributeValues.xml");

            if(!File.Exists(fileName))
            {
                return;
            }

            model.ExtendedAttributes.Values[diagram.Id] = PersistenceUtil.DeserializeFromXml<DiagramAttributeValues>(fileName);
        }

        /// <summary>
        /// Creates the images folder when missing so the directory listing in the overload below
        /// cannot fail, then hands it all elements of the diagram.
        /// </summary>
        private void LoadImageArtifactImages(DiagramModelV3 model, BusinessProcessDiagram diagram,
                                            string imagesFolder)
        {
            if(!Directory.Exists(imagesFolder))
            {
                Directory.CreateDirectory(imagesFolder);
            }

            LoadImageArtifactImages(imagesFolder, diagram.GetElements());
        }

        /// <summary>
        /// Walks elements recursively through embedded subprocesses. For each image element the
        /// folder is listed again, and the first file whose base name equals the element id,
        /// whatever its extension, becomes the picture. Elements without a matching file keep their
        /// current picture.
        /// </summary>
        private void LoadImageArtifactImages(string imagesFolder, List<GraphicalElement> graphicalElements)
        {
            ImageArtifact image;
            DirectoryInfo directory;
            FileInfo[] imageFiles;
            FileStream stream;

            foreach(GraphicalElement aElement in graphicalElements)
            {
                if(aElement.ElementType == ElementType.Image)
                {
                    image = (ImageArtifact)aElement;

                    directory = new DirectoryInfo(imagesFolder);
                    imageFiles = directory.GetFiles();

                    foreach(FileInfo aImageFile in imageFiles)
                    {
                        // Matching uses the base name only, so an element's image may be stored
                        // with any extension.
                        if(Path.GetFileNameWithoutExtension(aImageFile.Name) == image.Id.ToString())
                        {
                            // The picture is built from a stream that is closed right after, so
                            // the file is not held open; GDI+ images built from a stream can need
                            // that stream later, so an independent copy is kept instead.
                            using(stream = new FileStream(aImageFile.FullName, FileMode.Open, FileAccess.Read))
                            using(Image loadedImage = Image.FromStream(stream))
                            {
                                image.Picture = new Bitmap(loadedImage);
                            }
                            break;
                        }
                    }
                }
                else if(aElement.ElementType == ElementType.EmbeddedSubProcess)
                {
                    EmbeddedSubProcess subProcess = (EmbeddedSubProcess)aElement;
                    // Embedded subprocesses hold their own element lists, so images inside them
                    // are only reached through this recursion.
                    LoadImageArtifactImages(imagesFolder, subProcess.GraphicalElements);
                }
                
            }
        }

        /// <summary>
        /// Loads Actions.xml from the unpacked diagram folder into model.PresentationActions for
        /// that diagram, replacing any existing entry, then passes the model and diagram id to
        /// PersistenceUtil.ChangePresentationActionsContent. Without the file nothing changes.
        /// </summary>
        private void LoadPresentationActions(DiagramModelV3 model, BusinessProcessDiagram diagram, string actionsFolder)
        {
            string file = Path.Combine(actionsFolder, "Actions.xml");

            if(!File.Exists(file))
            {
                return;
            }

            DiagramActions diagramActions = PersistenceUtil.DeserializeFromXml<DiagramActions>(file);

            //Check if already there is a diagramAction, then just override
            if(model.PresentationActions.ContainsKey(diagram.Id))
            {
                model.PresentationActions[diagram.Id] = diagramActions;
            }
            else
            {
                model.PresentationActions.Add(diagram.Id, diagramActions);
            }

            PersistenceUtil.ChangePresentationActionsContent(model, diagram.Id);
        }

        /// <summary>
        /// Zips the diagram's working folder into a sibling file named "&lt;folder&gt;.diag" and
        /// then deletes the folder. The folder is created first if missing, so an empty package can
        /// still be produced.
        /// </summary>
        private void PackageDiagramFolder(DiagramModelV3 model, BusinessProcessDiagram diagram)
        {
            string folder = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Diagram);

            if(!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            FastZip fastZip = new FastZip();
            fastZip.CreateEmptyDirectories = true;
            fastZip.CreateZip(folder + ".diag", folder, true, "");

            //Delete the folder
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Writes the diagram's actions as Actions.xml into the diagram folder and prunes the
        /// separate actions folder. Each file there is named by an action id, and it is kept only
        /// while that action exists and is of type Attachment or Report.
        /// </summary>
        private void PersistActions(DiagramModelV3 model, BusinessProcessDiagram diagram)
        {
            string elementFolder = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Diagram);
            // The actions folder holds files belonging to actions and is separate from the diagram
            // folder that receives Actions.xml.
            string actionFolder = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Actions);

            string fileName = Path.Combine(elementFolder, "Actions.xml");

            if(!Directory.Exists(actionFolder))
            {
                Directory.CreateDirectory(actionFolder);
            }

            if(File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            DiagramActions diagramAction = model.PresentationActions.GetDiagramActions(diagram.Id);

            DirectoryInfo directory = new DirectoryInfo(actionFolder);
            FileInfo[] files = directory.GetFiles();

            //Delete the files
            foreach(FileInfo aFile in files)
            {
                // File names in the actions folder must be GUIDs; any other name makes the Guid
                // constructor throw and stops the save.
                Guid result = new Guid(Path.GetFileNameWithoutExtension(aFile.FullName));

                PresentationAction action = diagramAction[result];

                // A file named after an existing Attachment or Report action stays. A file named
                // after a deleted action, or after an action of another type, is removed.
                if(action == null || (action.Type != ActionType.Attachment && action.Type != ActionType.Report))
                {
                    File.Delete(aFile.FullName);
                }
            }

            PersistenceUtil.SerializeToXml(diagramAction, fileName);
        }

        /// <summary>
        /// Ensures the local artifacts folder and, in collaboration, the shared one exist, then
        /// writes every custom artifact type of the model.
        /// </summary>
        private void PersistCustomArtifactsDefinitions(DiagramModelV3 model)
        {
            string folderName = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Artifacts);

            if(!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }

            if(model.ModelInfo.IsInCollaboration)
            {
                //Crear el directorio de colaboraciun
                string folderNameCollaboration = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Artifacts);

                if(!Directory.Exists(folderNameCollaboration))
                {
                    Directory.CreateDirectory(folderNameCollaboration);
                }
            }

            foreach(CustomArtifactType artifact in model.CustomArtifactTypes)
            {
                PersistCurtomArtifactType(model, artifact);
            }
        }

        /// <summary>
        /// Writes the diagram's attribute values as ExtendedAttributeValues.xml in the diagram
        /// folder and prunes its attachments folder against them. A diagram without a values entry
        /// is skipped entirely, and its attachments folder is left as it is.
        /// </summary>
        private void PersistExtendedAttributesValues(DiagramModelV3 model, BusinessProcessDiagram diagram)
        {
            if(!model.ExtendedAttributes.Values.ContainsKey(diagram.Id))
            {
                return;
            }

            string elementAttachmentsFolder = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Attachments);
            string fileName = Path.Combine(PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Diagram), "ExtendedAttributeValues.xml");

            DiagramAttributeValues diagramAttributeValues = model.ExtendedAttributes.Values[diagram.Id];

            if(File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            PersistenceUtil.SerializeToXml(diagramAttributeValues, fileName);

            if (!Directory.Exists(elementAttachmentsFolder))
            {
                Directory.CreateDirectory(elementAttachmentsFolder);
            }

            // Pruning runs after the values file has been written and deletes files only; the
            // values themselves are not changed.
            VerifyAttachments(diagramAttributeValues, elementAttachmentsFolder);
        }

        /// <summary>
        /// Removes &lt;guid&gt;.png files whose element no longer exists anywhere in the diagram;
        /// no image is written here. A .png whose name is not a GUID makes the Guid constructor
        /// throw.
        /// </summary>
        private void PersistImageArtifactImages(DiagramModelV3 model, BusinessProcessDiagram diagram)
        {
            string folderName = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.ImageArtifactImages);
            
            if(!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }

            DirectoryInfo directory = new DirectoryInfo(folderName);
            FileInfo[] imageFiles = directory.GetFiles("*.png");

            Guid elementId;
            GraphicalElement element;
            foreach(FileInfo aFile in imageFiles)
            {
                elementId = new Guid(Path.GetFileNameWithoutExtension(aFile.FullName));

                // GetElementRecursive also searches inside subprocesses, so images of nested
                // elements are kept.
                element = diagram.GetElementRecursive(elementId);

                if(element == null)
                {
                    File.Delete(aFile.FullName);
                }
            }
        }

        /// <summary>
        /// Reemplaza la referencia al element type custom artifact, dejando su equivalente. Si no existe se crea y remplaza.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="extendedAttribute"></param>
        private void ReplaceAttributeElementType(DiagramModelV3 model, ExtendedAttribute<ElementType> extendedAttribute)
        {
            AttributeElementCollection<ElementType> newElementTypes = new AttributeElementCollection<ElementType>();
            AttributeElementTypeItem<ElementType> currentElementType;
            // Each element type of the attribute is swapped for the model's instance of the same
            // kind; unknown ones are registered in the model and kept. Afterwards the attribute
            // and the model share one element type object per kind.
            foreach(AttributeElementTypeItem<ElementType> aElement in extendedAttribute.ElementTypes)
            {
                currentElementType = null;
                // Ordinary element types are matched by ElementType. Custom artifacts all share
                // the CustomArtifact type, so they must be matched by artifact type id.
                if(aElement.ElementType != ElementType.CustomArtifact)
                {
                    currentElementType = model.ExtendedAttributes.ElementTypes[aElement.ElementType];
                }
                else
                {
                    currentElementType = model.ExtendedAttributes.ElementTypes[aElement.CustomArtifactTypeId.Value];
                }

                if (currentElementType != null)
                {
                    newElementTypes.Add(currentElementType);
                }
                else
                {
                    //Agregar el element type
                    model.ExtendedAttributes.ElementTypes.Add(aElement);

                    //Se agrega en la lista de retorno
                    newElementTypes.Add(aElement);
                }
            }

            // The attribute gets the newly built collection; the collection it held before is not
            // changed.
            extendedAttribute.ElementTypes = newElementTypes;

            int pos;
            // In each element type, the order entry with this attribute's id is replaced by this
            // instance, so order lists point at the current definition object and not one loaded
            // earlier.
            foreach (AttributeElementTypeItem<ElementType> aElement in newElementTypes)
            {
                // IndexOf is given the attribute id; -1 means this element type does not list the
                // attribute in its order.
                pos = aElement.AttributesOrder.ExtendedAttributes.IndexOf(extendedAttribute.Id);

                if (pos != -1)
                {
                    aElement.AttributesOrder.ExtendedAttributes[pos] = extendedAttribute;
                }
            }
        }

        /// <summary>
        /// Deletes attachment files that no value refers to. The folder holds one subfolder per
        /// element, named by element GUID. If the diagram has values for that element, each file is
        /// kept only when its full path equals the Content of some value or table cell; otherwise
        /// the whole subfolder is deleted. For example, ...\&lt;id&gt;\a.pdf survives only while
        /// some value's Content is exactly that path.
        /// </summary>
        private void VerifyAttachments(DiagramAttributeValues diagramAttributeValues, string folder)
        {
            if(!Directory.Exists(folder))
            {
                return;
            }

            // Each subfolder stands for one element of the diagram.
            string[] diagramElementIdArray = Directory.GetDirectories(folder);

            string diagramElementIdWithPath, diagramElementIdWithoutPath;
            ElementAttributeValues diagramElementValue;

            string[] attachmentFilesArray;

            for (int i = 0; i < diagramElementIdArray.Length; i++)
            {
                diagramElementIdWithPath = diagramElementIdArray[i];
                // The name after the last separator must be a GUID, or the Guid constructor
                // throws.
                diagramElementIdWithoutPath = diagramElementIdWithPath.Substring(diagramElementIdWithPath.LastIndexOf(Path.DirectorySeparatorChar) + 1);

                diagramElementValue = diagramAttributeValues[new Guid(diagramElementIdWithoutPath)];

                if(diagramElementValue != null)
                {
                    attachmentFilesArray = Directory.GetFiles(diagramElementIdArray[i]);

                    for(int j=0; j < attachmentFilesArray.Length; j++)
                    {
                        bool found = false;
                        foreach(ExtendedAttributeValue aExtendedAttributeValue in diagramElementValue.Values)
                        {
                            // The comparison is on the whole string, so a file is kept only if a
                            // value stores exactly the full path that Directory.GetFiles returns.
                            if (aExtendedAttributeValue.Content.CompareTo(attachmentFilesArray[j]) == 0)
                            {
                                found = true;
                                break;
                            }

                            // Table attributes keep their attachments in cells, so every cell of
                            // every row is checked as well.
                            if (aExtendedAttributeValue.TableValues != null && aExtendedAttributeValue.TableValues.Count > 0)
                            {
                                foreach (TableRowValues row in aExtendedAttributeValue.TableValues)
                                {
                                    foreach (ExtendedAttributeValue cell in row)
                                    {
                                        if (cell.Content.CompareTo(attachmentFilesArray[j]) == 0)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                            }

                        }

                        if((!found) && File.Exists(attachmentFilesArray[j]))
                        {
                            File.Delete(attachmentFilesArray[j]);
                        }
                    }
                }
                /*Si el valor no existe para el elemento, se borran todos sus archivos*/
                else if(Directory.Exists(diagramElementIdArray[i]))
                {
                    // Deleted recursively, including any nested folders.
                    Directory.Delete(diagramElementIdArray[i], true);
                }
            }
        }

	#endregion Private Methods 

	#region Load previous (3) 

        /// <summary>
        /// Parses XPDL text into PackageType. The namespace declarations of both supported XPDL
        /// schema versions and the xpdl/xpdl2 prefixes are stripped so every element is read
        /// without a namespace, and IsArray="FALSE" becomes "0". The builder passed in is changed
        /// in place. A null builder gives null; parse errors propagate to the caller.
        /// </summary>
        internal PackageType DeserializeXpdlPackageFromXml(StringBuilder xmlContent)
        {
            PackageType diagramPackage = null;

            try
            {
                if(xmlContent != null)
                {
                    xmlContent.Replace("xmlns=\"http://www.wfmc.org/2004/XPDL2.0alpha\"", "");
                    xmlContent.Replace("xmlns:xpdl2=\"http://www.wfmc.org/2004/XPDL2.0alpha\"", "");
                    xmlContent.Replace("xmlns:xpdl=\"http://www.wfmc.org/2004/XPDL2.0alpha\"", "");
                    xmlContent.Replace("xmlns=\"http://www.wfmc.org/2008/XPDL2.1\"", "");
                    xmlContent.Replace("xmlns:xpdl2=\"http://www.wfmc.org/2008/XPDL2.1\"", "");
                    xmlContent.Replace("xmlns:xpdl=\"http://www.wfmc.org/2008/XPDL2.1\"", "");
                    // Prefixed tags become unprefixed once their declarations are gone; leaving a
                    // prefix with no declaration would make the XML unreadable.
                    xmlContent.Replace("<xpdl2:", "<");
                    xmlContent.Replace("</xpdl2:", "</");
                    xmlContent.Replace("<xpdl:", "<");
                    xmlContent.Replace("</xpdl:", "</");
                    // Rewrites the literal attribute value FALSE to 0 before the serializer reads
                    // it.
                    xmlContent.Replace("IsArray=\"FALSE\"", "IsArray=\"0\"");


                    byte[] encodedStringContent = Encoding.UTF8.GetBytes(xmlContent.ToString());
                    using(MemoryStream stream = new MemoryStream(encodedStringContent))
                    {
                        System.Xml.XmlTextReader xmlReader = new XmlTextReader(stream);
                        // With no resolver, external DTDs and entities are not fetched while the
                        // document is read.
                        xmlReader.XmlResolver = null;

                        XmlSerializer s = new XmlSerializer(typeof(PackageType));
                        diagramPackage = (PackageType)s.Deserialize(xmlReader);
                    }
                }
            }
            catch(Exception)
            {
                throw;
            }

            return diagramPackage;
        }

        /// <summary>
        /// After all diagrams are loaded, rebinds every reusable subprocess to the diagram and
        /// process objects now in the model, found by the ids it held. A reference whose diagram or
        /// process is not found becomes null.
        /// </summary>
        private void RelateSubProcess(DiagramModelV3 model)
        {
            foreach(BusinessProcessDiagram diagram in model.Diagrams)
            {
                foreach(Pool pool in diagram.Pools)
                {
                    // Only the elements of each pool's process are walked here; embedded
                    // subprocesses are reached by recursion in the overload.
                    RelateSubProcess(model, pool.ProcessRef.GraphicalElements);
                }
            }
        }

        private void RelateSubProcess(DiagramModelV3 model
                                    , List<GraphicalElement> graphicalElements)
        {
            foreach(GraphicalElement aElement in graphicalElements)
            {
                if(aElement is ReusableSubProcess)
                {
                    ReusableSubProcess rusp = (ReusableSubProcess)aElement;

                    // Ids are captured before the references are cleared, since the lookups below
                    // need them.
                    string diagramId = rusp.DiagramRef != null ? rusp.DiagramRef.Id.ToString() : string.Empty;
                    string processId = rusp.ProcessRef != null ? rusp.ProcessRef.Id.ToString() : string.Empty;

                    //Quitarle los valores actuales
                    rusp.DiagramRef = null;
                    rusp.ProcessRef = null;

                    //Lo cambia por los nuevos
                    if(!string.IsNullOrEmpty(diagramId))
                    {
                        rusp.DiagramRef = model.Diagrams[new Guid(diagramId)];

                        if(rusp.DiagramRef != null && !string.IsNullOrEmpty(processId))
                        {
                            // The process is looked up only when the diagram was found and a
                            // process id was present.
                            rusp.ProcessRef = rusp.DiagramRef.GetProcess(processId);
                        }
                    }
                }
                else if(aElement is EmbeddedSubProcess)
                {
                    RelateSubProcess(model, ((EmbeddedSubProcess)aElement).GraphicalElements);
                }
            }
        }

	#endregion Load previous 


	#region Previous Version Methods (17) 

        /// <summary>
        /// Only artifact types that have an image are carried into the old model; each image is
        /// written as &lt;id&gt;.png in the old image folder.
        /// </summary>
        private void CopyCustomArtifactTypesToOldModel(DiagramModelV3 model, Project oldModel)
        {
            string imagesFolder = FileSystemPersistenceManagerV2.GetFolderPath(oldModel, ModelerSpecialFolder.ImageArtifactImages);

            if(!Directory.Exists(imagesFolder))
            {
                Directory.CreateDirectory(imagesFolder);
            }

            string imageFile;
            foreach(CustomArtifactType artifactType in model.CustomArtifactTypes)
            {
                if(artifactType.Image != null)
                {
                    oldModel.CustomArtifactTypes.Add(artifactType);

                    imageFile = Path.Combine(imagesFolder, string.Format("{0}.png", artifactType.Id.ToString()));
                    PersistenceUtil.PersistBitmap(artifactType.Image, imageFile);
                }
            }
        }

        /// <summary>
        /// Adds every diagram to the old model and writes its attribute values, actions, image
        /// artifact images and thumbnail into the old layout. Definitions must already be copied.
        /// The thumbnail comes from Thumbnail.png in the V3 diagram folder and is stored as
        /// &lt;id&gt;.png in the old Thumbnails folder.
        /// </summary>
        private void CopyDiagramsToOldModel(DiagramModelV3 model, Project oldModel)
        {
            string oldImagesFolder, imagesFolder, thumbnailsFolder, thumbnailFile;

            foreach(BusinessProcessDiagram diagram in model.Diagrams)
            {
                oldModel.Diagrams.Add(diagram);

                CopyExtendedAttributeValuesToOldModel(model, oldModel, diagram);
                CopyPresentationActionsToOldModel(model, oldModel, diagram);

                //Images of the image artifacts
                oldImagesFolder = FileSystemPersistenceManagerV2.GetFolderPath(oldModel, ModelerSpecialFolder.ImageArtifactImages);

                if(!Directory.Exists(oldImagesFolder))
                {
                    Directory.CreateDirectory(oldImagesFolder);
                }

                imagesFolder = FileSystemPersistenceManagerV2.GetFolderPath(oldModel, ModelerSpecialFolder.ImageArtifactImages);

                foreach(Pool pool in diagram.Pools)
                {
                    // Images are collected from each pool's process and, by recursion, from
                    // embedded subprocesses.
                    CopyImageArtifactImagesToOldModel(pool.ProcessRef.GraphicalElements, imagesFolder, oldModel, oldImagesFolder);
                }

                //Thumbnail
                thumbnailsFolder = FileSystemPersistenceManagerV2.GetFolderPath(oldModel, ModelerSpecialFolder.Thumbnails);

                if(!Directory.Exists(thumbnailsFolder))
                {
                    Directory.CreateDirectory(thumbnailsFolder);
                }

                // Diagrams without a thumbnail file are skipped.
                thumbnailFile = Path.Combine(PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Diagram), "Thumbnail.png");

                if(File.Exists(thumbnailFile))
                {
                    File.Copy(thumbnailFile, Path.Combine(thumbnailsFolder, diagram.Id.ToString() + ".png"));
                }
            }
        }

        /// <summary>
        /// Maps documentation output paths, selected diagrams and per-diagram settings onto the old
        /// model's fields; each diagram setting is converted by
        /// CreateFromDiagramDocumentationSettings.
        /// </summary>
        private void CopyDocumentationSettingsToOldModel(DiagramModelV3 model, Project oldModel)
        {
            oldModel.ProjectPreferences.HtmlPath = model.DocumentationSettings.HtmlPath;
            oldModel.ProjectPreferences.PdfPath = model.DocumentationSettings.PdfPath;
            oldModel.ProjectPreferences.WordPath = model.DocumentationSettings.WordPath;
            oldModel.SelectedDiagramsInDocumentation.AddRange(model.DocumentationSettings.SelectedDiagramsInDocumentation);

            foreach(DiagramDocumentationSettings aDiagramSetting in model.DocumentationSettings.DiagramDocumentationSettings)
            {
                oldModel.OldDocumentationSettings.Add(CustomProps.DocumentationSettings.CreateFromDiagramDocumentationSettings(aDiagramSetting));
            }
        }

        /// <summary>
        /// Builds one old property definition per ElementType value, in AttributesOrder order, so
        /// attributes missing from every order list are not carried. All custom artifact element
        /// types share the single CustomArtifact definition, with each property tagged with its
        /// artifact type id.
        /// </summary>
        private void CopyExtendedAttributeDefinitionsToOldModel(DiagramModelV3 model, Project oldModel)
        {
            CustomProps.ElementPropertyDefinition propertyDefinition;
            CustomProps.CustomProperty customProperty;

            foreach(AttributeElementTypeItem<ElementType> aElementType in model.ExtendedAttributes.ElementTypes)
            {
                // A definition is created the first time an ElementType value is seen.
                propertyDefinition = oldModel.CustomProperties.PropertyDefinitions[aElementType.ElementType];

                if(propertyDefinition == null)
                {
                    propertyDefinition = new CustomProps.ElementPropertyDefinition(aElementType.ElementType);
                    oldModel.CustomProperties.PropertyDefinitions.Add(propertyDefinition);
                }

                foreach(ExtendedAttribute<ElementType> aExtendedAttribute in aElementType.AttributesOrder.ExtendedAttributes)
                {
                    customProperty = CustomProps.CustomProperty.CreateFromExtendedAttribute(aExtendedAttribute);

                    // Only custom artifact entries with an artifact type id get the tag; other
                    // properties keep what CreateFromExtendedAttribute set.
                    if(aElementType.ElementType == ElementType.CustomArtifact && aElementType.CustomArtifactTypeId.HasValue)
                    {
                        customProperty.CustomArtifactTypeId = aElementType.CustomArtifactTypeId;
                    }

                    propertyDefinition.CustomProperties.Add(customProperty);
                }
            }
        }

        /// <summary>
        /// Converts one diagram's attribute values into old custom property values. Elements are
        /// looked up in the diagram, or the diagram itself when the id matches. Missing elements,
        /// elements whose type has no property definition, and values whose property is not defined
        /// for that type are skipped. Attachment files are copied into &lt;old
        /// attachments&gt;\&lt;element id&gt;; a missing source file clears the content instead.
        /// </summary>
        private void CopyExtendedAttributeValuesToOldModel(DiagramModelV3 model, Project oldModel, BusinessProcessDiagram diagram)
        {
            if(!model.ExtendedAttributes.Values.ContainsKey(diagram.Id))
            {
                return;
            }

            string attachmentsFolder = FileSystemPersistenceManagerV2.GetFolderPath(oldModel, ModelerSpecialFolder.Attachments);

            if(!Directory.Exists(attachmentsFolder))
            {
                Directory.CreateDirectory(attachmentsFolder);
            }

            DiagramAttributeValues diagramAttributeValues = model.ExtendedAttributes.Values[diagram.Id];
            BPMNElement element;
            string elementFolder, destinationFile;
            CustomProps.ElementPropertyDefinition propertyDefinition;
            CustomProps.ElementPropertyValues propertyValues;
            CustomProps.CustomProperty customProperty, column;
            CustomProps.CustomPropertyValue propertyValue;
            CustomProps.AttachmentPropertyValue attachment;

            foreach(ElementAttributeValues elementValues in diagramAttributeValues)
            {
                if(elementValues.ElementId.CompareTo(diagram.Id) == 0)
                {
                    element = diagram;
                }
                else
                {
                    element = diagram.GetElementRecursive(elementValues.ElementId);
                }

                if(element == null)
                {
                    continue;
                }

                elementFolder = Path.Combine(attachmentsFolder, element.Id.ToString());

                if(!Directory.Exists(elementFolder))
                {
                    Directory.CreateDirectory(elementFolder);
                }

                // The definition is found by the element's type; every custom artifact element
                // therefore uses the shared CustomArtifact definition.
                propertyDefinition = oldModel.CustomProperties.PropertyDefinitions[element.ElementType];

                if(propertyDefinition == null)
                {
                    continue;
                }

                // Old values are grouped per element; a group is created the first time an element
                // is seen.
                propertyValues = oldModel.CustomProperties.PropertyValues[elementValues.ElementId];

                if(propertyValues == null)
                {
                    propertyValues = new CustomProps.ElementPropertyValues(elementValues.ElementId);
                    oldModel.CustomProperties.PropertyValues.Add(propertyValues);
                }

                foreach(ExtendedAttributeValue aExtendedAttributeValue in elementValues.Values)
                {
                    customProperty = propertyDefinition.CustomProperties[aExtendedAttributeValue.ExtendedAttributeId];

                    if(customProperty == null)
                    {
                        continue;
                    }

                    propertyValue = CustomProps.CustomPropertyValue.CreateFromExtendedAttributeValue(aExtendedAttributeValue);
                    propertyValues.Values.Add(propertyValue);

                    // Table cells are handled one by one, each with its column found by the cell's
                    // property id. The continue after the table skips the single-value attachment
                    // handling below.
                    if(customProperty.CustomPropertyType == CustomProps.CustomPropertyType.Table)
                    {
                        //Copy the attachments of the table cells
                        foreach(CustomProps.TableRowValues row in propertyValue.TableValues)
                        {
                            foreach(CustomProps.CustomPropertyValue cell in row)
                            {
                                attachment = cell as CustomProps.AttachmentPropertyValue;

                                if(attachment == null || string.IsNullOrEmpty(attachment.Content))
                                {
                                    continue;
                                }

                                column = customProperty.TableColumns[cell.CustomPropertyId];

                                // Link columns are passed over, so their content is never treated
                                // as a file to copy.
                                if(column == null || column.CustomPropertyType == CustomProps.CustomPropertyType.Link)
                                {
                                    continue;
                                }

                                // A cell pointing at a file that no longer exists keeps its place
                                // but loses its content.
                                if(!File.Exists(attachment.Content))
                                {
                                    attachment.Content = string.Empty;
                                }
                                else
                                {
                                    // Example: source D:\docs\spec.pdf on element E gets
                                    // DisplayName spec.pdf and Content <old
                                    // attachments>\E\spec.pdf; a file of the same name already
                                    // there is overwritten.
                                    destinationFile = Path.Combine(Path.Combine(attachmentsFolder, elementValues.ElementId.ToString()), Path.GetFileName(attachment.Content));
                                    File.Copy(attachment.Content, destinationFile, true);
                                    attachment.DisplayName = Path.GetFileName(attachment.Content);
                                    attachment.Content = Path.Combine(elementFolder, Path.GetFileName(attachment.Content));
                                }
                            }
                        }

                        continue;
                    }

                    attachment = propertyValue as CustomProps.AttachmentPropertyValue;

                    if(attachment != null && !string.IsNullOrEmpty(attachment.Content) && customProperty.CustomPropertyType != CustomProps.CustomPropertyType.Link)
                    {
                        if(!File.Exists(attachment.Content))
                        {
                            attachment.Content = string.Empty;
                        }
                        else
                        {
                            destinationFile = Path.Combine(Path.Combine(attachmentsFolder, elementValues.ElementId.ToString()), Path.GetFileName(attachment.Content));
                            File.Copy(attachment.Content, destinationFile, true);
                            attachment.DisplayName = Path.GetFileName(attachment.Content);
                            attachment.Content = Path.Combine(elementFolder, Path.GetFileName(attachment.Content));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each image element's picture into the old image folder. An existing
        /// &lt;id&gt;.png is copied; otherwise the in-memory picture, if any, is written with
        /// PersistBitmap. Embedded subprocesses are walked recursively.
        /// </summary>
        private void CopyImageArtifactImagesToOldModel(List<GraphicalElement> graphicalElements, string imageArtifactsFolder, Project oldModel, string oldModelImageArtifactsFolder)
        {
            string sourceFile, destinationFile;
            ImageArtifact image;

            foreach(GraphicalElement aElement in graphicalElements)
            {
                if(aElement.ElementType == ElementType.Image)
                {
                    sourceFile = Path.Combine(imageArtifactsFolder, aElement.Id.ToString() + ".png");
                    destinationFile = Path.Combine(oldModelImageArtifactsFolder, aElement.Id.ToString() + ".png");

                    if(File.Exists(sourceFile))
                    {
                        File.Copy(sourceFile, destinationFile);
                    }
                    else
                    {
                        image = (ImageArtifact)aElement;

                        if(image.Picture != null)
                        {
                            PersistenceUtil.PersistBitmap(image.Picture, destinationFile);
                        }
                    }
                }
                else if(aElement.ElementType == ElementType.EmbeddedSubProcess)
                {
                    EmbeddedSubProcess subProcess = (EmbeddedSubProcess)aElement;
                    CopyImageArtifactImagesToOldModel(subProcess.GraphicalElements, imageArtifactsFolder, oldModel, oldModelImageArtifactsFolder);
                }
            }
        }

        /// <summary>
        /// Replaces the old model's project preferences with ones built from the printing
        /// preferences. Header and footer images are copied with CopyFileRetry. Each opened item
        /// becomes an opened element: Diagram items stay diagrams, and every other item type
        /// becomes a subprocess carrying its subprocess id.
        /// </summary>
        private void CopyPreferencesToOldModel(DiagramModelV3 model, Project oldModel)
        {
            oldModel.ProjectPreferences = ProjectPreferences.CreateFromPrintingPreferences(model.PrintPreferences);

            //Copy header and footer images
            string oldHeaderFooterFolder = Path.Combine(oldModel.GetTempPath(), "ImagesHeaderFooter");
            string headerFooterFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.HeaderFooterImages);

            if(!Directory.Exists(oldHeaderFooterFolder))
            {
                Directory.CreateDirectory(oldHeaderFooterFolder);
            }

            if(Directory.Exists(headerFooterFolder))
            {
                foreach(string file in Directory.GetFiles(headerFooterFolder))
                {
                    PersistenceUtil.CopyFileRetry(file, Path.Combine(oldHeaderFooterFolder, Path.GetFileName(file)));
                }
            }

            //Opened items
            OpenedElement openedElement;
            foreach(ModelItem item in model.UserPreferences.OpenedItems)
            {
                openedElement = new OpenedElement();
                openedElement.IdDiagram = item.DiagramId.ToString();
                openedElement.Selected = item.IsSelected;

                if(item.ItemType == ModelItemType.Diagram)
                {
                    openedElement.Type = OpenedElementType.Diagram;
                }
                else
                {
                    openedElement.Type = OpenedElementType.Subprocess;
                    openedElement.IdSubprocess = item.SubProcessId.ToString();
                }

                oldModel.ProjectPreferences.OpenedElements.Add(openedElement);
            }
        }

        /// <summary>
        /// Converts a diagram's presentation actions into the old action manager, which holds one
        /// action per element id. File-based attachments and reports are copied into the old
        /// actions folder and repointed; one whose file is missing is left out. Only the first
        /// action per element is kept, so with two actions on one element the second is dropped.
        /// </summary>
        private void CopyPresentationActionsToOldModel(DiagramModelV3 model, Project oldModel, BusinessProcessDiagram diagram)
        {
            string actionsFolder = FileSystemPersistenceManagerV2.GetFolderPath(oldModel, ModelerSpecialFolder.Actions);

            if(!Directory.Exists(actionsFolder))
            {
                Directory.CreateDirectory(actionsFolder);
            }

            DiagramActions diagramActions = model.PresentationActions.GetDiagramActions(diagram.Id);
            OldActions.Action oldAction;

            foreach(PresentationAction action in diagramActions)
            {
                oldAction = OldActions.Action.CreateFromPresentationAction(action);

                if(action.ExtendedAttributeId.HasValue)
                {
                    // An action tied to an extended attribute gets the custom property that
                    // CopyExtendedAttributeDefinitionsToOldModel created for it.
                    oldAction.CustomProperty = oldModel.CustomProperties.GetCustomProperty(action.ExtendedAttributeId.Value);
                }

                if((action.Type == ActionType.Attachment || action.Type == ActionType.Report)
                    && action.TypeValue == ActionTypeValue.File)
                {
                    if(!File.Exists(action.Content))
                    {
                        continue;
                    }

                    oldAction.Content = Path.Combine(actionsFolder, Path.GetFileName(action.Content));
                    File.Copy(action.Content, oldAction.Content, true);
                }

                // The first action stored for an element wins.
                if(!oldModel.ActionManager.Actions.ContainsKey(action.ElementId))
                {
                    oldModel.ActionManager.Actions.Add(action.ElementId, oldAction);
                }
            }
        }

        /// <summary>
        /// Takes over every old artifact type and writes it as &lt;id&gt;.xml in the local
        /// artifacts folder, the file name LoadCustomArtifactType reads.
        /// </summary>
        private void LoadCustomArtifactTypesFromPreviousVersion(DiagramModelV3 model, Project oldModel)
        {
            string folderName = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Artifacts);

            if(!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }

            string file;
            foreach(CustomArtifactType artifactType in oldModel.CustomArtifactTypes)
            {
                model.CustomArtifactTypes.Add(artifactType);

                file = Path.Combine(folderName, string.Format("{0}.xml", artifactType.Id.ToString()));
                PersistenceUtil.SerializeToXml(artifactType, file);
            }
        }

        /// <summary>
        /// Old actions are model-wide and keyed by element id, and only those whose element is in
        /// this diagram are converted. File-based ones are copied into the diagram's actions
        /// folder; those whose file is missing are skipped. The result is written as Actions.xml in
        /// the diagram folder, where LoadPresentationActions looks for it.
        /// </summary>
        private void LoadDiagramActionsFromPreviousVersion(DiagramModelV3 model, Project oldModel, BusinessProcessDiagram diagram, string diagramFolder)
        {
            string actionsFolder = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Actions);

            if(!Directory.Exists(actionsFolder))
            {
                Directory.CreateDirectory(actionsFolder);
            }

            DiagramActions diagramActions = model.PresentationActions.GetDiagramActions(diagram.Id);
            PresentationAction action;

            foreach(KeyValuePair<Guid, OldActions.Action> oldAction in oldModel.ActionManager.Actions)
            {
                // Actions of elements in other diagrams are left for those diagrams' own pass.
                if(diagram.GetElementRecursive(oldAction.Key) == null)
                {
                    continue;
                }

                action = oldAction.Value.CreatePresentationAction();
                action.ElementId = oldAction.Key;

                if((action.Type == ActionType.Attachment || action.Type == ActionType.Report)
                    && action.TypeValue == ActionTypeValue.File)
                {
                    if(!File.Exists(action.Content))
                    {
                        continue;
                    }

                    action.Content = Path.Combine(actionsFolder, Path.GetFileName(action.Content));
                    // The copy reads the original path from the old action, because the new
                    // action's Content already points at the destination.
                    File.Copy(oldAction.Value.Content, action.Content);
                }

                diagramActions.Add(action);
            }

            string actionsFile = Path.Combine(diagramFolder, "Actions.xml");
            PersistenceUtil.SerializeToXml(diagramActions, actionsFile);
        }

        /// <summary>
        /// Maps the old layout onto the new one per diagram: &lt;old temp&gt;\&lt;id&gt;.xml
        /// becomes &lt;temp&gt;\&lt;id&gt;\Diagram.xml, and the thumbnail becomes Thumbnail.png.
        /// Attribute values, actions and image artifact images are then converted into the same
        /// diagram folder.
        /// </summary>
        private void LoadDiagramsFromPreviousVersion(DiagramModelV3 model, Project oldModel, string modelTempPath, string oldModelTempPath)
        {
            string diagramFileName, diagramFolder, thumbnailFile, imagesFolder;

            foreach(BusinessProcessDiagram diagram in oldModel.Diagrams)
            {
                model.Diagrams.Add(diagram);

                diagramFileName = string.Format("{0}.xml", diagram.Id.ToString());
                diagramFolder = Path.Combine(modelTempPath, diagram.Id.ToString());

                if(!Directory.Exists(diagramFolder))
                {
                    Directory.CreateDirectory(diagramFolder);
                }

                File.Copy(Path.Combine(oldModelTempPath, diagramFileName), Path.Combine(diagramFolder, "Diagram.xml"));

                // Old thumbnails sit in a Thumbnails subfolder of the old temp folder and are
                // named after the diagram id.
                thumbnailFile = Path.Combine(oldModelTempPath, string.Format("{0}\\{1}.png", "Thumbnails", diagram.Id.ToString()));

                if(File.Exists(thumbnailFile))
                {
                    File.Copy(thumbnailFile, Path.Combine(diagramFolder, "Thumbnail.png"));
                }

                // Values and actions are written into the diagram folder next to Diagram.xml,
                // matching where LoadExtendedAttributesValues and LoadPresentationActions read
                // them.
                LoadExtendedAttributeValuesFromPreviousVersion(model, oldModel, diagram, diagramFolder);
                LoadDiagramActionsFromPreviousVersion(model, oldModel, diagram, diagramFolder);

                imagesFolder = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.ImageArtifactImages);

                if(!Directory.Exists(imagesFolder))
                {
                    Directory.CreateDirectory(imagesFolder);
                }

                foreach(Pool pool in diagram.Pools)
                {
                    LoadImageArtifactImagesFromPreviousVersion(model, oldModel, diagram, pool.ProcessRef.GraphicalElements, imagesFolder);
                }
            }
        }

        /// <summary>
        /// Moves documentation paths, selected diagrams and per-diagram settings from the old
        /// project into model.DocumentationSettings and writes DocumentationSettings.xml to the
        /// default user folder, the file LoadDocumentationSettings reads.
        /// </summary>
        private void LoadDocumentationSettingsFromPreviousVersion(DiagramModelV3 model, Project oldModel)
        {
            model.DocumentationSettings.HtmlPath = oldModel.ProjectPreferences.HtmlPath;
            model.DocumentationSettings.PdfPath = oldModel.ProjectPreferences.PdfPath;
            model.DocumentationSettings.WordPath = oldModel.ProjectPreferences.WordPath;
            model.DocumentationSettings.SelectedDiagramsInDocumentation.AddRange(oldModel.SelectedDiagramsInDocumentation);

            foreach(CustomProps.DocumentationSettings aOldSetting in oldModel.OldDocumentationSettings)
            {
                model.DocumentationSettings.DiagramDocumentationSettings.Add(aOldSetting.CreateDiagramDocumentationSettings());
            }

            string file = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser), "DocumentationSettings.xml");
            PersistenceUtil.SerializeToXml(model.DocumentationSettings, file);
        }

        /// <summary>
        /// Replaces the model's element types and definitions with those mapped from the old
        /// property definitions. Each definition is written as &lt;id&gt;.xml, and each element
        /// type's order as "&lt;type&gt;.order" or "CustomArtifact_&lt;guid&gt;.order" in the temp
        /// Documentation folder, the names LoadExtendedAttributesOrder accepts.
        /// </summary>
        private void LoadExtendedAttributesFromPreviousVersion(DiagramModelV3 model, Project oldModel, string modelTempPath)
        {
            string documentationFolder = Path.Combine(modelTempPath, "Documentation");

            if(!Directory.Exists(documentationFolder))
            {
                Directory.CreateDirectory(documentationFolder);
            }

            // The mapper builds V3 element types and definitions from the old per-type property
            // definitions.
            ExtendedAttributesHolder<ElementType> holder = Documentation.ExtendedAttributeV3Mapper.Load(oldModel.CustomProperties.PropertyDefinitions);

            // Both collections are cleared first, so nothing loaded before the upgrade remains in
            // them.
            model.ExtendedAttributes.ElementTypes.Clear();
            model.ExtendedAttributes.ElementTypes.AddRange(holder.ElementTypes);
            model.ExtendedAttributes.Definitions.Clear();
            model.ExtendedAttributes.Definitions.AddRange(holder.Definitions);

            //Save the definitions
            string fileName;
            foreach(ExtendedAttribute<ElementType> aExtendedAttribute in model.ExtendedAttributes.Definitions)
            {
                fileName = Path.Combine(documentationFolder, string.Format("{0}.xml", aExtendedAttribute.Id.ToString()));

                if(ExtendedAttributePersistenceManager != null)
                {
                    ExtendedAttributePersistenceManager.PersistExtendedAttribute(aExtendedAttribute, fileName);
                }
            }

            //Save the order of the attributes
            string orderFileName;
            foreach(AttributeElementTypeItem<ElementType> aElementType in model.ExtendedAttributes.ElementTypes)
            {
                // Example: an artifact type id G gives CustomArtifact_G.order; any other element
                // type gives its ElementType name plus ".order".
                orderFileName = aElementType.ElementType == ElementType.CustomArtifact
                                        ? string.Format("CustomArtifact_{0}.order", aElementType.CustomArtifactTypeId.Value.ToString())
                                        : string.Format("{0}.order", aElementType.ElementType.ToString());
                orderFileName = Path.Combine(documentationFolder, orderFileName);

                // The same step appears in PersistExtendedAttributeOrder: ExtendedAttributeIds is
                // set to null right before the order is serialized.
                aElementType.AttributesOrder.ExtendedAttributeIds = null;
                PersistenceUtil.SerializeToXml(aElementType.AttributesOrder, orderFileName);
            }
        }

        /// <summary>
        /// Builds this diagram's attribute values from the old model-wide values. Only the diagram
        /// itself or elements within it are kept, only if they have at least one value, and only
        /// values whose definition exists. Attachments are copied from &lt;old
        /// attachments&gt;\&lt;element id&gt;\&lt;name&gt; into &lt;diagram&gt;\Files\&lt;element
        /// id&gt; under a free name. The result is added to model.ExtendedAttributes.Values and
        /// written as ExtendedAttributeValues.xml.
        /// </summary>
        private void LoadExtendedAttributeValuesFromPreviousVersion(DiagramModelV3 model, Project oldModel, BusinessProcessDiagram diagram, string diagramFolder)
        {
            string filesFolder = Path.Combine(diagramFolder, "Files");
            string oldAttachmentsFolder = FileSystemPersistenceManagerV2.GetFolderPath(oldModel, ModelerSpecialFolder.Attachments);

            if(!Directory.Exists(filesFolder))
            {
                Directory.CreateDirectory(filesFolder);
            }

            DiagramAttributeValues diagramAttributeValues = new DiagramAttributeValues();
            model.ExtendedAttributes.Values.Add(diagram.Id, diagramAttributeValues);

            string elementFolder, oldAttachmentFile;
            ElementAttributeValues elementValues;
            ExtendedAttribute<ElementType> extendedAttribute, column;
            ExtendedAttributeValue attributeValue;
            AttachmentAttributeValue attachment;

            foreach(CustomProps.ElementPropertyValues propertyValues in oldModel.CustomProperties.PropertyValues)
            {
                // Elements without any value get neither a folder nor an entry.
                if(propertyValues.Values.Count == 0)
                {
                    continue;
                }

                // Values of elements in other diagrams are converted when those diagrams are
                // processed.
                if(diagram.Id.CompareTo(propertyValues.ElementId) != 0 && diagram.GetElementRecursive(propertyValues.ElementId) == null)
                {
                    continue;
                }

                elementFolder = Path.Combine(filesFolder, propertyValues.ElementId.ToString());

                if(!Directory.Exists(elementFolder))
                {
                    Directory.CreateDirectory(elementFolder);
                }

                elementValues = diagramAttributeValues[propertyValues.ElementId];

                if(elementValues == null)
                {
                    elementValues = new ElementAttributeValues(propertyValues.ElementId);
                    diagramAttributeValues.Add(elementValues);
                }

                foreach(CustomProps.CustomPropertyValue propertyValue in propertyValues.Values)
                {
                    // Values are matched to definitions by the old property id; values with no
                    // matching definition are dropped.
                    extendedAttribute = model.ExtendedAttributes.Definitions[propertyValue.CustomPropertyId];

                    if(extendedAttribute == null)
                    {
                        continue;
                    }

                    attributeValue = propertyValue.CreateExtendedAttributeValue();

                    if(extendedAttribute.AttributeType == ExtendedAttributeType.Table)
                    {
                        //Copy the attachments of the table cells
                        foreach(TableRowValues row in attributeValue.TableValues)
                        {
                            foreach(ExtendedAttributeValue cell in row)
                            {
                                attachment = cell as AttachmentAttributeValue;

                                if(attachment == null || string.IsNullOrEmpty(attachment.Content))
                                {
                                    continue;
                                }

                                column = model.ExtendedAttributes.Definitions[cell.ExtendedAttributeId];

                                if(column == null || column.AttributeType == ExtendedAttributeType.Link)
                                {
                                    continue;
                                }

                                // The old file is located by file name under the element's folder
                                // in the old attachments folder, not by the stored path.
                                oldAttachmentFile = Path.Combine(Path.Combine(oldAttachmentsFolder, propertyValues.ElementId.ToString()), Path.GetFileName(attachment.Content));

                                // A table cell whose old file is missing keeps its previous
                                // content. A single attachment value whose file is missing is
                                // dropped altogether by the continue further down.
                                if(File.Exists(oldAttachmentFile))
                                {
                                    // GetNewAttachmentFileName picks a name not yet used in the
                                    // folder, so two values naming report.pdf end up as report.pdf
                                    // and report (2).pdf.
                                    attachment.Content = GetNewAttachmentFileName(attachment.Content, elementFolder);
                                    attachment.DisplayName = Path.GetFileName(attachment.Content);
                                    File.Copy(oldAttachmentFile, attachment.Content);
                                }
                            }
                        }
                    }
                    else
                    {
                        attachment = attributeValue as AttachmentAttributeValue;

                        if(attachment != null && !string.IsNullOrEmpty(attachment.Content) && extendedAttribute.AttributeType != ExtendedAttributeType.Link)
                        {
                            oldAttachmentFile = Path.Combine(Path.Combine(oldAttachmentsFolder, propertyValues.ElementId.ToString()), Path.GetFileName(attachment.Content));

                            if(!File.Exists(oldAttachmentFile))
                            {
                                continue;
                            }

                            attachment.Content = GetNewAttachmentFileName(attachment.Content, elementFolder);
                            attachment.DisplayName = Path.GetFileName(attachment.Content);
                            File.Copy(oldAttachmentFile, attachment.Content);
                        }
                    }

                    elementValues.Values.Add(attributeValue);
                }
            }

            string valuesFile = Path.Combine(diagramFolder, "ExtendedAttributeValues.xml");
            PersistenceUtil.SerializeToXml(diagramAttributeValues, valuesFile);
        }

        /// <summary>
        /// Writes each image element's picture into the V3 image folder, walking embedded
        /// subprocesses recursively: an old &lt;id&gt;.png is copied, otherwise the in-memory
        /// picture, if any, is saved as PNG.
        /// </summary>
        private void LoadImageArtifactImagesFromPreviousVersion(DiagramModelV3 model, Project oldModel, BusinessProcessDiagram diagram, List<GraphicalElement> graphicalElements, string imageArtifactsFolder)
        {
            string sourceFile, destinationFile;
            ImageArtifact image;

            foreach(GraphicalElement aElement in graphicalElements)
            {
                if(aElement.ElementType == ElementType.Image)
                {
                    sourceFile = Path.Combine(FileSystemPersistenceManagerV2.GetFolderPath(oldModel, ModelerSpecialFolder.ImageArtifactImages), aElement.Id.ToString() + ".png");
                    destinationFile = Path.Combine(imageArtifactsFolder, aElement.Id.ToString() + ".png");

                    if(File.Exists(sourceFile))
                    {
                        File.Copy(sourceFile, destinationFile);
                    }
                    else
                    {
                        image = (ImageArtifact)aElement;

                        if(image.Picture != null)
                        {
                            // Saved directly with Image.Save, while the opposite direction writes
                            // through PersistenceUtil.PersistBitmap.
                            image.Picture.Save(destinationFile, ImageFormat.Png);
                        }
                    }
                }
                else if(aElement.ElementType == ElementType.EmbeddedSubProcess)
                {
                    EmbeddedSubProcess subProcess = (EmbeddedSubProcess)aElement;
                    LoadImageArtifactImagesFromPreviousVersion(model, oldModel, diagram, subProcess.GraphicalElements, imageArtifactsFolder);
                }
            }
        }

        /// <summary>
        /// Converts the old project preferences into printing preferences, copies the old header
        /// and footer images into the model's folder, and writes PrintingPreferences.xml to the
        /// default user folder, the file LoadPrintingPreferences reads.
        /// </summary>
        private void LoadPrintingPreferencesFromPreviousVersion(DiagramModelV3 model, Project oldModel, string oldModelTempPath)
        {
            model.PrintPreferences = oldModel.ProjectPreferences.CreatePrintingPreferences();

            //Copy header and footer images
            string headerFooterFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.HeaderFooterImages);

            if(!Directory.Exists(headerFooterFolder))
            {
                Directory.CreateDirectory(headerFooterFolder);
            }

            // The images are expected in an ImagesHeaderFooter folder of the old temp layout;
            // without it nothing is copied.
            string oldHeaderFooterFolder = Path.Combine(oldModelTempPath, "ImagesHeaderFooter");

            if(Directory.Exists(oldHeaderFooterFolder))
            {
                foreach(string file in Directory.GetFiles(oldHeaderFooterFolder))
                {
                    File.Copy(file, Path.Combine(headerFooterFolder, Path.GetFileName(file)));
                }
            }

            string printingPrefrencesFile = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser), "PrintingPreferences.xml");
            PersistenceUtil.SerializeToXml(model.PrintPreferences, printingPrefrencesFile);
        }

        /// <summary>
        /// Converts the old opened elements into opened items. The Diagram type stays a diagram,
        /// and any other type becomes a subprocess item with its subprocess id. The result is
        /// written as UserPreferences.xml in the default user folder.
        /// </summary>
        private void LoadUserPreferencesFromPreviousModel(DiagramModelV3 model, Project oldModel)
        {
            ModelItem item;
            foreach(OpenedElement openedElement in oldModel.ProjectPreferences.OpenedElements)
            {
                item = new ModelItem();
                // Ids are stored as strings; one that is not a GUID makes the constructor throw
                // and stops the upgrade.
                item.DiagramId = new Guid(openedElement.IdDiagram);
                item.IsSelected = openedElement.Selected;

                if(openedElement.Type == OpenedElementType.Diagram)
                {
                    item.ItemType = ModelItemType.Diagram;
                }
                else
                {
                    item.ItemType = ModelItemType.SubProcess;
                    item.SubProcessId = new Guid(openedElement.IdSubprocess);
                }

                model.UserPreferences.OpenedItems.Add(item);
            }

            string userPreferenceFile = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser), "UserPreferences.xml");
            PersistenceUtil.SerializeToXml(model.UserPreferences, userPreferenceFile);
        }

	#endregion Previous Version Methods 


	#region Load Methods (12) 

        /// <summary>
        /// Loads one diagram by id. Its working folder is cleared and filled by extracting the
        /// package, and Diagram.xml is converted using the model's definitions and artifact types.
        /// The result replaces the model's diagram with this id or is appended. Lock info, actions,
        /// images and attribute values are then read from the same folder. Errors propagate.
        /// </summary>
        internal BusinessProcessDiagram LoadDiagram(DiagramModelV3 model, Guid diagramId)
        {
            //Copiar la carpeta del diagrama a su respectiva ubicaciun
            string tmpDiagram = Path.Combine(Path.GetTempPath(), string.Format("{0}.diag", Guid.NewGuid().ToString()));

            try
            {
                //Obtener la carpeta y limpiarla
                string folder = PersistenceUtil.GetFolderPath(model, diagramId, ModelerSpecialFolder.Diagram);
                // For archive models the package sits in the model temp path as <id>.diag, put
                // there by the extraction in LoadModel.
                string sourceFolder = Path.Combine(model.GetTempPath(), diagramId.ToString() + ".diag");

                // The folder is emptied first so it holds only the package's contents.
                if(Directory.Exists(folder))
                {
                    Directory.Delete(folder,true);
                }

                Directory.CreateDirectory(folder);

                //Obtener el archivo del diagrama
                if(model.ModelInfo.IsInCollaboration)
                {
                    //Copy the file to the temp path and then decompress it

                    sourceFolder = PersistenceUtil.GetCollaborationDiagramFilePath(model, diagramId);
                    PersistenceUtil.CopyFileRetry(sourceFolder, tmpDiagram);

                    // In collaboration the temp copy of the shared package is extracted and kept
                    // for the finally block; for archive models the extracted package file itself
                    // is deleted.
                    ExtractZipFile(tmpDiagram, folder, false);
                }
                else
                {
                    ExtractZipFile(sourceFolder, folder, true);
                }

                PackageType package = new PackageType();
                BusinessProcessDiagram diagram = new BusinessProcessDiagram();
                BPMNXPDL21Adapter converter = new BPMNXPDL21Adapter(ApplicationType);
                // The converter reads attribute definitions from the model while building the
                // diagram.
                converter.ExtendedAttributes = model.ExtendedAttributes;

                //Load the package
                StringBuilder content = null;
                string packageFile = Path.Combine(folder, "Diagram.xml");
                if(File.Exists(packageFile))
                {
                    using(StreamReader sr = new StreamReader(packageFile))
                    {
                        content = new StringBuilder(sr.ReadToEnd());
                    }
                }

                // Without Diagram.xml, the empty PackageType created above is what gets converted.
                if(content != null)
                {
                    package = DeserializeXpdlPackageFromXml(content);
                }

                //Cambiar los custom elemtnes por la referencia a los del modelo
                converter.CustomArtifactTypesCollection = model.CustomArtifactTypes;

                // Custom artifacts in the package are resolved against model.CustomArtifactTypes,
                // which is why artifact types are loaded before diagrams.
                diagram = converter.CreateBPMNDiagramFromXPDLPackage(package, null);
                diagram.IsOnlyOneProcess = false;

                // Replacement uses the id passed in; the new diagram takes the old one's position
                // in the list.
                BusinessProcessDiagram oldDiagram = model.Diagrams[diagramId];

                if(oldDiagram == null)
                {
                    model.Diagrams.Add(diagram);
                }
                else
                {
                    //Quitarlo y ubicar el nuevo
                    int pos = model.Diagrams.IndexOf(oldDiagram);
                    model.Diagrams[pos] = diagram;
                }

                //Load lock info
                LoadDiagramLockInfo(model, diagramId);

                //Cargar las acciones de presentaciun
                this.LoadPresentationActions(model, diagram, folder);

                //Load images
                this.LoadImageArtifactImages(model, diagram, Path.Combine(folder,ModelerSpecialFolder.ImageArtifactImages.ToString()));

                //Load the attribute values
                this.LoadExtendedAttributesValues(model, diagram, folder);

                //Arregla los widget e implementations que se encuentren en los action
                PersistenceUtil.ChangeAttributeValuesContent(model, diagram, folder);

                return diagram;
            }
            catch
            {
                throw;
            }
            finally
            {
                //Borrar el archivo temporal del diagrama
                if(model.ModelInfo.IsInCollaboration)
                {
                    if(File.Exists(tmpDiagram))
                    {
                        File.Delete(tmpDiagram);
                    }
                }
            }
        }

        /// <summary>
        /// Imports a diagram from a standalone .diag file and returns it, or null when the file
        /// does not exist. The file is copied with CopyFileRetry to a temp file and extracted into
        /// a GUID temp folder. The converted diagram's folder is then filled from the extracted
        /// files. In collaboration its lock state comes from a .lock file beside the source. The
        /// temp file and folder are removed whether or not loading succeeds.
        /// </summary>
        internal BusinessProcessDiagram LoadDiagram(DiagramModelV3 model, string diagramFileName)
        {
            if(!File.Exists(diagramFileName))
            {
                return null;
            }

            string tmpFolder = Path.Combine(Path.Combine(Path.GetTempPath(), "BPM")
                                            , Guid.NewGuid().ToString());

            if(Directory.Exists(tmpFolder))
            {
                Directory.Delete(tmpFolder, true);
            }

            string tmpDiagram = Path.Combine(Path.GetTempPath(), string.Format("{0}.diag",Guid.NewGuid().ToString()));

            try
            {
                //Copiar el archivo a la unidad temporal
                PersistenceUtil.CopyFileRetry(diagramFileName, tmpDiagram);

                //Descomprimir el directorio en la unidad temporal
                ExtractZipFile(tmpDiagram, tmpFolder, false);

                PackageType package = new PackageType();
                BusinessProcessDiagram diagram = new BusinessProcessDiagram();
                BPMNXPDL21Adapter converter = new BPMNXPDL21Adapter(ApplicationType);

                //Load the package
                StringBuilder content = null;
                string packageFile = Path.Combine(tmpFolder, "Diagram.xml");

                if(File.Exists(packageFile))
                {
                    using(StreamReader sr = new StreamReader(packageFile))
                    {
                        content = new StringBuilder(sr.ReadToEnd());
                    }
                }

                package = DeserializeXpdlPackageFromXml(content);
                // When Diagram.xml was missing, content stays null and
                // DeserializeXpdlPackageFromXml returns null.
                converter.CustomArtifactTypesCollection = model.CustomArtifactTypes;
                diagram = converter.CreateBPMNDiagramFromXPDLPackage(package, null);

                //Load lock info
                if(model.ModelInfo.IsInCollaboration)
                {
                    // Example: for D:\share\<id>.diag the lock file read is D:\share\<id>.lock.
                    string lockFileName = Path.Combine(Path.GetDirectoryName(diagramFileName), Path.GetFileNameWithoutExtension(diagramFileName) + ".lock");

                    if(File.Exists(lockFileName))
                    {
                        using(StreamReader sr = new StreamReader(lockFileName))
                        {
                            diagram.LockInfo.LoadFromString(sr.ReadToEnd());
                        }
                    }
                }

                //Copiar la carpeta a la carpeta del diagrama de la posiciun respectiva
                string folder = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Diagram);

                // Ensures the model temp path exists before the extracted files are copied into
                // the diagram's folder.
                string location = model.GetTempPath();

                if(!Directory.Exists(location))
                {
                    Directory.CreateDirectory(location);
                }

                // The target folder is chosen by the id inside the package, not by the source
                // file's name.
                PersistenceUtil.CopyFolder(tmpFolder, folder);

                BusinessProcessDiagram oldDiagram = model.Diagrams[diagram.Id];

                if(oldDiagram == null)
                {
                    model.Diagrams.Add(diagram);
                }
                else
                {
                    //Quitarlo y ubicar el nuevo
                    int pos = model.Diagrams.IndexOf(oldDiagram);
                    model.Diagrams[pos] = diagram;
                }

                //Cargar las acciones de presentaciun
                this.LoadPresentationActions(model, diagram, folder);

                //Load images
                this.LoadImageArtifactImages(model, diagram, Path.Combine(folder, ModelerSpecialFolder.ImageArtifactImages.ToString()));

                //Load the attribute values
                this.LoadExtendedAttributesValues(model, diagram, folder);

                //Arregla los widget e implementations que se encuentren en los action
                PersistenceUtil.ChangeAttributeValuesContent(model, diagram, folder);

                return diagram;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Both temp artifacts are removed even when loading threw.
                if(File.Exists(tmpDiagram))
                {
                    File.Delete(tmpDiagram);
                }

                if(Directory.Exists(tmpFolder))
                {
                    Directory.Delete(tmpFolder,true);
                }
            }
        }

        /// <summary>
        /// Returns null unless the model is collaborative, holds the diagram, and the shared lock
        /// file exists. Otherwise the file's text is loaded into the diagram's own LockInfo, which
        /// is returned.
        /// </summary>
        private LockInfo LoadDiagramLockInfo(DiagramModelV3 model, Guid diagramId)
        {
            BusinessProcessDiagram diagram = model.Diagrams[diagramId];

            if(diagram != null && model.ModelInfo.IsInCollaboration)
            {
                string file = PersistenceUtil.GetCollaborationDiagramLockFilePath(model, diagramId);

                if(File.Exists(file))
                {
                    using(StreamReader sw = new StreamReader(file))
                    {
                        diagram.LockInfo.LoadFromString(sw.ReadToEnd());

                        // Leaving the using block closes the reader before the value reaches the
                        // caller.
                        return diagram.LockInfo;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Loads one definition from "&lt;id&gt;.xml". In collaboration the shared file is copied
        /// over the local one first; null is returned when there is no local file. The definition
        /// is read through ExtendedAttributePersistenceManager and replaces the model entry with
        /// the same id or is appended. Its element types are then bound to the model's shared
        /// instances.
        /// </summary>
        private ExtendedAttribute<ElementType> LoadExtendedAttribute(DiagramModelV3 model, Guid extendedAttributeId)
        {
            string fileName = string.Format("{0}.xml", extendedAttributeId.ToString());
            string file = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation), fileName);
            string collaborationAttributeFile;

            if(model.ModelInfo.IsInCollaboration)
            {
                collaborationAttributeFile = Path.Combine(PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Documentation), fileName);

                if(File.Exists(file))
                {
                    File.Delete(file);
                }

                // This File.Copy does not overwrite, which is why the local file is deleted first.
                File.Copy(collaborationAttributeFile, file);
            }

            if(!File.Exists(file))
            {
                return null;
            }

            // Reading goes through the persistence manager set in the constructor, while
            // PersistExtendedAttribute writes the file with SerializeToXml.
            ExtendedAttribute<ElementType> oldExtendedAttribute = ExtendedAttributePersistenceManager.LoadExtendedAttribute(file);
            ExtendedAttribute<ElementType> extendedAttribute = model.ExtendedAttributes.Definitions[extendedAttributeId];

            if(extendedAttribute == null)
            {
                model.ExtendedAttributes.Definitions.Add(oldExtendedAttribute);
            }
            else
            {
                int pos = model.ExtendedAttributes.Definitions.IndexOf(extendedAttribute);
                model.ExtendedAttributes.Definitions[pos] = oldExtendedAttribute;
            }

            ReplaceAttributeElementType(model, oldExtendedAttribute);

            return oldExtendedAttribute;
        }

        /// <summary>
        /// Reads every GUID-named .xml definition from the shared or local Documentation folder,
        /// then replaces the model's definitions with exactly that set, so definitions whose files
        /// are gone disappear. Element types are rebound once more over the full set, and order
        /// files are applied last because they look up definitions by id. Returns the model's
        /// definitions.
        /// </summary>
        private ExtendedAttributeCollection<ElementType> LoadExtendedAttributes(DiagramModelV3 model)
        {
            //Defines the folder.
            string folder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation);

            if(!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            string actualfolder = folder;

            if(model.ModelInfo.IsInCollaboration)
            {
                actualfolder = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Documentation);
            }

            DirectoryInfo directory = new DirectoryInfo(actualfolder);
            FileInfo[] fileList = directory.GetFiles("*.xml");
            ExtendedAttributeCollection<ElementType> temp = new ExtendedAttributeCollection<ElementType>();
            string fileNameWithoutExtension;
            foreach(FileInfo attributeFile in fileList)
            {
                fileNameWithoutExtension = Path.GetFileNameWithoutExtension(attributeFile.FullName);

                if(StringUtil.IsGuid(fileNameWithoutExtension))
                {
                    temp.Add(LoadExtendedAttribute(model, new Guid(fileNameWithoutExtension)));
                }
            }

            //Remove all previous attributes
            model.ExtendedAttributes.Definitions.Clear();

            //Refresh the current attribute values
            model.ExtendedAttributes.Definitions.AddRange(temp);

            temp.Clear();

            // Rebinding runs again after every definition and element type is in the model, so all
            // of them end up sharing the final objects.
            foreach(ExtendedAttribute<ElementType> att in model.ExtendedAttributes.Definitions)
            {
                ReplaceAttributeElementType(model, att);
            }

            //Load the attributes order
            LoadExtendedAttributesOrder(model);

            return model.ExtendedAttributes.Definitions;
        }

        /// <summary>
        /// Replaces model.Participants with the contents of the XPDL Participants file, refreshed
        /// from the shared copy in collaboration; with no file the list is emptied. The
        /// Participants special folder resolves to that file's path, not to a directory.
        /// </summary>
        private List<Participant> LoadParticipants(DiagramModelV3 model)
        {
            string tempPath = model.GetTempPath();
            string oldParticipantsFile = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Participants);
            List<Participant> temp = new List<Participant>();

            if(!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }

            string collaborationParticipantsFile;

            if(model.ModelInfo.IsInCollaboration)
            {
                collaborationParticipantsFile = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Participants);

                if(File.Exists(collaborationParticipantsFile))
                {
                    File.Copy(collaborationParticipantsFile, oldParticipantsFile, true);
                }
            }

            BPMNXPDL21Adapter converet = new BPMNXPDL21Adapter(ApplicationType);

            if(File.Exists(oldParticipantsFile))
            {
                // The XPDL Participants document is turned into the BPMN participant list.
                temp = converet.CreateBPMNParticipantsList(PersistenceUtil.DeserializeFromXml<Participants>(oldParticipantsFile));
            }

            //Replace the content
            model.Participants.Clear();
            model.Participants.AddRange(temp);

            return temp;
        }

        /// <summary>
        /// Replaces model.CommentCategories with the categories file, refreshed from the shared
        /// copy in collaboration; with no file the list is emptied. Returns
        /// model.CommentCategories, or null for a null model.
        /// </summary>
        private List<PrireNor.PM.BusinessEntities.User.Category> LoadCategories(DiagramModelV3 model)
        {
            List<PrireNor.PM.BusinessEntities.User.Category> returnValue = null;

            if (model != null)
            {
                string tempPath = model.GetTempPath();
                string oldCategoriesFile = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Categories);
                List<PrireNor.PM.BusinessEntities.User.Category> temp = new List<PrireNor.PM.BusinessEntities.User.Category>();

                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }

                string collaborationCategoriesFile;

                if (model.ModelInfo.IsInCollaboration)
                {
                    collaborationCategoriesFile = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Categories);

                    if (File.Exists(collaborationCategoriesFile))
                    {
                        File.Copy(collaborationCategoriesFile, oldCategoriesFile, true);
                    }
                }

                BPMNXPDL21Adapter converter = new BPMNXPDL21Adapter(ApplicationType);

                if (File.Exists(oldCategoriesFile))
                {
                    temp = PersistenceUtil.DeserializeFromXml<List<PrireNor.PM.BusinessEntities.User.Category>>(oldCategoriesFile);
                }

                //Replace the content
                model.CommentCategories.Clear();
                model.CommentCategories.AddRange(temp);

                temp.Clear();

                returnValue = model.CommentCategories;
            }

            return returnValue;
        }

        /// <summary>
        /// When the file is absent the model keeps its current printing preferences.
        /// </summary>
        private void LoadPrintingPreferences(DiagramModelV3 model)
        {
            string defaultUserFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser);

            string printingPrefrencesFile = Path.Combine(defaultUserFolder, "PrintingPreferences.xml");

            if(File.Exists(printingPrefrencesFile))
            {
                model.PrintPreferences = PersistenceUtil.DeserializeFromXml<PrintingPreferences>(printingPrefrencesFile);
            }
        }

        /// <summary>
        /// Loads one user from a local user folder into model.Users and returns it, or null for a
        /// skipped folder. The lowercased folder name is the user id. The local user comes from
        /// UserManager.CurrentUser; others come from UserInfo.xml, the existing model entry, or a
        /// placeholder named after the id. Each call writes the picture to a new GUID-named PNG in
        /// TempModelFiles after deleting the previous one.
        /// </summary>
        private UserInfo LoadUserInfo(DiagramModelV3 model, string userDir)
        {
            bool isLocalUser = false;
            // The lowercased id is used both to look up model.Users and to name a placeholder
            // user.
            string userId = Path.GetFileName(userDir).ToLower();
            string collaborationFolder;
            string collaborationUsersFolder;
            string collaborationUserFolder;
            string collaborationCurrentUserFolder;

            if(model.ModelInfo.IsInCollaboration)
            {
                collaborationFolder = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Users);
                collaborationUsersFolder = Path.Combine(collaborationFolder, userId);
                collaborationCurrentUserFolder = Path.Combine(collaborationFolder, PrireNor.PM.BusinessEntities.User.UserInfo.CurrentUserName);

                // Full paths are compared case-insensitively to decide whether this folder is the
                // current user's.
                if(string.Compare(collaborationUsersFolder, collaborationCurrentUserFolder, true) == 0
                	&& UserManager.CurrentUser != null)
                {
                    isLocalUser = true;
                }

                collaborationUserFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser);

                // In collaboration the folder named like the default user folder holds copied
                // settings rather than a user, so it yields no user.
                if(string.Compare(userId, Path.GetFileName(collaborationUserFolder), true) == 0)
                {
                    return null;
                }
            }
            else
            {
                string defaultFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser);

                if(string.Compare(userDir, defaultFolder, true) == 0
                    && UserManager.CurrentUser != null)
                {
                    isLocalUser = true;
                }

                //Ignore local user
                if(userId.CompareTo(UserManager.CurrentUser.Name) == 0)
                {
                    return null;
                }
            }

            UserInfo tempUser = null;
            string pictureFileName = null;
            if(isLocalUser && (UserManager.CurrentUser != null))
            {
                tempUser = UserManager.CurrentUser;

                // The previous picture file is deleted because a fresh one is written under a new
                // name below.
                if(!string.IsNullOrEmpty(tempUser.PicturePath) && File.Exists(tempUser.PicturePath))
                {
                    File.Delete(tempUser.PicturePath);
                }

                string defaultUserFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser);

                if(!Directory.Exists(defaultUserFolder))
                {
                    Directory.CreateDirectory(defaultUserFolder);
                }
            }
            else
            {
                // Other users are first looked up in model.Users by id, so a malformed or missing
                // UserInfo.xml falls back to the entry already loaded.
                tempUser = model.Users[userId];

                if(tempUser != null && !string.IsNullOrEmpty(tempUser.PicturePath) && File.Exists(tempUser.PicturePath))
                {
                    File.Delete(tempUser.PicturePath);
                }

                //Load the user info file
                string usersFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Users);
                string userFolder = Path.Combine(usersFolder, userId);
                // The info file is read from the folder passed in; the folder built from the id is
                // only created when missing.
                string userFile = Path.Combine(userDir, "UserInfo.xml");

                //Check if folder exists, otherwise create
                if(!Directory.Exists(userFolder))
                {
                    Directory.CreateDirectory(userFolder);
                }

                if(File.Exists(userFile))
                {
                    // A malformed file is ignored, leaving tempUser as the existing model entry or
                    // null, which then becomes the placeholder.
                    try
                    {
                        tempUser = PersistenceUtil.DeserializeFromXml<UserInfo>(userFile);
                    }
                    catch { };
                    //Error por archivo malformado o inexistente.
                }
            }

            pictureFileName = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.TempModelFiles), string.Format("{0}.png",Guid.NewGuid().ToString()));

            if (tempUser == null)
            {
                tempUser = new UserInfo();
                tempUser.Name = userId;
                tempUser.DisplayName = "No Name";
                tempUser.Picture = Images.User64;
            }

            tempUser.PicturePath = pictureFileName;

            //Replace the element if exists
            UserInfo oldUser = model.Users[tempUser.Name];

            // Users are matched by Name; an existing entry is removed and the new object appended,
            // so the order of model.Users can change across loads.
            if(oldUser != null)
            {
                model.Users.Remove(oldUser);
            }

            model.Users.Add(tempUser);

            // PicturePath is non-empty at this point in every case, so the picture is written on
            // each call.
            if(!string.IsNullOrEmpty(tempUser.PicturePath))
            {
                PersistenceUtil.PersistBitmap(tempUser.Picture, tempUser.PicturePath);
            }

            return tempUser;
        }

        /// <summary>
        /// Reads UserPreferences.xml from the default user folder and copies it into the existing
        /// model.UserPreferences object; without the file the current preferences stay.
        /// </summary>
        private void LoadUserPreferences(DiagramModelV3 model)
        {
            //Default user folder
            string defaultUserFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser);

            //Load user preferences
            string userPreferenceFile = Path.Combine(defaultUserFolder, "UserPreferences.xml");

            if(File.Exists(userPreferenceFile))
            {
                ModelUserPreferences userModelPreferences = PersistenceUtil.DeserializeFromXml<ModelUserPreferences>(userPreferenceFile);
                model.UserPreferences.CopyFrom(userModelPreferences);
            }
        }

        /// <summary>
        /// Collaboration only: loads the comments of every subfolder of the shared Users folder,
        /// creating that folder when missing. A null or non-collaborative model returns without
        /// doing anything.
        /// </summary>
        private void LoadComments(DiagramModelV3 model)
        {
            if(model == null)
            {
                return;
            }

            if(!model.ModelInfo.IsInCollaboration)
            {
                return;
            }

            string folder = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Users);

            if(!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            DirectoryInfo directory = new DirectoryInfo(folder);
            DirectoryInfo[] foldersToIterate = directory.GetDirectories();

            foreach(DirectoryInfo aFolder in foldersToIterate)
            {
                LoadComments(model, aFolder.Name);
            }
        }

        /// <summary>
        /// Loads one user's comments from Comments.xml in their shared folder and stores them under
        /// the lowercased user name, replacing any earlier set. Returns null outside collaboration,
        /// when the file is missing, or when it yields nothing. The user's shared folder is created
        /// when missing.
        /// </summary>
        private CommentCollection LoadComments(DiagramModelV3 model, string userName)
        {
            //Only when model is in collaboration
            if(!model.ModelInfo.IsInCollaboration)
            {
                return null;
            }

            //Defines the folder.
            string folder = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Users);

            //Get the file name for the comment in collaboration
            string userCollaborationFolder = Path.Combine(folder, userName);
            // The folder path keeps the name as given; only the dictionary key is lowercased.
            userName = userName.ToLower();

            if(!Directory.Exists(userCollaborationFolder))
            {
                Directory.CreateDirectory(userCollaborationFolder);
            }

            string commentCollaborationFile = Path.Combine(userCollaborationFolder, "Comments.xml");

            if(!File.Exists(commentCollaborationFile))
            {
                return null;
            }

            // Despite its .xml extension the file is read as JSON.
            CommentCollection coments = PersistenceUtil.DeserializeFromJSon<CommentCollection>(commentCollaborationFile);

            if(coments == null)
            {
                return null;
            }

            //Add or replace the element if existss
            if(model.UserComments.ContainsKey(userName))
            {
                model.UserComments[userName] = coments;
            }
            else
            {
                model.UserComments.Add(userName, coments);
            }

            return coments;
        }

	#endregion Load Methods 


	#region Persist Methods (10) 

        /// <summary>
        /// Writes the participants in XPDL form to the local Participants file, replacing any
        /// previous one, and in collaboration copies it to the shared path, overwriting. A null
        /// model is ignored.
        /// </summary>
        internal void PersistPerformers(DiagramModelV3 model)
        {
            if(model == null)
            {
                return;
            }

            string tempPath = model.GetTempPath();

            if(!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }

            //Defines the folder.
            string folder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Participants);

            //Save all information
            if(File.Exists(folder))
            {
                File.Delete(folder);
            }

            PersistenceUtil.SerializeToXml(BPMNXPDL21Adapter.GetParticipantsXPDL(model.Participants), folder);

            //Save in collaboration folder
            if(model.ModelInfo.IsInCollaboration)
            {
                // The shared model folder is created first so the copy below has a target
                // directory.
                string collaborationFolder = Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path));

                if(!Directory.Exists(collaborationFolder))
                {
                    Directory.CreateDirectory(collaborationFolder);
                }

                string collaborationParticipantsFolder = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Participants);

                File.Copy(folder, collaborationParticipantsFolder, true);
            }
        }

        /// <summary>
        /// Writes the comment categories to the local Categories file, replacing any previous one,
        /// and in collaboration copies it to the shared path, overwriting. A null model is ignored.
        /// </summary>
        private void PersistCategories(DiagramModelV3 model)
        {
            if (model == null)
            {
                return;
            }

            string tempPath = model.GetTempPath();

            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }

            //Defines the folder.
            string folder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Categories);

            //Save all information
            if (File.Exists(folder))
            {
                File.Delete(folder);
            }

            PersistenceUtil.SerializeToXml(model.CommentCategories, folder);

            //Save in collaboration folder
            if (model.ModelInfo.IsInCollaboration)
            {
                string collaborationFolder = Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path));

                if (!Directory.Exists(collaborationFolder))
                {
                    Directory.CreateDirectory(collaborationFolder);
                }

                string collaborationCategoriesFolder = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Categories);

                File.Copy(folder, collaborationCategoriesFolder, true);
            }
        }

        /// <summary>
        /// Null model or artifact type is ignored. The type is written as "&lt;id&gt;.xml" locally
        /// and, for collaboration, into "PrireNorArtifacts" in the shared folder.
        /// </summary>
        private void PersistCurtomArtifactType(DiagramModelV3 model, CustomArtifactType customArtifact)
        {
            if(model != null && customArtifact != null)
            {
                string folderName = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Artifacts);

                if(!Directory.Exists(folderName))
                {
                    Directory.CreateDirectory(folderName);
                }

                string fileName = string.Format("{0}.xml", customArtifact.Id.ToString());
                string file = Path.Combine(folderName, fileName);

                if(File.Exists(file))
                {
                    File.Delete(file);
                }

                PersistenceUtil.SerializeToXml(customArtifact, file);

                if(model.ModelInfo.IsInCollaboration)
                {
                    // The shared target is built by hand as the model's shared folder plus the
                    // artifacts subfolder, the same folder name the archive uses for artifacts.
                    string collaborationArtifactsFolder = Path.Combine(Path.Combine(Path.GetDirectoryName(model.Path)
                                                    , Path.GetFileNameWithoutExtension(model.Path)), "PrireNorArtifacts");
                    string collaborationArtifactFile = Path.Combine(collaborationArtifactsFolder, Path.GetFileName(file));

                    if(!Directory.Exists(collaborationArtifactsFolder))
                    {
                        Directory.CreateDirectory(collaborationArtifactsFolder);
                    }

                    File.Copy(file, collaborationArtifactFile, true);
                }
            }
        }

        /// <summary>
        /// Writes DocumentationSettings.xml to the default user folder and, in collaboration,
        /// copies it into the current user's shared folder, from where LoadModel later copies it
        /// back into the default user folder.
        /// </summary>
        private void PersistDocumentationSettings(DiagramModelV3 model)
        {
            if(model != null)
            {
                string folderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser);

                if(!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                string file = Path.Combine(folderPath, "DocumentationSettings.xml");
                PersistenceUtil.SerializeToXml(model.DocumentationSettings, file);

                if(model.ModelInfo.IsInCollaboration)
                {
                    string userCollaborationFolder = PersistenceUtil.GetUserCollaborationFolderPath(model, PrireNor.PM.BusinessEntities.User.UserInfo.CurrentUserName, true);
                    string fileCollaboration = Path.Combine(userCollaborationFolder, "DocumentationSettings.xml");
                    File.Copy(file, fileCollaboration, true); 
                }
            }
        }

        /// <summary>
        /// Stamps the current user's name and the local time on the attribute, then writes it as
        /// &lt;id&gt;.xml and mirrors it into the shared Documentation folder. Because
        /// PersistExtendedAttributes calls this for every definition, each save marks all
        /// definitions as modified by the saving user. UserManager.CurrentUser must be set.
        /// </summary>
        private void PersistExtendedAttribute(DiagramModelV3 model, ExtendedAttribute<ElementType> attribute)
        {
            if(model != null)
            {
                attribute.ModifiedBy = UserManager.CurrentUser.Name;
                attribute.ModificationDate = DateTime.Now;
                
                string folder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation);

                if(!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                string fileName = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation), attribute.Id.ToString() + ".xml");

                if(File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                PersistenceUtil.SerializeToXml(attribute, fileName);

                if(model.ModelInfo.IsInCollaboration)
                {
                    string collaborationDocFolder = Path.Combine(Path.Combine(Path.GetDirectoryName(model.Path)
                                                    , Path.GetFileNameWithoutExtension(model.Path)), "Documentation");
                    string collaborationDocFile = Path.Combine(collaborationDocFolder, Path.GetFileName(fileName));

                    if(!Directory.Exists(collaborationDocFolder))
                    {
                        Directory.CreateDirectory(collaborationDocFolder);
                    }

                    File.Copy(fileName, collaborationDocFile, true);
                }
            }
        }

        /// <summary>
        /// Writes one element type's order file, named as LoadExtendedAttributesOrder expects, and
        /// mirrors it into the shared Documentation folder. ModifiedBy is set to the current user
        /// name before writing. A null model is ignored.
        /// </summary>
        private void PersistExtendedAttributeOrder(DiagramModelV3 model, ExtendedAttributeOrder<ElementType> extendedAttributeOrder)
        {
            if(model != null)
            {
                string folder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation);
                AttributeElementTypeItem<ElementType> elementType = extendedAttributeOrder.ElementType;

                if(!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                // Example: an artifact type id G gives CustomArtifact_G.order; other types give
                // their ElementType name plus ".order".
                string fileName = elementType.ElementType == ElementType.CustomArtifact
                                        ? string.Format("{0}_{1}.order", elementType.ElementType.ToString(), elementType.CustomArtifactTypeId.Value.ToString())
                                        : string.Format("{0}.order", elementType.ElementType.ToString());
                //Definir los id de atributos 
                elementType.AttributesOrder.ExtendedAttributeIds = null;
                elementType.AttributesOrder.ModifiedBy = PrireNor.PM.BusinessEntities.User.UserInfo.CurrentUserName;

                fileName = Path.Combine(folder, fileName);

                if(File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                PersistenceUtil.SerializeToXml(elementType.AttributesOrder, fileName);

                if(model.ModelInfo.IsInCollaboration)
                {
                    string collaborationDocFolder = Path.Combine(Path.Combine(Path.GetDirectoryName(model.Path)
                                                    , Path.GetFileNameWithoutExtension(model.Path)), "Documentation");
                    string collaborationDocFile = Path.Combine(collaborationDocFolder, Path.GetFileName(fileName));

                    if(!Directory.Exists(collaborationDocFolder))
                    {
                        Directory.CreateDirectory(collaborationDocFolder);
                    }

                    File.Copy(fileName, collaborationDocFile, true);
                }
            }
        }

        /// <summary>
        /// Writes every definition, then the order of each element type that has at least one
        /// ordered attribute. Shared Documentation folders are created first in collaboration. A
        /// null model is ignored.
        /// </summary>
        private void PersistExtendedAttributes(DiagramModelV3 model)
        {
            if(model != null)
            {
                string folderPath = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Documentation);

                if(!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                if(model.ModelInfo.IsInCollaboration)
                {
                    string collaborationPath = PersistenceUtil.GetCollaborationFolderPath(model, ModelerSpecialFolder.Documentation);

                    if(!Directory.Exists(collaborationPath))
                    {
                        Directory.CreateDirectory(collaborationPath);
                    }
                }

                //Save all the extended attributes
                foreach(ExtendedAttribute<ElementType> aExtendedAttribute in model.ExtendedAttributes.Definitions)
                {
                    PersistExtendedAttribute(model, aExtendedAttribute);
                }

                foreach(AttributeElementTypeItem<ElementType> aAttributeElementTypeItem in model.ExtendedAttributes.ElementTypes)
                {
                    // An element type with an empty order list gets no write, so an older .order
                    // file for it stays on disk and is applied again on the next load.
                    if(aAttributeElementTypeItem.AttributesOrder.ExtendedAttributes.Count != 0)
                    {
                        PersistExtendedAttributeOrder(model, aAttributeElementTypeItem.AttributesOrder);
                    }
                }
            }
        }

        /// <summary>
        /// Writes PrintingPreferences.xml to the default user folder. In collaboration it also
        /// copies the file and the header and footer image folder into the current user's shared
        /// folder, creating both image folders first so the folder copy has a source and a target.
        /// </summary>
        private void PersistPrintingPreferences(DiagramModelV3 model)
        {
            if(model != null)
            {
                string defaultUserFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser);

                if(!Directory.Exists(defaultUserFolder))
                {
                    Directory.CreateDirectory(defaultUserFolder);
                }

                string printingPrefrencesFile = Path.Combine(defaultUserFolder, "PrintingPreferences.xml");
                PersistenceUtil.SerializeToXml(model.PrintPreferences, printingPrefrencesFile);

                if(model.ModelInfo.IsInCollaboration)
                {
                    string userCollaborationFolder = PersistenceUtil.GetUserCollaborationFolderPath(model, PrireNor.PM.BusinessEntities.User.UserInfo.CurrentUserName, true);
                    string printingPrefrencesFileCollaboration = Path.Combine(userCollaborationFolder, "PrintingPreferences.xml");
                    File.Copy(printingPrefrencesFile, printingPrefrencesFileCollaboration, true);

                    //Copy header and footer images when in collaboration
                    string saveFolder = Path.Combine(defaultUserFolder, "ImagesHeaderFooter");
                    string saveFolderCollaboration = Path.Combine(userCollaborationFolder, "ImagesHeaderFooter");
                    if(!Directory.Exists(saveFolder))
                    {
                        Directory.CreateDirectory(saveFolder);
                    }
                    if(!Directory.Exists(saveFolderCollaboration))
                    {
                        Directory.CreateDirectory(saveFolderCollaboration);
                    }
                    PersistenceUtil.CopyFolder(saveFolder, saveFolderCollaboration);
                }
            }
        }

        /// <summary>
        /// Writes the current user's UserInfo.xml into their shared or local user folder and adds
        /// them to model.Users when no entry with their name exists. Their picture file is then
        /// regenerated under a new GUID name after the old one is deleted. UserManager.CurrentUser
        /// must be set.
        /// </summary>
        private void PersistUserInfo(DiagramModelV3 model)
        {
            if(model != null)
            {
                string usersFile;

                if (model.ModelInfo.IsInCollaboration)
                {
                    string userCollaborationFolder = PersistenceUtil.GetUserCollaborationFolderPath(model, PrireNor.PM.BusinessEntities.User.UserInfo.CurrentUserName, true);
                    usersFile = Path.Combine(userCollaborationFolder, "UserInfo.xml");

                    UserManager.SaveUserInfo(UserManager.CurrentUser, usersFile);
                }
                else
                {
                    string usersFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.Users);
                    string userFolder = Path.Combine(usersFolder, UserInfo.CurrentUserName);
                    string userFile;

                    if (!Directory.Exists(userFolder))
                    {
                        Directory.CreateDirectory(userFolder);
                    }

                    userFile = Path.Combine(userFolder, "UserInfo.xml");

                    UserManager.SaveUserInfo(UserManager.CurrentUser, userFile);
                }

                //Add the user to the user's list
                UserInfo user = model.Users[PrireNor.PM.BusinessEntities.User.UserInfo.CurrentUserName];

                // An existing entry with the same name is left as it is; only a missing user is
                // added.
                if(user == null)
                {
                    model.Users.Add(UserManager.CurrentUser);
                }

                if (!string.IsNullOrEmpty(UserManager.CurrentUser.PicturePath) && File.Exists(UserManager.CurrentUser.PicturePath))
                {
                    File.Delete(UserManager.CurrentUser.PicturePath);
                }

                // A new GUID name per save gives the picture a path that no earlier file used.
                UserManager.CurrentUser.PicturePath = Path.Combine(PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.TempModelFiles), string.Format("{0}.png", Guid.NewGuid().ToString()));
                PersistenceUtil.PersistBitmap(UserManager.CurrentUser.Picture, UserManager.CurrentUser.PicturePath);
            }
        }

        /// <summary>
        /// Writes UserPreferences.xml to the default user folder and, in collaboration, copies it
        /// into the current user's shared folder, overwriting. A null model is ignored.
        /// </summary>
        private void PersistUserPreferences(DiagramModelV3 model)
        {
            if(model != null)
            {
                string defaultUserFolder = PersistenceUtil.GetFolderPath(model, ModelerSpecialFolder.DefaultUser);

                if(!Directory.Exists(defaultUserFolder))
                {
                    Directory.CreateDirectory(defaultUserFolder);
                }

                string userPreferenceFile = Path.Combine(defaultUserFolder, "UserPreferences.xml");

                PersistenceUtil.SerializeToXml(model.UserPreferences, userPreferenceFile);

                if(model.ModelInfo.IsInCollaboration)
                {
                    string userCollaborationFolder = PersistenceUtil.GetUserCollaborationFolderPath(model, PrireNor.PM.BusinessEntities.User.UserInfo.CurrentUserName, true);
                    string userPreferenceCollaborationFile = Path.Combine(userCollaborationFolder, "UserPreferences.xml");
                    File.Copy(userPreferenceFile, userPreferenceCollaborationFile, true);
                }
            }
        }

	#endregion Persist Methods 


	#region Others (1) 

        /// <summary>
        /// Returns a full path in the folder that no file occupies yet, based on the original file
        /// name. The first try keeps the name, and later tries insert " (2)", " (3)" and so on
        /// before the extension. With report.pdf and report (2).pdf present, the result is
        /// &lt;folder&gt;\report (3).pdf. The check is a snapshot; nothing reserves the name.
        /// </summary>
        private static string GetNewAttachmentFileName(string originalFileName, string elementAttachmentsFolder)
        {
            int suffix = 1;
            string tmpFileNewName = null;

            do
            {
                // Suffix 1 stands for the unchanged name, so numbering in the name starts at 2.
                if(suffix == 1)
                {
                    tmpFileNewName = Path.GetFileName(originalFileName);
                }
                else
                {
                    // Example: "report.pdf" with suffix 3 gives "report (3).pdf"; a name without
                    // an extension simply gets the suffix appended.
                    tmpFileNewName = string.Format("{0} ({1}){2}", Path.GetFileNameWithoutExtension(originalFileName), suffix, Path.GetExtension(originalFileName));
                }

                tmpFileNewName = Path.Combine(elementAttachmentsFolder, tmpFileNewName);
                suffix++;
            } while(File.Exists(tmpFileNewName));

            return tmpFileNewName;
        }

	#endregion Others 


	#endregion Methods 
    }
}
