using System;
using System.IO;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BackwardCompatibility;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.Persistence.BackwardCompatibility;
using PrireNor.PM.Persistence.Interop.XPDL;
using PrireNor.PM.Persistence.Providers;
using PrireNor.PM.Resources;
using PrireNor.PM.BusinessEntities.Actions;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using System.Text;
using System.Drawing;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping;
using ElementType = PrireNor.PM.BusinessEntities.BPMN20.ElementType;
using Category = PrireNor.PM.BusinessEntities.User.Category;
using LockInfo = PrireNor.PM.BusinessEntities.BPMN20.LockInfo;
using Modification = PrireNor.PM.BusinessEntities.Common.Modification;
using Participant = PrireNor.PM.BusinessEntities.BPMN20.Participant;
using SubProcess = PrireNor.PM.BusinessEntities.BPMN20.SubProcess;
using ImageArtifact = PrireNor.PM.BusinessEntities.BPMN20.ImageArtifact;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    /// <summary>
    /// File system persistence manager for version 4 of the model format.
    /// </summary>
    public class FileSystemPersistenceManagerV4 : BasePersistenceManager
    {
        /// <summary>
        /// Written into every single-file save as Preferences.bpp, and removed again on load.
        /// </summary>
        const string PreferencesBppXML = "<?xml version=\"1.0\" encoding=\"utf-8\"?><ProjectPreferences><VersionFile version=\"3\" /></ProjectPreferences>";

        /// <summary>
        /// Constructor.
        /// </summary>
        public FileSystemPersistenceManagerV4()
            : base()
        {
            // Extended attribute files are read and written through this V4 manager.
            ExtendedAttributePersistenceManager = new ExtendedAttributePersistenceManagerV4();
            // ZipConstants.DefaultCodePage is static, so this setting applies to every zip
            // operation in the process, not only this manager's.
            if (Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage == 1)
            {
                //Temporal, mientras se cambian los textos
                ZipConstants.DefaultCodePage = 437;
            }
        }

        #region Utility Methods

        /// <summary>
        /// Extracts the zip file contents in the <paramref name="folderName"/> 
        /// folder.
        /// </summary>
        /// <param name="zipFileName">The name of the file to be extracted as an 
        /// absolute file path.</param>
        /// <param name="folderName">The folder path to put the content of the 
        /// zip file.</param>
        /// <param name="deleteZipFile">If it is necessary to remove the file.</param>
        private void ExtractZipFile(string zipFileName, string folderName, bool deleteZipFile)
        {
            if (!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }
            FastZip fastZip = new FastZip();
            if (File.Exists(zipFileName))
            {
                // The empty filter extracts every entry.
                fastZip.ExtractZip(zipFileName, folderName, string.Empty);
                // The archive is deleted only after a successful extraction. A failure to delete
                // is ignored.
                if (deleteZipFile)
                {
                    try
                    {
                        File.Delete(zipFileName);
                    }
                    catch(Exception) { }
                }
            }
        }

        /// <summary>
        /// Builds &lt;diagram id&gt;.diag in the given folder from everything in the diagram's temp
        /// folder. The folder holds the XPDL, actions, images, attribute values and simulation
        /// data, so all of these must be written before zipping.
        /// </summary>
        private string GenerateDiagramFile(DiagramModel model, Collaboration diagram, string folder)
        {
            // A new, empty attribute holder is used for writing. Attribute values are written
            // separately by PersistExtendedAttributesValues.
            ExtendedAttributesHolder<ElementType> extendedAttributes = new ExtendedAttributesHolder<ElementType>();
            BPMNXPDL22Adapter bpmnxpdlAdapter = new BPMNXPDL22Adapter(ApplicationType, extendedAttributes, model.CustomArtifactTypes, model.Resources);

            string diagramTempFolder = Persistence.PersistenceUtil.GetFolderPath(model, diagram.Id, Providers.ModelerSpecialFolder.Diagram);
            string diagramFileName = Path.Combine(diagramTempFolder, "Diagram.xml");

            if (!Directory.Exists(diagramTempFolder))
            {
                Directory.CreateDirectory(diagramTempFolder);
            }
            // The old Diagram.xml is removed so that stale content cannot remain after
            // serialization.
            if (File.Exists(diagramFileName))
            {
                File.Delete(diagramFileName);
            }

            PrireNor.PM.BusinessEntities.XPDL22.PackageType package = bpmnxpdlAdapter.PersistXPDLPackageFromBPMNDiagram(diagram);

            //Serializar la carpeta de diagramas en un archivo regular
            PersistenceUtil.SerializeToXml(package, diagramFileName);

            // Persist Actions
            this.PersistActions(model, diagram);

            //Persist Image artifacts' images.
            this.PersistImageArtifactImages(model, diagram);

            //Persist extended attributes data
            this.PersistExtendedAttributesValues(model, diagram);

            //Persist simulation data
            this.PersistSimulationData(model, diagram);

            string returned = Path.Combine(folder, diagram.Id + ".diag");

            //Now package the file to a ".diag" file
            FastZip fastZip = new FastZip();
            // Empty folders are zipped too, so that the images, actions and attachments folders
            // exist after extraction.
            fastZip.CreateEmptyDirectories = true;
            // The filter is empty, so the whole folder is zipped recursively.
            fastZip.CreateZip(returned, diagramTempFolder, true, string.Empty); //Create temp file

            return returned;
        }

        /// <summary>
        /// In a collaboration, the shared copy always overwrites the local file first. The shared
        /// file must exist, or File.Copy throws.
        /// </summary>
        private CustomArtifactType LoadCustomArtifactType(DiagramModel model, Guid customArtifactTypeId)
        {
            string customArtifactFileName = string.Format("{0}.xml", customArtifactTypeId.ToString());
            string customArtifactTempFileName = Path.Combine(
				Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Artifacts),
                customArtifactFileName);

            string customArtifactTempFolderPath;

            //If current model is a collaboration, copy the custom artifact type from the
			//PrireNorArtifacts folder to the model's temp folder, overwriting it
            if (model.ModelInfo.IsInCollaboration)
            {
                customArtifactTempFolderPath = Path.Combine(
					Persistence.PersistenceUtil.GetCollaborationFolderPath(model, Providers.ModelerSpecialFolder.Artifacts),
                    customArtifactFileName);

                if (File.Exists(customArtifactTempFileName))
                {
                    File.Delete(customArtifactTempFileName);
                }

				File.Copy(customArtifactTempFolderPath, customArtifactTempFileName);
            }

            //If the custom artifact doesn't exist
            if (!File.Exists(customArtifactTempFileName))
            {
                return null;
            }

            CustomArtifactType loadedCustomArtifactType = PersistenceUtil.DeserializeFromXml<CustomArtifactType>(customArtifactTempFileName);

            // Found by id. An existing type is replaced at the same index, so the collection order
            // is kept.
            CustomArtifactType exists = model.CustomArtifactTypes[customArtifactTypeId];

            //If it doesn't exist in the model, add it
            if (exists == null)
            {
                model.CustomArtifactTypes.Add(loadedCustomArtifactType);
            }
            //If it exists, replace it
            else
            {
                int indexOfExisting = model.CustomArtifactTypes.IndexOf(exists);

                model.CustomArtifactTypes[indexOfExisting] = loadedCustomArtifactType;
            }

            //Check if there is anything regarding this element at the CustomArtifactTypeManager, so it won't be overlooked
            CustomArtifactType customArtifactTypeFromManager = CustomArtifactTypeManager.CustomArtifactTypes[customArtifactTypeId];
            // A version held by the CustomArtifactTypeManager wins over the file's version in the
            // model. The method still returns the version read from the file.
            if (customArtifactTypeFromManager != null)
            {
                //Replace the one just loaded
                int loadedCustomArtifactTypeIndex = model.CustomArtifactTypes.IndexOf(loadedCustomArtifactType);
                model.CustomArtifactTypes[loadedCustomArtifactTypeIndex] = customArtifactTypeFromManager;
            }

            // Returns null when the file is missing.
            return loadedCustomArtifactType;
        }

        /// <summary>
        /// Create a artifact type definition for each xml file located at PrireNorArtifacts directory.
        /// </summary>
        /// <param name="model">Receives the model to load.</param>
        private void LoadCustomArtifactsTypesDefinitions(DiagramModel model)
        {
            //Local files
            string localFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Artifacts);

            //Determine where they're actually located
            string remoteFolder = localFolder;

            if (model.ModelInfo.IsInCollaboration)
            {
				remoteFolder = Persistence.PersistenceUtil.GetCollaborationFolderPath(model, Providers.ModelerSpecialFolder.Artifacts);
            }

            if (!Directory.Exists(localFolder))
            {
                Directory.CreateDirectory(localFolder);
            }

            DirectoryInfo remoteDin = new DirectoryInfo(remoteFolder);

            // A missing remote folder means no types are loaded. The local folder is still created
            // above.
            if (remoteDin.Exists)
            {
                FileInfo[] remoteFols = remoteDin.GetFiles("*.xml");

                foreach (FileInfo artifactTypeFolder in remoteFols)
                {
                    string fileWithoutExtension = Path.GetFileNameWithoutExtension(artifactTypeFolder.Name);

                    // Only XML files named by a GUID are taken as type definitions. Other files
                    // are skipped.
                    if (StringUtil.IsGuid(fileWithoutExtension))
                    {
                        LoadCustomArtifactType(model, new Guid(fileWithoutExtension));
                    }
                }
            }
        }

        private void LoadDiagrams(DiagramModel model)
        {
            //Local diagrams
            string localFolder = model.GetTempPath();

            // In a collaboration, the .diag files are listed in the shared folder beside the model
            // file; otherwise, in the model's temp folder.
            if (model.ModelInfo.IsInCollaboration)
            {
				localFolder = Path.Combine(
					Path.GetDirectoryName(model.Path),
					Path.GetFileNameWithoutExtension(model.Path));
            }

            DirectoryInfo din = new DirectoryInfo(localFolder);
            // Throws if the folder is missing, because GetFiles needs an existing directory.
            FileInfo[] diagFiles = din.GetFiles("*.diag");

            foreach (FileInfo diagFile in diagFiles)
            {
                string diagramId = Path.GetFileNameWithoutExtension(diagFile.Name);
                // A .diag file whose name is not a GUID is skipped.
                if (StringUtil.IsGuid(diagramId))
                {
                    LoadDiagram(model, new Guid(diagramId));
                }
            }
        }

        /// <summary>
        /// Loads documentation data settings for the model
        /// </summary>
        /// <param name="model">Receives the loaded information in.</param>
        private void LoadDocumentationSettings(DiagramModel model)
        {
            //Now load all settings common to every user
            string commonFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.DefaultUser);
            DocumentationSettings documentationSettings = new DocumentationSettings();

            //DocumentationSettings.xml
            string documentationSettingsFile = Path.Combine(commonFolder, "DocumentationSettings.xml");
            // Without a settings file, the model keeps its current settings, but the linking below
            // still runs on them.
            if (File.Exists(documentationSettingsFile))
            {
                documentationSettings = PersistenceUtil.DeserializeFromXml<DocumentationSettings>(documentationSettingsFile);
                model.DocumentationSettings.DiagramDocumentationSettings = documentationSettings.DiagramDocumentationSettings;
                model.DocumentationSettings.SelectedDiagramsInDocumentation = documentationSettings.SelectedDiagramsInDocumentation;
                model.DocumentationSettings.ChangeDocumentationSettings = documentationSettings.ChangeDocumentationSettings;
                model.DocumentationSettings.HtmlPath = documentationSettings.HtmlPath;
                model.DocumentationSettings.PdfPath = documentationSettings.PdfPath;
                model.DocumentationSettings.WordPath = documentationSettings.WordPath;
                model.DocumentationSettings.WordTemplatePath = documentationSettings.WordTemplatePath;
                model.DocumentationSettings.DiagramOrientation = documentationSettings.DiagramOrientation;
            }

            //Link the settings to the elements of the loaded diagrams, dropping those that no longer exist
            Guid diagramId;
            Collaboration diagram;
            Participant participant;
            SubProcess subProcess;
            GraphicalElementBase process;
            GraphicalElementBase element;

            // Both loops go over array copies, so entries can be removed from the lists while
            // iterating.
            foreach (DiagramDocumentationSettings settings in model.DocumentationSettings.DiagramDocumentationSettings.ToArray())
            {
                // Each ElementId must be a GUID string. The constructor throws otherwise.
                diagramId = new Guid(settings.ElementId);
                diagram = model.Diagrams[diagramId];

                //Doesn't exist? remove it!
                if (diagram == null)
                {
                    // Settings for a diagram no longer in the model are dropped.
                    model.DocumentationSettings.DiagramDocumentationSettings.Remove(settings);
                    continue;
                }
                else
                {
                    settings.Element = diagram;
                }

                foreach (ProcessDocSettings sett in settings.Settings.ToArray())
                {
                    participant = null;
                    subProcess = null;

                    // A process is either a participant looked up in the diagram or a subprocess.
                    // Any other element type leaves Process as it was.
                    process = diagram.GetElement(new Guid(sett.ProcessId));
                    if (process != null && (process).ElementType == ElementType.Participant)
                    {
                        participant = (process as Participant);
                        sett.Process = participant;
                    }
                    else if (process != null && (process).ElementType == ElementType.SubProcess)
                    {
                        subProcess = (process as SubProcess);
                        sett.Process = subProcess;
                    }

                    // Settings whose process can no longer be resolved are dropped.
                    if (sett.Process == null)
                    {
                        settings.Settings.Remove(sett);
                        continue;
                    }

                    foreach (Guid elementId in sett.ElementIds)
                    {
                        element = null;

                        // Participant elements are looked up across the diagram; subprocess
                        // elements only among that subprocess's children.
                        if ((process).ElementType == ElementType.Participant)
                        {
                            element = diagram.GetElement(elementId);
                        }
                        else if ((process).ElementType == ElementType.SubProcess)
                        {
                            element = (sett.Process as SubProcess).GetGraphicalElement(elementId.ToString());
                        }

                        // Element ids that no longer resolve are skipped without removing them
                        // from ElementIds.
                        if (element != null)
                        {
                            sett.Elements.Add(element);
                        }
                    }
                }
            }
        }

        private ExtendedAttributeOrder<ElementType> LoadExtendedAttributeOrderFile(DiagramModel model, string orderFileName)
        {
            ExtendedAttributeOrder<ElementType> order = null;

            try
            {
                // An unreadable file gives null, and the method returns null without touching the
                // model.
                order = PersistenceUtil.DeserializeFromXml<ExtendedAttributeOrder<ElementType>>(orderFileName);
            }
            catch
            {
                //Ignored. Sometimes, the file in the folder isn't the XML's one.
            }

            if (order == null) 
            { 
                return null; 
            }

			AttributeElementTypeItem<ElementType> elementType = null;

            //If the order is for a custom artifact type, take the CAT into account, if not, take the File's ElementType
            if (order.ElementType.ElementType == ElementType.CustomArtifactType)
            {
                elementType = model.ExtendedAttributes.ElementTypes[order.ElementType.CustomArtifactTypeId.Value];
            }
            else
            {
                elementType = model.ExtendedAttributes.ElementTypes[order.ElementType.ElementType];
            }

            // An element type the model lacks is taken from the file and added.
            if (elementType == null)
            {
                elementType = order.ElementType;

                model.ExtendedAttributes.ElementTypes.Add(elementType);
            }

            elementType.AttributesOrder.ModifiedBy = order.ModifiedBy;

            // The order is rebuilt from scratch. Ids with no matching attribute definition are
            // dropped, and the rest keep the file's order.
            elementType.AttributesOrder.ExtendedAttributes.Clear();

            ExtendedAttribute<ElementType> atrib;
            foreach (Guid attributeId in order.ExtendedAttributeIds)
            {
                atrib = model.ExtendedAttributes.Definitions[attributeId];
                if (atrib != null)
                {
                    elementType.AttributesOrder.ExtendedAttributes.Add(atrib);
                }
            }

            return elementType.AttributesOrder;
        }

        private void LoadExtendedAttributesOrder(DiagramModel model)
        {
            //Local .order files
            string localFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Documentation);

            //If the file is part of a collaboration, copy it to the model's temp folder
            DirectoryInfo din = null;
            FileInfo[] fols = null;

            if (model.ModelInfo.IsInCollaboration)
            {
                string remoteFolder = Persistence.PersistenceUtil.GetCollaborationFolderPath(model, Providers.ModelerSpecialFolder.Documentation);
                din = new DirectoryInfo(remoteFolder);
                if (din.Exists)
                {
                    fols = din.GetFiles("*.order");

                    string fileWithoutExtension;
                    bool canBeCopied;
                    string[] splittedFile;
                    foreach (FileInfo artifactTypeFolder in fols)
                    {
                        fileWithoutExtension = Path.GetFileNameWithoutExtension(artifactTypeFolder.Name);

                        canBeCopied = false;

                        // Order file names are either <ElementType>.order or
                        // CustomArtifactType_<guid>.order. Only names of these two forms are
                        // copied.
                        if (fileWithoutExtension.StartsWith(ElementType.CustomArtifactType.ToString()))
                        {
                            // Assumes an underscore follows the prefix. A name without one leaves
                            // no second part to index.
                            splittedFile = fileWithoutExtension.Split('_');

                            if (StringUtil.IsGuid(splittedFile[1]))
                            {
                                canBeCopied = true;
                            }
                        }
                        else if (Enum.IsDefined(typeof(ElementType), fileWithoutExtension))
                        {
                            canBeCopied = true;
                        }

                        if (canBeCopied)
                        {
                            // File.Copy overwrites here, so a local order file with the same
                            // name is replaced by the shared one.
                            File.Copy(artifactTypeFolder.FullName, Path.Combine(localFolder, artifactTypeFolder.Name), true);
                        }
                    }
                }
            }

            // The folder is created only now, after the copies above have already targeted it.
            if (!Directory.Exists(localFolder))
            {
                Directory.CreateDirectory(localFolder);
            }

            din = new DirectoryInfo(localFolder);
            fols = din.GetFiles("*.order");

            // Every local .order file is applied, including ones already present before the copy.
            foreach (FileInfo ordFile in fols)
            {
                LoadExtendedAttributeOrderFile(model, ordFile.FullName);
            }
        }

        private void LoadExtendedAttributesValues(DiagramModel model, Collaboration diagram, string folderName)
        {
            string extendedAttributeValuesFileName = Path.Combine(folderName, "ExtendedAttributeValues.xml");

            if (!File.Exists(extendedAttributeValuesFileName))
            {
                return;
            }

            // Replaces any values already held for this diagram.
            model.ExtendedAttributes.Values[diagram.Id] = PersistenceUtil.DeserializeFromXml<DiagramAttributeValues>(extendedAttributeValuesFileName);
        }

        private void LoadImageArtifactImages(DiagramModel model, Collaboration diagram, string imagesFolder)
        {
            // The images folder is created when missing, so the scan below can list it.
            if (!Directory.Exists(imagesFolder))
            {
                Directory.CreateDirectory(imagesFolder);
            }

            LoadImageArtifactImages(imagesFolder, diagram.GetElements());
        }

        private void LoadImageArtifactImages(string imagesFolder, List<GraphicalElementBase> graphicalElements)
        {
            foreach (GraphicalElementBase element in graphicalElements)
            {
                if (element.ElementType == ElementType.ImageArtifact)
                {
                    ImageArtifact imageArtifact = (ImageArtifact)element;
                    DirectoryInfo di = new DirectoryInfo(imagesFolder);
                    FileInfo[] fols = di.GetFiles();
                    foreach (FileInfo imageFile in fols)
                    {
                        // An image matches when its name without extension equals the artifact id.
                        // The first match wins.
                        if (Path.GetFileNameWithoutExtension(imageFile.Name) == imageArtifact.Id.ToString())
                        {
                            using (FileStream fs = new FileStream(imageFile.FullName, FileMode.Open, FileAccess.Read))
                            {
                                // The file stream is closed when the using block ends.
                                using (Image img = Image.FromStream(fs))
                                {
                                    imageArtifact.Picture = new Bitmap(img);
                                }
                                break;
                            }
                        }
                    }
                }
                else if (element.ElementType == ElementType.SubProcess)
                {
                    SubProcess subProcess = (SubProcess)element;
                    LoadImageArtifactImages(imagesFolder, subProcess.GraphicalElements);
                }
            }
        }

        private void LoadPresentationActions(DiagramModel model, Collaboration diagram, string actionsFolder)
        {
            string actionsFile = Path.Combine(actionsFolder, "Actions.xml");

            if (!File.Exists(actionsFile))
            {
                return;
            }

            PrireNor.PM.BusinessEntities.Actions.DiagramActions presAction = PersistenceUtil.DeserializeFromXml<PrireNor.PM.BusinessEntities.Actions.DiagramActions>(actionsFile);

            // Replaces actions already held for this diagram instead of adding a second entry.
            if (model.PresentationActions.ContainsKey(diagram.Id))
            {
                model.PresentationActions[diagram.Id] = presAction;
            }
            else
            {
                model.PresentationActions.Add(diagram.Id, presAction);
            }
            // Called after the actions are in the model, because it works on the model's entry for
            // this diagram id.
            Persistence.PersistenceUtil.ChangePresentationActionsContent(model, diagram.Id);
        }

        private void LoadPrintingPreferences(DiagramModel model)
        {
            //Now load all settings common to every user
            string commonFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.DefaultUser);
            string printingPreferencesFile;

            printingPreferencesFile = Path.Combine(commonFolder, "PrintingPreferences.xml");
            if (File.Exists(printingPreferencesFile))
            {
                model.PrintPreferences = PersistenceUtil.DeserializeFromXml<PrintingPreferences>(printingPreferencesFile);
            }
        }

        /// <summary>
        /// Overridden by subclasses that store simulation data. The base class keeps no such data.
        /// </summary>
        protected virtual void LoadSimulationData(DiagramModel model, Collaboration diagram, string tempDiagramFolderName)
        {
            //Intentionally void
        }

        private void LoadUserPreferences(DiagramModel model)
        {
            //Now load all settings common to every user
            string commonFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.DefaultUser);
            string userPreferencesFile;

            userPreferencesFile = Path.Combine(commonFolder, "UserPreferences.xml");
            if (File.Exists(userPreferencesFile))
            {
                // Values are copied into the existing preferences object instead of replacing it.
                model.UserPreferences.CopyFrom(PersistenceUtil.DeserializeFromXml<ModelUserPreferences>(userPreferencesFile));
            }
        }

        /// <summary>
        /// Zips the diagram folder into a .diag file beside it and then deletes the folder.
        /// </summary>
        private void PackageDiagramFolder(DiagramModel model, Collaboration diagram)
        {
            string diagramTempFolder = Persistence.PersistenceUtil.GetFolderPath(model, diagram.Id, Providers.ModelerSpecialFolder.Diagram);

            if (!Directory.Exists(diagramTempFolder))
            {
                Directory.CreateDirectory(diagramTempFolder);
            }

            FastZip zipper = new FastZip();
            zipper.CreateEmptyDirectories = true;
            zipper.CreateZip(diagramTempFolder + ".diag", diagramTempFolder, true, string.Empty);

            // Deletion runs only after CreateZip returns. A failed zip leaves the folder in place.
            Directory.Delete(diagramTempFolder, true);
        }

        private void PersistActions(DiagramModel model, Collaboration diagram)
        {
            string diagramFolderBasedInId = Persistence.PersistenceUtil.GetFolderPath(model, diagram.Id, Providers.ModelerSpecialFolder.Diagram);
            string diagramActionsFolderBasedInId = Persistence.PersistenceUtil.GetFolderPath(model, diagram.Id, Providers.ModelerSpecialFolder.Actions);

            string diagramActionsFile = Path.Combine(diagramFolderBasedInId, "Actions.xml");

            if (!Directory.Exists(diagramActionsFolderBasedInId))
            {
                Directory.CreateDirectory(diagramActionsFolderBasedInId);
            }

            if (File.Exists(diagramActionsFile))
            {
                File.Delete(diagramActionsFile);
            }

            // The cleanup below looks each file up in the diagram's actions, keyed by the file's
            // GUID name.
            PrireNor.PM.BusinessEntities.Actions.DiagramActions diagramActions = model.PresentationActions.GetDiagramActions(diagram.Id);

            DirectoryInfo din = new DirectoryInfo(diagramActionsFolderBasedInId);
            FileInfo[] fols = din.GetFiles();

            Guid actionKey;
            PrireNor.PM.BusinessEntities.Actions.PresentationAction presAction;

            foreach (FileInfo actionFile in fols)
            {
                // Every file in the actions folder must be named by a GUID, because the
                // constructor throws on any other name.
                actionKey = new Guid(Path.GetFileNameWithoutExtension(actionFile.FullName));
                presAction = diagramActions[actionKey];

                // Only external and internal file actions own a file. A file whose action is gone,
                // or whose action is of another type, is removed.
                if ((presAction == null) || ((presAction.Type != PrireNor.PM.BusinessEntities.ActionType.ExternalFile) && (presAction.Type != PrireNor.PM.BusinessEntities.ActionType.InternalFile)))
                {
                    File.Delete(actionFile.FullName);
                }
            }

            // Actions.xml goes into the diagram folder, not the actions folder, so the cleanup
            // loop above never sees it.
            PersistenceUtil.SerializeToXml(diagramActions, diagramActionsFile);
        }

        private void PersistCustomArtifactsDefinitions(DiagramModel model)
        {
            string customArtifactsTypesFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Artifacts);

            //Create the original
            if (!Directory.Exists(customArtifactsTypesFolder))
            {
                Directory.CreateDirectory(customArtifactsTypesFolder);
            }

            //Create the destination folder
            if (model.ModelInfo.IsInCollaboration && !IsLoadingFromOrPersistingToPreviousVersion)
            {
                string destinationArtifactsFolder = Persistence.PersistenceUtil.GetCollaborationFolderPath(model, Providers.ModelerSpecialFolder.Artifacts);

                if (!Directory.Exists(destinationArtifactsFolder))
                {
                    Directory.CreateDirectory(destinationArtifactsFolder);
                }      
            }

            foreach (CustomArtifactType type in model.CustomArtifactTypes)
            {
                PersistCurtomArtifactType(model, type);
            }
        }

        private void PersistExtendedAttributesValues(DiagramModel model, Collaboration diagram)
        {
            // It's possible that there's nothing to persist...
            if (!model.ExtendedAttributes.Values.ContainsKey(diagram.Id))
            {
                return;
            }

            string diagramAttachmentsFolder = Persistence.PersistenceUtil.GetFolderPath(model, diagram.Id, Providers.ModelerSpecialFolder.Attachments);

            string diagramFolderBasedInId = Persistence.PersistenceUtil.GetFolderPath(model, diagram.Id, Providers.ModelerSpecialFolder.Diagram);

		    string extendedAttributeValuesFileName = Path.Combine(
			    diagramFolderBasedInId, 
			    "ExtendedAttributeValues.xml");

            DiagramAttributeValues diagramAttributeValues = model.ExtendedAttributes.Values[diagram.Id];

            if (File.Exists(extendedAttributeValuesFileName))
            {
                File.Delete(extendedAttributeValuesFileName);
            }

            PersistenceUtil.SerializeToXml(diagramAttributeValues, extendedAttributeValuesFileName);

            //Delete files that don't exist (extended attribute values referencing to them)

            if (!Directory.Exists(diagramAttachmentsFolder))
            {
                Directory.CreateDirectory(diagramAttachmentsFolder);
            }

            // Runs after the values are written, so files no longer referenced by a value are
            // deleted from the attachments folder.
            VerifyAttachments(diagramAttributeValues, diagramAttachmentsFolder);
        }

        private void PersistImageArtifactImages(DiagramModel model, Collaboration diagram)
        {
            string imageArtifactImagesFolder = Persistence.PersistenceUtil.GetFolderPath(model, diagram.Id, Providers.ModelerSpecialFolder.ImageArtifactImages);
            if (!Directory.Exists(imageArtifactImagesFolder))
            {
                Directory.CreateDirectory(imageArtifactImagesFolder);
            }

            DirectoryInfo din = new DirectoryInfo(imageArtifactImagesFolder);
            FileInfo[] fols = din.GetFiles("*.png");

            Guid artifactKey;
            GraphicalElementBase baseElement;
            foreach (FileInfo imageFile in fols)
            {
                // Every .png in this folder must be named by a GUID. A name that is not a GUID
                // throws.
                artifactKey = new Guid(Path.GetFileNameWithoutExtension(imageFile.FullName));
                // The lookup searches nested elements too, so images of artifacts inside
                // subprocesses are kept.
                baseElement = diagram.GetElementRecursive(artifactKey);
                if (baseElement == null)
                {
                    File.Delete(imageFile.FullName);
                }
            }
        }

        protected virtual void PersistSimulationData(DiagramModel model, Collaboration diagram)
        {
            //Intentionally void
        }

        private void VerifyAttachments(DiagramAttributeValues diagramAttributeValues, string folder)
        {
            if (Directory.Exists(folder))
            {
                string[] dirs = Directory.GetDirectories(folder);
                for (int i = 0; i < dirs.Length; i++)
                {
                    // The folder name after the last separator is read as an element id and must
                    // be a GUID.
                    string elementId = dirs[i].Substring(dirs[i].LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    // An attachment folder for an element with no attribute values is deleted as a
                    // whole below.
                    ElementAttributeValues elementAttribVals = diagramAttributeValues[new Guid(elementId)];
                    if (elementAttribVals != null)
                    {
                        string[] files = Directory.GetFiles(dirs[i]);
                        for (int j = 0; j < files.Length; j++)
                        {
                            bool exists = false;
                            //Ready for Tables
                            foreach (ExtendedAttributeValue extAttrVal in elementAttribVals.Values)
                            {
                                // A file is kept only if some value's Content equals its full
                                // path, either a plain value or a cell in a table value.
                                if (extAttrVal.Content.CompareTo(files[j]) == 0)
                                {
                                    exists = true;
                                    break;
                                }
                                else if (extAttrVal.TableValues != null && extAttrVal.TableValues.Count > 0)
                                {
                                    foreach (TableRowValues row in extAttrVal.TableValues)
                                    {
                                        foreach (ExtendedAttributeValue value in row)
                                        {
                                            if (value.Content.CompareTo(files[j]) == 0)
                                            {
                                                exists = true;
                                                // This break leaves only the innermost loop. The
                                                // remaining rows and values are still checked.
                                                break;
                                            }
                                        }
                                    }
                                }

                            }

                            if (!exists && File.Exists(files[j]))
                            {
                                File.Delete(files[j]);
                            }
                        }
                    }
                    else if (Directory.Exists(dirs[i]))
                    {
                        // An element folder is removed together with all its attachments.
                        Directory.Delete(dirs[i], true);
                    }
                }
            }
        }

        private void ValidatePoolAndProcessId(DiagramModel model)
        {
            // Fix issue when participant id is equal to its process id
            foreach (Collaboration diagram in model.Diagrams)
            {
                foreach (Participant participant in diagram.Participants)
                {
                    // A participant and its process must not share an id. A clash gets a new
                    // process id, and the participant keeps its own.
                    if (participant.Id == participant.Process.Id)
                    {
                        participant.Process.Id = Guid.NewGuid();
                    }
                }
            }
        }

        #endregion

        #region BasePersistenceManager Members

        /// <summary>
        /// A new V3 manager is built on every access and shares this manager's application type,
        /// artifact manager and user manager. Temp folders created through one instance are deleted
        /// through another.
        /// </summary>
        protected override IModelPersistenceManager<DiagramModelV3, PrireNor.PM.BusinessEntities.BPMN.ElementType> PreviousPersistenceManager
        {
            get
            {
                return new FileSystemPersistenceManagerV3() 
                { 
                    ApplicationType = this.ApplicationType, 
                    CustomArtifactTypeManager = this.CustomArtifactTypeManager,
                    UserManager = this.UserManager
                };
            }
        }

        /// <summary>
        /// Delete temp file that was used during model creation,persist and load
        /// </summary>
        /// <param name="model"></param>
        public override void DeleteTempFiles(DiagramModel model)
        {
            string modelFolder = model.GetTempPath();

            if (Directory.Exists(modelFolder))
            {
                // Failures are ignored, so files held open elsewhere may remain.
                try
                {
                    Directory.Delete(modelFolder, true);
                }
                catch(Exception) { }
            }
        }

        /// <summary>
        /// Loads the model from the .mdl file.
        /// </summary>
        /// <param name="model">Model to load</param>
        /// <returns>The loaded model.</returns>
        protected override DiagramModel LoadModel(DiagramModel model)
        {
            //Determine the temp folder name
            string tempTargetFolderName = model.GetTempPath();
            string collaborationFolder = Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path));

            if (Directory.Exists(tempTargetFolderName))
            {
                // Any earlier temp folder for this model is wiped, so the load starts from a clean
                // copy.
                Directory.Delete(tempTargetFolderName, true);
            }

            //If it isn't a collaboration, extract the contents of the model file
            if (!model.ModelInfo.IsInCollaboration)
            {
                //Copy the file to aid decompression operation
                PersistenceUtil.CopyFileRetry(model.Path, tempTargetFolderName + ".zip");
                ExtractZipFile(tempTargetFolderName + ".zip", tempTargetFolderName, true);
            }
            else
            {
                if (!Directory.Exists(tempTargetFolderName))
                {
                    Directory.CreateDirectory(tempTargetFolderName);
                }
                //Copy the ModelInfo file from the collaboration folder
                File.Copy(model.Path, Path.Combine(model.GetTempPath(), "ModelInfo.xml"), true);
            }

            //Get ride of Studio XML file
            string studioConfigFileName = Path.Combine(tempTargetFolderName, "Preferences.bpp");
            // Preferences.bpp is written only for other tools, so it is dropped after extraction.
            if (File.Exists(studioConfigFileName))
            {
                File.Delete(studioConfigFileName);
            }

            // Load Participants        
            this.LoadResources(model);

            //Load participant categories
            this.LoadCategories(model);

            //Load the artifact types from the PrireNorArtifacts folder
            this.LoadCustomArtifactsTypesDefinitions(model);
            //Now load the documentation for each of them
            foreach (CustomArtifactType customArtifactType in model.CustomArtifactTypes)
            {
                // Adds one element type per custom artifact type not yet registered.
                if (!model.ExtendedAttributes.ElementTypes.Contains(customArtifactType.Id))
                {
                    model.ExtendedAttributes.ElementTypes.Add(new AttributeElementTypeItem<ElementType>(customArtifactType.Id));
                }
            }

            // Load Extended attributes definition
            this.LoadExtendedAttributes(model);

            //Load diagrams
            this.LoadDiagrams(model);

            // Only single-file models are checked, both here and in LoadModelFromPreviousVersion.
            if (!model.ModelInfo.IsInCollaboration)
            {
                // Pool id equal to Process id convertion to Pools in Collaboration
                this.ValidatePoolAndProcessId(model);
            }

            // Runs after all diagrams are loaded, because references can point across diagrams.
            DiagramModelV4Mapper.LoadCallActivityReferences(model);

            //If this is a collaboration, reload participants from it
            if (model.ModelInfo.IsInCollaboration)
            {
                // In a collaboration, participants are read again from the shared folder after the
                // diagrams load.
                this.LoadResources(model);
            }

            // Load Users information and preferences
            string usersFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Users, true);
            string userPreferencesFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.DefaultUser, true);
            if (model.ModelInfo.IsInCollaboration)
            {
                string remoteFolder = Persistence.PersistenceUtil.GetCollaborationFolderPath(model, Providers.ModelerSpecialFolder.Users);
                string currentUserFolder = Persistence.PersistenceUtil.GetUserCollaborationFolderPath(model, UserInfo.CurrentUserName, true);
                string currentUserInfoFile = Path.Combine(currentUserFolder, "UserInfo.xml");

                // Every user folder in the shared Users folder is mirrored into the local temp
                // copy.
                foreach (string folder in Directory.GetDirectories(remoteFolder))
                {
                    string userName = Path.GetFileName(folder);
                    string localFolder = Persistence.PersistenceUtil.GetUserFolderPath(model, userName, true);

                    PersistenceUtil.CopyFolder(folder, localFolder);
                }

                //Copy user information
                this.UserManager.SaveUserInfo(this.UserManager.CurrentUser, currentUserInfoFile);
            }
            // The current user's saved preferences, when present, are copied over the Default
            // preferences before those are read below.
            string modelParticipantsFolder = Persistence.PersistenceUtil.GetUserFolderPath(model, UserInfo.CurrentUserName, false);
            // Copy user preferences files
            if (Directory.Exists(modelParticipantsFolder))
            {
                PersistenceUtil.CopyFileRetry(Path.Combine(modelParticipantsFolder, "UserPreferences.xml"),
                    Path.Combine(userPreferencesFolder, "UserPreferences.xml"));
                
                PersistenceUtil.CopyFileRetry(Path.Combine(modelParticipantsFolder, "DocumentationSettings.xml"),
                    Path.Combine(userPreferencesFolder, "DocumentationSettings.xml"));

                PersistenceUtil.CopyFileRetry(Path.Combine(modelParticipantsFolder, "PrintingPreferences.xml"),
                    Path.Combine(userPreferencesFolder, "PrintingPreferences.xml"));

                PersistenceUtil.CopyFolder(Path.Combine(modelParticipantsFolder, "ImagesHeaderFooter"),
                    Path.Combine(userPreferencesFolder, "ImagesHeaderFooter"));
            }

            // Now load users
            model.Users.Clear();
            foreach (string folder in Directory.GetDirectories(usersFolder))
            {
                string userName = Path.GetFileName(folder);
                // The Default folder holds shared preferences, not a user, so it is skipped.
                if (string.Compare(userName, "Default", true) != 0)
                {
                    this.LoadUserInfo(model, userName);
                    this.LoadComments(model, userName);
                }
            }
            this.LoadPrintingPreferences(model);
            // Load preferences files
            this.LoadUserPreferences(model);
            this.LoadDocumentationSettings(model);

            if (!model.ModelInfo.IsInCollaboration)
            {
                FileInfo fi = new FileInfo(model.Path);

                // A single file that is read-only, temporary, locked, or under the internet cache
                // or local application data gets an empty path. This forces the next save to
                // choose a new location.
                if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly ||
                    (fi.Attributes & FileAttributes.Temporary) == FileAttributes.Temporary ||
                    PersistenceUtil.IsFileLocked(model.Path) ||
                    model.Path.ToLower().StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache).ToLower()) ||
                    model.Path.ToLower().StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).ToLower()))
                {
                    // It can't be written in place, so clear its path
                    model.Path = string.Empty;
                }

            }

            return model;
        }

        /// <summary>
        /// Loads the model from the .mdl file to actual version structure.
        /// </summary>
        /// <param name="model">Model to load</param>
        /// <returns>Loaded model</returns>
        protected override DiagramModel LoadModelFromPreviousVersion(DiagramModel model)
        {
            DiagramModelV3 modelInPreviousVersion = new DiagramModelV3();
            modelInPreviousVersion.Name = model.Name;
            modelInPreviousVersion.Path = model.Path;
            // ModelInfo comes from the old loader before the full old load runs.
            model.ModelInfo.CopyFrom(PreviousPersistenceManager.LoadModelInfo(modelInPreviousVersion));

            //Load model in previous version
            modelInPreviousVersion = PreviousPersistenceManager.Load(modelInPreviousVersion);

            // The old loader reports failure by returning null.
            if (modelInPreviousVersion == null)
            {
                throw new ApplicationException("Error loading a model with a previous version of persistence.");
            }

            try
            {
                // Following code section was moved below because 
                // it causes infinite loop during mapping from old version to new version.

                // Update path in presentation actions files
                this.UpdatePathPresentationActions(model, modelInPreviousVersion);

                // If the model was loaded with the old persistence version, 
                // then map it to the new version model, without looking for 
                // the temp folder contents.
                DiagramModelV4Mapper.CopyFromDiagramModelV3(model, modelInPreviousVersion);

                // Pool id equal to Process id convertion to Pools in Collaboration
                if (!model.ModelInfo.IsInCollaboration)
                {
                    ValidatePoolAndProcessId(model);
                }

                //Create the new temp folder and its model info file
                string tempFolder = model.GetTempPath();
                if (Directory.Exists(tempFolder))
                {
                    // The delete is recursive, so leftover contents are removed with the folder.
                    Directory.Delete(tempFolder, true);
                }

                // Diagram could not open if old validation version and save to current version
                Thread.Sleep(50); //to avoid IO Exception

                Directory.CreateDirectory(tempFolder);

                string modelInfoFile = Path.Combine(tempFolder, "ModelInfo.xml");
                PersistenceUtil.SerializeToXml(model.ModelInfo, modelInfoFile);

                //Finally, copy all serializable contents from the old version to the new
                this.PersistPerformers(model);
                this.PersistExtendedAttributes(model);
                // Definitions and custom types are written to temp so that later current-format
                // loads find them as files.
                this.PersistCustomArtifactsDefinitions(model);

                foreach (Collaboration collaboration in model.Diagrams)
                {
                    this.LoadDiagramFilesToTemp(model, collaboration, modelInPreviousVersion);
                }

                //Copy users information
                string userInfoFolder = PersistenceUtil.GetFolderPath(modelInPreviousVersion, ModelerSpecialFolder.Users);
                string users = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Users);
                // User folders and temp files are copied wholesale from the old temp layout to the
                // new one.
                PersistenceUtil.CopyFolder(userInfoFolder, users);

                //Copy data required to use by diagram presentation (images, attributes)
                string oldTempFolder = PersistenceUtil.GetFolderPath(modelInPreviousVersion, ModelerSpecialFolder.TempModelFiles);
                string newTempFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.TempModelFiles);
                PersistenceUtil.CopyFolder(oldTempFolder, newTempFolder);
                foreach (UserInfo user in model.Users)
                {
                    string fileName = Path.GetFileName(user.PicturePath);
                    //Make path relative to changed temp folder name
                    user.PicturePath = Path.Combine(newTempFolder, fileName);
                }

                //Load documetation settings for backup purposes
                this.LoadDocumentationSettings(model);

            }
            catch
            {
                throw;
            }
            finally
            {
                //Delete temporal file
                this.PreviousPersistenceManager.DeleteTempFiles(modelInPreviousVersion);
            }

            return model;
        }

        /// <summary>
        /// Serializes the Model to specified version.
        /// </summary>
        /// <param name="model">Model to serialize.</param>
        protected override void PersistInPreviousVersion(DiagramModel model, int persistenceVersion)
        {
            // A null model is silently ignored.
            if (model != null)
            {
                //Mapeo a version 3
                DiagramModelV3 prevModel = new DiagramModelV3();
                prevModel.Name = model.Name;
                prevModel.Path = model.Path;

                //Determine the previous temp folder
                string oldTempFolder = model.GetTempPath();
                string prevTempFolder = prevModel.GetTempPath();

                try
                {
                    //Map updated strings from actions
                    this.UpdatePathPresentationActionsToOldVersion(model);

                    DiagramModelV4Mapper.CopyToDiagramModelV3(model, prevModel);

                    //Folder to hold the model information
                    if (Directory.Exists(prevTempFolder))
                    {
                        // The V3 temp folder is rebuilt from empty. The finally block removes it
                        // again after the old manager has written the file.
                        Directory.Delete(prevTempFolder, true);
                    }
                    Directory.CreateDirectory(prevTempFolder);

                    //Serialize all the diagrams
                    foreach (BusinessProcessDiagram diagram in prevModel.Diagrams)
                    {
                        this.PersistDiagramFilesInPreviousVersionToTemp(prevModel, diagram, model);
                    }

                    //Serialize preferences (licence excluded, since it's not serializable, and is only
                    //updated by the actual version serialization method
                    this.PersistUserPreferences(model);

                    //Copy needed information in a manner similar to the one back in version 3
                    string oldUsersFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Users);
                    string prevUsersFolder = PersistenceUtil.GetFolderPath(prevModel, ModelerSpecialFolder.Users);
                    PersistenceUtil.CopyFolder(oldUsersFolder, prevUsersFolder);

                    //Now do what back in V3.Preservation invoked...
                    FileSystemPersistenceManagerV3 previousManager = (FileSystemPersistenceManagerV3)PreviousPersistenceManager;
                    previousManager.LoadDocumentationSettings(prevModel);

                    //User's preferences are file based type (this will change it to false to avoid an unwanted
                    //serialization, since it's already been done from the head)
                    bool isInCollaboration = prevModel.ModelInfo.IsInCollaboration;
                    // Collaboration is switched off only while the old manager writes performers,
                    // so that write stays local. The flag is restored right after.
                    prevModel.ModelInfo.IsInCollaboration = false;
                    previousManager.PersistPerformers(prevModel);
                    prevModel.ModelInfo.IsInCollaboration = isInCollaboration;

                    // The old manager writes the output file from the V3 temp folder prepared
                    // above.
                    PreviousPersistenceManager.Persist(prevModel, persistenceVersion);
                }
                catch
                {
                    //Capture for control
                    throw;
                }
                finally
                {
                    if (Directory.Exists(prevTempFolder))
                    {
                        Directory.Delete(prevTempFolder, true);
                    }
                }
            }
        }

        /// <summary>
        /// Loads all the information regarding a previous collaboration's diagram (attributes,
        /// images, etc.) from the old model to the diagram's special folder up in the file system
        /// </summary>
        /// <param name="model">The model to load into</param>
        /// <param name="collaboration">The loaded diagram</param>
        /// <param name="oldModel">The older model</param>
        private void LoadDiagramFilesToTemp(DiagramModel model, Collaboration collaboration, DiagramModelV3 oldModel)
        {
            //Create folders
            string diagramFolder = Persistence.PersistenceUtil.GetFolderPath(model, collaboration.Id, Providers.ModelerSpecialFolder.Diagram);

            if (!Directory.Exists(diagramFolder))
            {
                Directory.CreateDirectory(diagramFolder);
            }

            //Copy the thumbnail to the image
            string oldDiagFolder = PersistenceUtil.GetFolderPath(oldModel, collaboration.Id, ModelerSpecialFolder.Diagram);

            string thumbFile = Path.Combine(oldDiagFolder, "Thumbnail.png");
            if (File.Exists(thumbFile))
            {
                // Overwrites any thumbnail already in the new folder.
                File.Copy(thumbFile, Path.Combine(diagramFolder, "Thumbnail.png"), true);
            }

            //Copy image artifacts
            string newImageArtifactImagesFolder = Persistence.PersistenceUtil.GetFolderPath(model, collaboration.Id, Providers.ModelerSpecialFolder.ImageArtifactImages);
            string oldImageArtifactImagesFolder = PersistenceUtil.GetFolderPath(oldModel, collaboration.Id, ModelerSpecialFolder.ImageArtifactImages);
            PersistenceUtil.CopyFolder(oldImageArtifactImagesFolder, newImageArtifactImagesFolder);

            //Copy extended attributes' attachments
            string newExtendedAttributeValuesFolderName = Persistence.PersistenceUtil.GetFolderPath(model, collaboration.Id, Providers.ModelerSpecialFolder.Attachments);
            string oldExtendedAttributeValuesFolderName = PersistenceUtil.GetFolderPath(oldModel, collaboration.Id, ModelerSpecialFolder.Attachments);
            PersistenceUtil.CopyFolder(oldExtendedAttributeValuesFolderName, newExtendedAttributeValuesFolderName);
            // Attachment paths in the attribute values are rewritten to the new folder after the
            // files are copied there.
            Persistence.PersistenceUtil.ChangeAttributeValuesContent(model, collaboration, diagramFolder);

            //Copy the presentation actions
            string newActionsFolder = Persistence.PersistenceUtil.GetFolderPath(model, collaboration.Id, Providers.ModelerSpecialFolder.Actions);
            string oldActionsFolder = PersistenceUtil.GetFolderPath(oldModel, collaboration.Id, ModelerSpecialFolder.Actions);
            PersistenceUtil.CopyFolder(oldActionsFolder, newActionsFolder);

            // Runs after the actions folder is copied, so the cleanup sees the copied files. It
            // then writes Actions.xml for the diagram.
            PersistActions(model, collaboration);

            //Finally, copy extended attributes' values to the new version, to be used later on, upon deserialization
            string extendedAttributeValuesFileName;
            if (model.ExtendedAttributes.Values.ContainsKey(collaboration.Id))
            {
                extendedAttributeValuesFileName = Path.Combine(diagramFolder, "ExtendedAttributeValues.xml");
                PersistenceUtil.SerializeToXml(model.ExtendedAttributes.Values[collaboration.Id], extendedAttributeValuesFileName);
            }
        }

        /// <summary>
        /// Reads the contents of the specified diagram and loads into the model
        /// </summary>
        /// <param name="model">Receives information in.</param>
        /// <param name="diagramId">The diagram's Id (id of the file, actually)</param>
        /// <param name="diagramName">The diagram's name (used when it's a collaboration)</param>
        /// <returns></returns>
        private Collaboration LoadDiagramFromPreviousVersion(DiagramModel model, Guid? diagramId, string diagramName)
        {
            DiagramModelV3 modelInPreviousVersion = new DiagramModelV3();
            modelInPreviousVersion.Name = model.Name;
            modelInPreviousVersion.Path = model.Path;

            modelInPreviousVersion.ModelInfo.CopyFrom(model.ModelInfo);

            // Custom artifact types are shared with the V3 model, so the old loader can resolve
            // them.
            modelInPreviousVersion.CustomArtifactTypes.AddRange(model.CustomArtifactTypes);

            Collaboration loadedDiagram = null;

            try
            {
                //Load
                BusinessProcessDiagram diagram = null;
                // Loads by id when one is given; otherwise by file name.
                if (diagramId.HasValue)
                {
                    diagram = (this.PreviousPersistenceManager as FileSystemPersistenceManagerV3).LoadDiagram(modelInPreviousVersion, diagramId.Value);
                }
                else
                {
                    diagram = (this.PreviousPersistenceManager as FileSystemPersistenceManagerV3).LoadDiagram(modelInPreviousVersion, diagramName);
                }
                //Display
                loadedDiagram = DiagramModelV4Mapper.CopyFromDiagramModelV3(model, modelInPreviousVersion, diagram);
                LoadDiagramFilesToTemp(model, loadedDiagram, modelInPreviousVersion);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (modelInPreviousVersion != null)
                {
                    //Delete temporal file
                    this.PreviousPersistenceManager.DeleteTempFiles(modelInPreviousVersion);
                }
            }

            return loadedDiagram;
        }

        /// <summary>
        /// <para>Loads the diagram from the specified path's file and sets up the folder passed in as argument for holding 
        /// actions, user comments and others.</para>
        /// </summary>
        /// <param name="model">Receives data in.</param>
        /// <param name="tempDiagramFileName">Name of the diagram file.</param>
        /// <param name="diagramTempFolderPath">Diagram temp folder path.</param>
        /// <returns>The loaded diagram</returns>
        private Collaboration LoadDiagramFromTempFile(DiagramModel model, string tempDiagramFileName, string diagramTempFolderPath)
        {
            // Decompress file
            this.ExtractZipFile(tempDiagramFileName, diagramTempFolderPath, true);

            // Load xpdl:package, which contains all BPMN Elements.
            PackageType xpdlPackage = new PackageType();

            Collaboration businessProcessDiagram = new Collaboration();

            // The adapter resolves participants, extended attributes and custom artifact types
            // against the model. Those must be loaded before any diagram.
            BPMNXPDL22Adapter xpdlAdapter = new BPMNXPDL22Adapter(ApplicationType, model.ExtendedAttributes,
                model.CustomArtifactTypes, model.Resources);

            StringBuilder diagContents = null;
            string diagramXmlFileName = Path.Combine(diagramTempFolderPath, "Diagram.xml");
            using (StreamReader reader = new StreamReader(diagramXmlFileName))
            {
                diagContents = new StringBuilder(reader.ReadToEnd());
            }

            if (diagContents != null)
            {
                // Diagram.xml is read fully into memory before the XPDL package is built.
                xpdlPackage = DeserializeXpdlPackageFromXml(diagContents);
            }

            businessProcessDiagram = xpdlAdapter.CreateBPMNDiagramFromXPDLPackage(xpdlPackage);
            // Diagrams in this format are loaded as multi-process collaborations.
            businessProcessDiagram.IsOnlyOneProcess = false;

            return businessProcessDiagram;
        }

        /// <summary>
        /// Persist all of the diagram files contained in the temporal folder of the model to the remote collaboration directory
        /// </summary>
        /// <param name="modelInPreviousVersion">Old version's model.</param>
        /// <param name="businessProcessDiagram">Old Version's Business Process Diagram.</param>
        /// <param name="model">DiagramModel</param>
        private void PersistDiagramFilesInPreviousVersionToTemp(DiagramModelV3 modelInPreviousVersion, BusinessProcessDiagram businessProcessDiagram, DiagramModel model)
        {
            //Create folders
            string oldDiagramFolder = PersistenceUtil.GetFolderPath(modelInPreviousVersion, businessProcessDiagram.Id, ModelerSpecialFolder.Diagram);
            if (!Directory.Exists(oldDiagramFolder))
            {
                Directory.CreateDirectory(oldDiagramFolder);
            }

            //Copy the thumbnail to the image
            string diagramFolder = Persistence.PersistenceUtil.GetFolderPath(model, businessProcessDiagram.Id, Providers.ModelerSpecialFolder.Diagram);
            string thumbFile = Path.Combine(diagramFolder, "Thumbnail.png");
            if (File.Exists(thumbFile))
            {
                // File.Copy does not overwrite here. The target folder is new for each conversion,
                // because its parent was recreated empty.
                File.Copy(thumbFile, Path.Combine(oldDiagramFolder, "Thumbnail.png"));
            }

            //Copy image artifacts
            string oldImageArtifactImagesFolder = PersistenceUtil.GetFolderPath(modelInPreviousVersion, businessProcessDiagram.Id, ModelerSpecialFolder.ImageArtifactImages);

            string newImageArtifactImagesFolder = Persistence.PersistenceUtil.GetFolderPath(model, businessProcessDiagram.Id, Providers.ModelerSpecialFolder.ImageArtifactImages);
            PersistenceUtil.CopyFolder(newImageArtifactImagesFolder, oldImageArtifactImagesFolder);

            //Copy extended attributes' attachments
            string oldExtendedAttributeValuesFolderName = PersistenceUtil.GetFolderPath(modelInPreviousVersion, businessProcessDiagram.Id, ModelerSpecialFolder.Attachments);

            string newExtendedAttributeValuesFolderName = Persistence.PersistenceUtil.GetFolderPath(model, businessProcessDiagram.Id, Providers.ModelerSpecialFolder.Attachments);
            PersistenceUtil.CopyFolder(newExtendedAttributeValuesFolderName, oldExtendedAttributeValuesFolderName);
            // Attribute value paths are rewritten to the old diagram folder after the attachments
            // are copied there.
            PersistenceUtil.ChangeAttributeValuesContent(modelInPreviousVersion, businessProcessDiagram, oldDiagramFolder);

            //Copy the presentation actions
            string oldActionsFolder = PersistenceUtil.GetFolderPath(modelInPreviousVersion, businessProcessDiagram.Id, ModelerSpecialFolder.Actions);

            string newActionsFolder = Persistence.PersistenceUtil.GetFolderPath(model, businessProcessDiagram.Id, Providers.ModelerSpecialFolder.Actions);
            PersistenceUtil.CopyFolder(newActionsFolder, oldActionsFolder);

            //Finally, copy extended attributes' values to the new version, to be used later on, upon deserialization
            string extendedAttributeValuesFileName;
            if (modelInPreviousVersion.ExtendedAttributes.Values.ContainsKey(businessProcessDiagram.Id))
            {
                extendedAttributeValuesFileName = Path.Combine(oldDiagramFolder, "ExtendedAttributeValues.xml");
                PersistenceUtil.SerializeToXml(modelInPreviousVersion.ExtendedAttributes.Values[businessProcessDiagram.Id], extendedAttributeValuesFileName);
            }
        }

        /// <summary>
        /// Set the AA and AU path definitions with new name
        /// </summary>
        /// <param name="model">DiagramModel</param>
        /// <param name="oldModel">DiagramModelV3</param>
        private void UpdatePathPresentationActions(DiagramModel model, DiagramModelV3 oldModel)
        {
            string newActionsFolder;
            string oldActionsFolder;
            PrireNor.PM.BusinessEntities.Actions.DiagramActions diagramActions;

            foreach (BusinessProcessDiagram diagram in oldModel.Diagrams)
            {
                newActionsFolder = Persistence.PersistenceUtil.GetFolderPath(model, diagram.Id, Providers.ModelerSpecialFolder.Actions);
                oldActionsFolder = PersistenceUtil.GetFolderPath(oldModel, diagram.Id, ModelerSpecialFolder.Actions);

                // In the v3, some diagrams don't have actions.
                if (oldModel.PresentationActions.ContainsKey(diagram.Id))
                {
                    diagramActions = oldModel.PresentationActions.GetDiagramActions(diagram.Id);

                    foreach (PrireNor.PM.BusinessEntities.Actions.PresentationAction action in diagramActions)
                    {
                        if (action.Type == PrireNor.PM.BusinessEntities.ActionType.ExternalFile || action.Type == PrireNor.PM.BusinessEntities.ActionType.InternalFile)
                        {
                            // Swaps the old actions folder prefix for the new one inside the
                            // stored path. Any other content is left as it is.
                            action.Content = action.Content.Replace(oldActionsFolder, newActionsFolder);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set the AA and AU path definitions with defaults tempFolder name required by version 3
        /// </summary>
        /// <param name="model">DiagramModel</param>
        private void UpdatePathPresentationActionsToOldVersion(DiagramModel model)
        {
            foreach (Collaboration diagram in model.Diagrams)
            {
                Persistence.PersistenceUtil.ChangePresentationActionsContent(model, diagram.Id);
            }
        }

        /// <summary>
        /// Returns the first free name in the folder. For example, report.pdf becomes report.pdf,
        /// then report (2).pdf, then report (3).pdf, as earlier names are taken.
        /// </summary>
        private static string GetNewAttachmentFileName(string originalFileName, string elementAttachmentsFolder)
        {
			int i = 1;
			string newFileName = null;

			do
			{
				// The first try keeps the original name. Later tries insert the counter before the
				// extension.
				newFileName = i == 1 ? Path.GetFileName(originalFileName) :
					string.Format("{0} ({1}){2}",
						Path.GetFileNameWithoutExtension(originalFileName),
						i,
						Path.GetExtension(originalFileName));

				newFileName = Path.Combine(elementAttachmentsFolder, newFileName);

				i++;
			}
			while (File.Exists(newFileName));

            return newFileName;
        }

        /// <summary>
        /// Gets the version of the persistence that is supported by this class.
        /// </summary>
        public override int SupportedPersistenceVersion
        {
            get
            {
                // Files written by this manager carry this number as FilePersistenceVersion.
                return 4;
            }
        }

        /// <summary>
        /// <para>Loads all user comments found in the model and adds the loaded comments to the user comments collection in the model.
        /// The model sent as argument cannot be null.</para>
        /// </summary>
        /// <param name="model">DiagramModel to get user comments from.</param>
        public override void LoadComments(DiagramModel model)
        {
            if (model != null)
            {
                // Each folder under the shared Users folder is treated as a user name.
                string usersFolder = Persistence.PersistenceUtil.GetCollaborationFolderPath(model, Providers.ModelerSpecialFolder.Users, true);
                DirectoryInfo din = new DirectoryInfo(usersFolder);
                DirectoryInfo[] fols = din.GetDirectories();
                foreach (DirectoryInfo folder in fols)
                {
                    this.LoadComments(model, folder.Name);
                }
            }
        }

        /// <summary>
        /// <para>Gets the user comments for the userName spcified.</para>
        /// </summary>
        /// <param name="model">DiagramModel that will have the load.</param>
        /// <param name="userName">User name to load comments from.</param>
        public override CommentCollection LoadComments(DiagramModel model, string userName)
        {
            //UserName's always handled as lower case
            userName = userName.ToLower();

            string userCommentFolder = Persistence.PersistenceUtil.GetUserFolderPath(model, userName, true);
            string commentsFile = Path.Combine(userCommentFolder, "Comments.xml");
            string tempCommentsFile;
            if (model.ModelInfo.IsInCollaboration)
            {
                //Destination folder
                string localUserCollaborationFolder = Persistence.PersistenceUtil.GetUserCollaborationFolderPath(model, userName, true);
                tempCommentsFile = Path.Combine(localUserCollaborationFolder, "Comments.xml");
                //If it doesn't exist, there's nothing to load
                if (!File.Exists(tempCommentsFile))
                {
                    return null;
                }
                //Copy the remote version of the comments file to the local temporal folder
                PersistenceUtil.CopyFileRetry(tempCommentsFile, commentsFile);
            }

            //If the comments file doesn't exist, just proceed with the oceration of the next user
            if (!File.Exists(commentsFile))
            {
                return null;
            }

            // Comments are stored as JSON, unlike the other model files, which are XML.
            CommentCollection commentCollection = PersistenceUtil.DeserializeFromJSon<CommentCollection>(commentsFile);

            if (commentCollection == null)
            {
                return null;
            }

            // Replaces the user's existing comments instead of merging.
            if (model.UserComments.ContainsKey(userName))
            {
                model.UserComments[userName] = commentCollection;
            }
            else
            {
                model.UserComments.Add(userName, commentCollection);
            }

            return commentCollection;
        }

        /// <summary>
        /// <para>Load the specified diagram from the model.</para>
        /// </summary>
        /// <param name="model">DiagramModel that contains the Diagram.</param>
        /// <param name="diagramId">BusinessProcessDiagram's Id.</param>
        public override Collaboration LoadDiagram(DiagramModel model, Guid diagramId)
        {
        	string tempDiagramFileName = Path.Combine(model.GetTempPath(), diagramId.ToString() + ".diag");
			string newDiagramTempFolderPath = Persistence.PersistenceUtil.GetFolderPath(model, diagramId, Providers.ModelerSpecialFolder.Diagram);

            try
            {
                if (Directory.Exists(newDiagramTempFolderPath))
                {
                    // The diagram folder is cleared first, so files from an earlier load cannot
                    // mix with the freshly extracted ones.
                    Directory.Delete(newDiagramTempFolderPath, true);
                }

                //If the diagram is part of a collaboration, copy its file to the models's temp folder
                if (model.ModelInfo.IsInCollaboration)
                {
                    string remoteDiagramFileName = Persistence.PersistenceUtil.GetCollaborationDiagramFilePath(model, diagramId);
                    PersistenceUtil.CopyFileRetry(remoteDiagramFileName, tempDiagramFileName);
                }
                
                Collaboration businessProcessDiagram = null;

                try
                {
                    //Use V4 to load
                    businessProcessDiagram = this.LoadDiagramFromTempFile(model, tempDiagramFileName, newDiagramTempFolderPath);
                } 
                catch
                {
                    //Load from a previous version since it's probably a diagram from a previous version
                    return this.LoadDiagramFromPreviousVersion(model, diagramId, null);
                }

                // Load presentation Actions
                this.LoadPresentationActions(model, businessProcessDiagram, newDiagramTempFolderPath);

                //Load custom images for image artifacts
                this.LoadImageArtifactImages(model, businessProcessDiagram, Path.Combine(newDiagramTempFolderPath, "ImageArtifactImages"));

                this.LoadExtendedAttributesValues(model, businessProcessDiagram, newDiagramTempFolderPath);

                this.LoadSimulationData(model, businessProcessDiagram, newDiagramTempFolderPath);
                Persistence.PersistenceUtil.ChangeAttributeValuesContent(model, businessProcessDiagram, newDiagramTempFolderPath);

                DiagramModelV4Mapper.LoadCallActivityReferences(model, businessProcessDiagram);

                // An existing diagram with the same id is replaced.
                model.Diagrams[businessProcessDiagram.Id] = businessProcessDiagram;

                // Lock info is read only after the diagram is in the model, because
                // LoadDiagramLockInfo looks it up there.
                this.LoadDiagramLockInfo(model, diagramId);

                return businessProcessDiagram;
            }
            catch
            {
                throw;
            }
            finally
            {
                // In the single-file case, ExtractZipFile has already removed the .diag copy. Only
                // the copy pulled from the shared folder can still be there.
                if (model.ModelInfo.IsInCollaboration && File.Exists(tempDiagramFileName))
                {
                    File.Delete(tempDiagramFileName);
                }
            }
        }

        /// <summary>
        /// <para>Load the format Business Process Diagram from the diagram file.</para>
        /// </summary>
        /// <param name="diagramFileName">Diagram File Name.</param>
        /// <returns>Loaded business process diagram.</returns>
        public override Collaboration LoadDiagram(DiagramModel model, string diagramFileName)
        {		
			if (!File.Exists(diagramFileName)) 
			{
				return null;
			}

			string diagramTempFolderPath = Persistence.PersistenceUtil.GetNewTempFolder();
			// A fresh GUID name keeps concurrent loads from colliding in the system temp folder.
			string tempDiagramFileName = Path.Combine(Path.GetTempPath(), string.Format("{0}.diag", Guid.NewGuid().ToString()));

            try
            {
                //Create a temporal copy of the diagram
                PersistenceUtil.CopyFileRetry(diagramFileName, tempDiagramFileName);

                Collaboration businessProcessDiagram = null;

                try
                {
                    //Use V4 to load
                    businessProcessDiagram = this.LoadDiagramFromTempFile(model, tempDiagramFileName, diagramTempFolderPath);
                }
                catch
                {
                    //Load from a previous version since it's probably a diagram from a previous version
                    return this.LoadDiagramFromPreviousVersion(model, null, diagramFileName);
                }

                // The GUID-named temp folder is used only for extraction. The contents are then
                // copied under the diagram's id, which is known only after parsing.
                string targetFolder = Persistence.PersistenceUtil.GetFolderPath(model, businessProcessDiagram.Id, Providers.ModelerSpecialFolder.Diagram, true);

                //Copy this to the proper temp folder
                PersistenceUtil.CopyFolder(diagramTempFolderPath, targetFolder);

                this.LoadPresentationActions(model, businessProcessDiagram, targetFolder);

                //Load custom images for image artifacts
                this.LoadImageArtifactImages(model, businessProcessDiagram, Path.Combine(targetFolder, "ImageArtifactImages"));

                this.LoadExtendedAttributesValues(model, businessProcessDiagram, targetFolder);

                this.LoadSimulationData(model, businessProcessDiagram, targetFolder);
                Persistence.PersistenceUtil.ChangeAttributeValuesContent(model, businessProcessDiagram, targetFolder);

                //Add it to the model
                model.Diagrams[businessProcessDiagram.Id] = businessProcessDiagram;

                this.LoadDiagramLockInfo(model, businessProcessDiagram.Id);

                return businessProcessDiagram;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Both the temp .diag copy and the extraction folder are removed on every path,
                // including the fallback return.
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
        /// <para>Load diagram's lock info.</para> 
        /// </summary> 
        /// <param name="model">Model.</param> 
        /// <param name="diagramId">BusinessProcessDiagram's Id.</param> 
        /// <returns>LockInfo</returns> 
        public override LockInfo LoadDiagramLockInfo(DiagramModel model, Guid diagramId)
        {
            Collaboration businessProcessDiagram = model.Diagrams[diagramId];
            if (businessProcessDiagram != null && model.ModelInfo.IsInCollaboration)
            {                
                string remoteDiagramLockFile = Persistence.PersistenceUtil.GetCollaborationDiagramLockFilePath(model, diagramId);
                
                // A missing lock file yields null, the same as a single-file model.
                if (File.Exists(remoteDiagramLockFile)) 
                {
                    using (StreamReader reader = new StreamReader(remoteDiagramLockFile))
                    {
                        // The diagram's existing LockInfo object is updated in place and returned.
                        businessProcessDiagram.LockInfo.LoadFromString(reader.ReadToEnd());
                        return businessProcessDiagram.LockInfo;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// <para>Loads a specified ExtendedAttribute definition.</para>
        /// </summary>
        /// <param name="model">DiagramModel that will receive the extended attribute.</param>
        /// <param name="extendedAttributeId">Extended attribute Id.</param>
		/// <returns>Extended Attribute loaded.</returns>
        public override ExtendedAttribute<ElementType> LoadExtendedAttribute(DiagramModel model, Guid extendedAttributeId)
        {
            string extendedAttributeFileName = string.Format("{0}.xml", extendedAttributeId.ToString());
            string localExtendedAttributeFileName = Path.Combine(
				Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Documentation),
                extendedAttributeFileName);

            string remoteExtendedAttributeFileName;

            //Check if the model is in a collaboration, if that's true, copy the remote version it to the temp folder
            if (model.ModelInfo.IsInCollaboration)
            {
				remoteExtendedAttributeFileName = Path.Combine(
					Persistence.PersistenceUtil.GetCollaborationFolderPath(model, Providers.ModelerSpecialFolder.Documentation),
                    extendedAttributeFileName);

                if (File.Exists(localExtendedAttributeFileName))
                {
                    File.Delete(localExtendedAttributeFileName);
                }

				// In a collaboration, the remote file must exist. Any local copy is replaced by
				// it.
				File.Copy(remoteExtendedAttributeFileName, localExtendedAttributeFileName);
            }

            //If the file doesn't exist
            if (!File.Exists(localExtendedAttributeFileName))
            {
                return null;
            }

            ExtendedAttribute<ElementType> loadedExtAtrib = this.ExtendedAttributePersistenceManager.LoadExtendedAttribute(localExtendedAttributeFileName);

            // Found by id. An existing definition is replaced at the same index, so the order is
            // kept.
            ExtendedAttribute<ElementType> exists = model.ExtendedAttributes.Definitions[extendedAttributeId];

            //If it doesn't exist in the model, add it
            if (exists == null)
            {
                model.ExtendedAttributes.Definitions.Add(loadedExtAtrib);
            }
            //If it exists, replace it
            else
            {
                int indexOfExisting = model.ExtendedAttributes.Definitions.IndexOf(exists);

                model.ExtendedAttributes.Definitions[indexOfExisting] = loadedExtAtrib;
            }

            //Finally, update extended attribute element types
            this.ExtendedAttributePersistenceManager.UpdateExtendedAttributeElementTypes(loadedExtAtrib, model.ExtendedAttributes.ElementTypes);

            return loadedExtAtrib;
        }

        /// <summary>
        /// <para>Loads a specified ExtendedAttribute order definition for a specific element type or custom artifact type.</para>
        /// </summary>
        /// <param name="model">DiagramModel that will receive the loaded extended attribute order.</param>
        /// <param name="elementTypeItem">The element type to load order list from.</param>
        /// <returns>The loaded ExtendedAttribute order.</returns>
		public override ExtendedAttributeOrder<ElementType> LoadExtendedAttributeOrder(DiagramModel model, AttributeElementTypeItem<ElementType> elementTypeItem)
        {
			// If element Type is CustomArtifactType, use CustomArtifactTypeId in File name, else only element type instead
            string extendedAttributeOrderFileName = elementTypeItem.ElementType == ElementType.CustomArtifactType ? 
                string.Format("{0}_{1}.order", elementTypeItem.ElementType.ToString(), elementTypeItem.CustomArtifactTypeId.Value.ToString()) :
                string.Format("{0}.order", elementTypeItem.ElementType.ToString());

            string localExtendedAttributeOrderFileName = Path.Combine(
				Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Documentation),
				extendedAttributeOrderFileName);

            string remoteExtendedAttributeOrderFileName;

            //Check if the model is in a collaboration, if that's true, copy the remote version it to the temp folder
            if (model.ModelInfo.IsInCollaboration) 
            {
				remoteExtendedAttributeOrderFileName = Path.Combine(
					Persistence.PersistenceUtil.GetCollaborationFolderPath(model, Providers.ModelerSpecialFolder.Documentation),
                    extendedAttributeOrderFileName);

                // In a collaboration, a missing shared order file returns null, even when a local
                // one exists.
                if (!File.Exists(remoteExtendedAttributeOrderFileName))
                {
                    return null;
                }

                if (File.Exists(localExtendedAttributeOrderFileName))
                {
                    File.Delete(localExtendedAttributeOrderFileName);
                }

                File.Copy(remoteExtendedAttributeOrderFileName, localExtendedAttributeOrderFileName);
            }

            //If the file doesn't exist
            if (!File.Exists(localExtendedAttributeOrderFileName))
            {
                return null;
            }

            return this.LoadExtendedAttributeOrderFile(model, localExtendedAttributeOrderFileName);
        }

        /// <summary>
        /// <para>Loads all Extended Attributes.</para>
        /// </summary>
        /// <param name="model"></param>
        public override ExtendedAttributeCollection<ElementType> LoadExtendedAttributes(DiagramModel model)
        {
            string documentationFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Documentation);
            if (!Directory.Exists(documentationFolder))
            {
                Directory.CreateDirectory(documentationFolder);
            }

            string remoteDocumentationFolder = documentationFolder;
            if (model.ModelInfo.IsInCollaboration)
            {
                remoteDocumentationFolder = Persistence.PersistenceUtil.GetCollaborationFolderPath(model, Providers.ModelerSpecialFolder.Documentation);
            }

            ExtendedAttributeCollection<ElementType> loadedEAs = new ExtendedAttributeCollection<ElementType>();
            DirectoryInfo remoteDin = new DirectoryInfo(remoteDocumentationFolder);
            if (remoteDin.Exists)
            {
                FileInfo[] remoteEAFils = remoteDin.GetFiles("*.xml");
                string attributeId;

                foreach (FileInfo eaFile in remoteEAFils)
                {
                    attributeId = Path.GetFileNameWithoutExtension(eaFile.FullName);
                    // Only XML files named by a GUID are definitions. Other files are skipped.
                    if (StringUtil.IsGuid(attributeId))
                    {
                        loadedEAs.Add(this.LoadExtendedAttribute(model, new Guid(attributeId)));
                    }
                }
            }

            // Definitions are replaced wholesale by what was found on disk.
            model.ExtendedAttributes.Definitions.Clear();
            model.ExtendedAttributes.Definitions.AddRange(loadedEAs);
            loadedEAs.Clear();

            //Update Element Type list for each EA
            foreach (ExtendedAttribute<ElementType> extAtt in model.ExtendedAttributes.Definitions)
            {
                this.ExtendedAttributePersistenceManager.UpdateExtendedAttributeElementTypes(extAtt, model.ExtendedAttributes.ElementTypes);
            }

            // Orders are read after definitions, because they resolve attribute ids against the
            // new definitions.
            LoadExtendedAttributesOrder(model);

            return model.ExtendedAttributes.Definitions;
        }

        /// <summary>
        /// <para>Loads the ModelInfo for the specified model.</para>
        /// </summary>
        /// <param name="model">Model to load ModelInfo.</param>
        public override ModelInfo LoadModelInfo(DiagramModel model)
        {
            ModelInfo modelInfo;
            try
            {
                modelInfo = PersistenceUtil.DeserializeFromXml<ModelInfo>(model.Path);
                // A model path that parses directly as ModelInfo XML marks a collaboration: in
                // that case the model path is the ModelInfo file itself, not an archive.
                modelInfo.IsInCollaboration = true;
                return modelInfo;
            }
            catch { }

            //Decompress contents in a temporary folder sto inspect their contents
            string tmpFolder = Persistence.PersistenceUtil.GetNewTempFolder();
            try
            {
                FastZip fastZipT = new FastZip();
                // Only entries matching the filter are extracted. The loop below still checks the
                // exact name before reading.
                fastZipT.ExtractZip(model.Path, tmpFolder, "ModelInfo.xml");

                // Unzip the ModelInfo file to the temp folder, which is deleted afterwards.
                string[] files = Directory.GetFiles(tmpFolder);
                foreach (string filePath in files)
                {
                    //If it's the ModelInfo file, load it and return it in the new version's path
                    if (string.Compare(Path.GetFileName(filePath), "ModelInfo.xml") == 0)
                    {
                        modelInfo = PersistenceUtil.DeserializeFromXml<ModelInfo>(filePath);
                        modelInfo.IsInCollaboration = false;
                        return modelInfo;
                    }
                }
            }
            catch { }
            finally
            {
                if (Directory.Exists(tmpFolder))
                {
                    Directory.Delete(tmpFolder, true);
                }
            }

            //Default case: it's an old version model
            DiagramModelV3 modelInPreviousVersion = new DiagramModelV3();
            modelInPreviousVersion.Name = model.Name;
            modelInPreviousVersion.Path = model.Path;

            return PreviousPersistenceManager.LoadModelInfo(modelInPreviousVersion);
        }

        /// <summary>
        /// <para>Gets all resources.</para>
        /// </summary>
        /// <param name="model">DiagramModel to get data from.</param>
        /// <returns>List of resources.</returns>
        public override List<Resource> LoadResources(DiagramModel model)
        {
			string modelTempFolder = model.GetTempPath();
            string performersFileName = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Participants);

            if (!Directory.Exists(modelTempFolder))
            {
                Directory.CreateDirectory(modelTempFolder);
            }

            //If the file is part of a collaboration, copy it to the temp folder
            if (model.ModelInfo.IsInCollaboration)
            {
                string remotePerformersFileName = Persistence.PersistenceUtil.GetCollaborationFolderPath(model, Providers.ModelerSpecialFolder.Participants);
                if (File.Exists(remotePerformersFileName))
                {
                    // In a collaboration, the shared participants file replaces the local one when
                    // it exists.
                    File.Copy(remotePerformersFileName, performersFileName, true);
                }
            }

            PerformerAdapter performerAdapter = new PerformerAdapter(new ElementIdAdapter());
            
            List<Resource> resourceList = new List<Resource>();
            if (File.Exists(performersFileName))
            {
                resourceList = performerAdapter.LoadList(PersistenceUtil.DeserializeFromXml<Participants>(performersFileName));
            }

			// Resources are replaced, not merged. With no file, the model ends up with no
			// participants.
			model.Resources.Clear();
			model.Resources.AddRange(resourceList);

			return resourceList;
        }

        /// <summary>
        /// <para>Load participant categories.</para>
        /// </summary>
        /// <param name="model">DiagramModel to get data from.</param>
        /// <returns>List of categories.</returns>
        public override List<Category> LoadCategories(DiagramModel model)
        {
            List<Category> returned = null;

            if (model != null)
            {
                string modelTempFolder = model.GetTempPath();
                string targetFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Categories);

                List<Category> CategoryList = null;
                if (!Directory.Exists(modelTempFolder))
                {
                    Directory.CreateDirectory(modelTempFolder);
                }

                // If the Model is on a collaboration, get the file of the remote repository, to copy it
                // to the local temp directory
                if (model.ModelInfo.IsInCollaboration)
                {
                    string remoteCategoriesFile = Persistence.PersistenceUtil.GetCollaborationFolderPath(model, Providers.ModelerSpecialFolder.Categories);
                    if (File.Exists(remoteCategoriesFile))
                    {
                        // Categories, like participants, map to a single file path.
                        File.Copy(remoteCategoriesFile, targetFolder, true);
                    }
                }

                new BPMNXPDL21Adapter(ApplicationType);

                if (File.Exists(targetFolder))
                {
                    CategoryList = PersistenceUtil.DeserializeFromXml<List<Category>>(targetFolder);
                }

                // An empty or missing category file leaves the model's categories unchanged.
                if (CategoryList != null && CategoryList.Count > 0)
                {
                    model.CommentCategories.Clear();
                    model.CommentCategories.AddRange(CategoryList);
                    CategoryList.Clear();
                }

                returned = model.CommentCategories;
            }

            return returned;
        }

		/// <summary>
		/// <para>Loads the user information.</para>
		/// </summary>
        /// <param name="model">DiagramModel to receive data.</param>
		/// <param name="userName">Name of the user to load.</param>
        public override UserInfo LoadUserInfo(DiagramModel model, string userName)
        {
            //Current user or not?
            bool isCurrentUser = (string.Compare(userName, UserInfo.CurrentUserName, true) == 0);

			string targetSingleUserFileName = null;
            //Copy from remote location to local temp
			targetSingleUserFileName = Path.Combine(Persistence.PersistenceUtil.GetUserFolderPath(model, userName, true), "UserInfo.xml");

            // The current user's info is never copied from the shared folder. It comes from the
            // UserManager below.
            if (!isCurrentUser && model.ModelInfo.IsInCollaboration)
            {
				string remoteSingleUserFileName = Persistence.PersistenceUtil.GetUserCollaborationFolderPath(model, userName, true);
				remoteSingleUserFileName = Path.Combine(remoteSingleUserFileName, "UserInfo.xml");

				PersistenceUtil.CopyFileRetry(remoteSingleUserFileName, targetSingleUserFileName);
			}

			UserInfo userInfo = null;
            string userPicturePath = null;

            //Check if it's the current user
            if (isCurrentUser && this.UserManager.CurrentUser != null)
            {
                // The current user's in-memory object is used, not the copy on disk.
                userInfo = this.UserManager.CurrentUser;

                //Delete the current picture of the user
                if (!string.IsNullOrEmpty(userInfo.PicturePath) && File.Exists(userInfo.PicturePath))
                {
                    File.Delete(userInfo.PicturePath);
                }
            }
            else
            {
                userInfo = model.Users[userName];

                //Delete the current picture of the user
                if (userInfo != null && !string.IsNullOrEmpty(userInfo.PicturePath) && File.Exists(userInfo.PicturePath))
                {
                    File.Delete(userInfo.PicturePath);
                }

                //If it's not the current user, load it from it's UserInfo file                
				if (File.Exists(targetSingleUserFileName))
                {
                    // A corrupt user file falls back to the default user info created below.
                    try
                    {
						userInfo = PersistenceUtil.DeserializeFromXml<UserInfo>(targetSingleUserFileName);
                    }
                    catch
                    {
                        //Ignored. It's very posile that the serilaization goes wrong. So, don't make the
                        //whole operation raise an error.
                    }
                }
            }

			//Name the needed temporal picture
            userPicturePath = Path.Combine(
                Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.TempModelFiles),
                string.Format("{0}.png", Guid.NewGuid().ToString()));

			//Check the loaded userInfo
            if (userInfo == null)
            {
				//Default user info
                userInfo = new UserInfo();
				userInfo.Name = userName;
                userInfo.DisplayName = "No Name";
				// The default is used when no info could be read for the user.
				userInfo.Picture = PrireNor.PM.Resources.UI.Controls.Images.User64;
			}

			//Assign a temp local file name for the picture
            userInfo.PicturePath = userPicturePath;

			//Add it to the model's user collection
			UserInfo toDelete = model.Users[userInfo.Name];

			if (toDelete != null)
			{
				model.Users.Remove(toDelete);
			}

			model.Users.Add(userInfo);

            //Save the picture to disk
            if (!string.IsNullOrEmpty(userInfo.PicturePath))
            {
                // The picture is written to the fresh temp path on every load.
                PersistenceUtil.PersistBitmap(userInfo.Picture, userInfo.PicturePath);
            }

			return userInfo;
		}

        /// <summary>
        /// Serializes the Model.
        /// </summary>
        /// <param name="model">Model to serialize.</param>
        public override void Persist(DiagramModel model)
        {
            // A null model is silently ignored.
            if (model != null)
            {
                string tempFolder = model.GetTempPath();
                string usersFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Users, true);
                string userPreferencesFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.DefaultUser, true);
                string targetFolder = Path.Combine(Path.GetDirectoryName(model.Path), Path.GetFileNameWithoutExtension(model.Path));
				string tempTargetFolder = Persistence.PersistenceUtil.GetNewTempFolder();

				//Temporal target file
				string modelInfoFile = Path.Combine(model.GetTempPath(), "ModelInfo.xml");

                FileInfo fi = new FileInfo(model.Path);

                // Persist temporal model, all temporal model to target folder and finally create mdl-prirenor file from temporal model folder.
                string tempFileName = tempTargetFolder + fi.Extension;

                try
                {
                    //Validate folder existence
                    if (model.ModelInfo.IsInCollaboration )
                    {
                        //Create folder
                        if (!Directory.Exists(targetFolder))
	                    {
		                    // In a collaboration, the shared folder sits next to the model file
		                    // and has the model's file name without its extension.
		                    Directory.CreateDirectory(targetFolder);
	                    }
                    }

                    // Persist Processes without breaking lock
                    foreach (Collaboration diagram in model.Diagrams)
                    {
                        //Update modification informacion
                        bool addModification = false;
                        // Diagrams that have not changed get no modification entry, but they are
                        // still regenerated and written below.
                        if (diagram.HasChanged)
                        {
                            // A diagram with no modifications yet always gets its first entry
                            // here, provided it has changed.
                            if (diagram.Modifications.Count > 0)
                            {
                                Modification lastModification =
                                    diagram.Modifications[diagram.Modifications.Count - 1];

                                // The user name comparison ignores case. A modification by any
                                // other user always starts a new entry.
                                if (string.Compare(lastModification.UserName, UserInfo.CurrentUserName, true) == 0)
                                {
                                    TimeSpan difference = DateTime.UtcNow - lastModification.Date;
                                    // A save by the same user within 10 minutes of that user's
                                    // last modification only moves that entry's date forward. It
                                    // does not add a new entry. For example, a last entry at 10:00
                                    // and a save at 10:07 move the entry to 10:07; a save at 10:18
                                    // is then 11 minutes later and adds a new entry. Because the
                                    // date is moved on each short save, a user saving every 5
                                    // minutes keeps extending a single entry.
                                    if (difference.TotalMinutes >= 10)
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
                            Modification modification = new Modification();
                            modification.UserName = UserInfo.CurrentUserName;
                            modification.Date = DateTime.UtcNow;
                            diagram.Modifications.Add(modification);
                        }

                        // ModificationDate records local time, while the Modification entries
                        // above use UTC.
                        diagram.ModificationDate.Add(DateTime.Now);


                        // Generate XPDL Package
                        // Generates the Diagram.xml in each Diagram Xml folder ("{0}.xml" -> Diagram Id).
                        string diagramFile = this.GenerateDiagramFile(model, diagram, tempTargetFolder);
                        string diagramTemp;
                        string diagramLockTemp;
                        if (model.ModelInfo.IsInCollaboration)
                        {
                            // Compress folder into mdlFile and save diagram locally and
                            // remotely if necessary.
                            diagramTemp = Path.Combine(targetFolder, diagram.Id.ToString() + ".diag");
                            diagramLockTemp = Path.Combine(targetFolder, diagram.Id.ToString() + ".lock");
                            // Always copy file because MS word uses diagram image to show
                            File.Copy(diagramFile, diagramTemp, true);
                            // The lock file is written only when none exists, so a lock already
                            // held in the shared folder is never overwritten by a save. A new lock
                            // file always starts unlocked.
                            if (!File.Exists(diagramLockTemp))
                            { 
                                diagram.LockInfo.IsLocked = false;
                                using (StreamWriter writer = new StreamWriter(diagramLockTemp))
                                {
                                    writer.Write(diagram.LockInfo.ToString());
                                }
                            }
                        }
                    }

                    // Persist Participants
                    this.PersistPerformers(model);

                    //Persist participant categories
                    this.PersistCategories(model);

                    // Persist Extended Attributes
                    this.PersistExtendedAttributes(model);

                    //Persist Custom Artifacts
                    this.PersistCustomArtifactsDefinitions(model);

                    // Persist printing preferences
                    this.PersistPrintingPreferences(model);

                    // Persist users preferences
                    this.PersistUserPreferences(model);

                    // Persist documentationSettings
                    this.PersistDocumentationSettings(model);

                    // Persist users information
                    this.PersistUserInfo(model);

                    //Persist comments
                    this.PersistComments(model);

                    // Persist ModelInfo
                    this.PersistModelInfo(model);

                    //Now create and copy the final version of the file to its place

                    //Copy all user preferences files
                    if (model.ModelInfo.IsInCollaboration)
                    {
                        string[] users = Directory.GetDirectories(Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Users));
                        if (users != null && users.Length > 0)
                        {
                            foreach (string user in users)
                            {
                                // This compares full paths, so only the Default preferences folder
                                // is skipped. Any other user folder is copied to the shared folder
                                // only when that user has no folder there yet.
                                if (string.Compare(user, userPreferencesFolder, true) != 0)
                                {
                                    string userFolderName = Path.GetFileName(user);
                                    string remoteFolder = Persistence.PersistenceUtil.GetUserCollaborationFolderPath(model, userFolderName, false);
                                    if (!Directory.Exists(remoteFolder))
                                    {
                                        // An existing remote user folder is never replaced here.
                                        // Each user's own files are pushed by the persist methods
                                        // called above.
                                        PersistenceUtil.CopyFolder(user, remoteFolder);
                                    }
                                }
                            }
                        }
                    }

                    //If not in collaboration...
                    if (!model.ModelInfo.IsInCollaboration)
                    {
                        //Copy ExtendedAttribute definitions and order files
                        Persistence.PersistenceUtil.CopyFolder(Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Documentation), Path.Combine(tempTargetFolder, "Documentation"));
                        //Copy artifact defintions
                        Persistence.PersistenceUtil.CopyFolder(Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Artifacts), Path.Combine(tempTargetFolder, "PrireNorArtifacts"));

                        string modelUsersFolder = Path.Combine(tempTargetFolder, ModelerSpecialFolder.Users.ToString());
                        //Copy all users except the current one
                        string[] usersFiles = Directory.GetDirectories(usersFolder);
                        foreach (string user in usersFiles)
                        {
                            string userName = Path.GetFileName(user);
                            // This compares folder names without case, so the Default folder is
                            // skipped. The current user's data is written separately below.
                            if (string.Compare(userName, Path.GetFileName(userPreferencesFolder), true) != 0)
                            {
                                string targetSingleUserFolderName = Path.Combine(modelUsersFolder, userName);
                                PersistenceUtil.CopyFolder(user, targetSingleUserFolderName);
                            }
                        }

                        //Copy current user's information to Users folder on tempmodel so version access are correctly identified for other users
                        string directoryUserName = Path.Combine(Path.Combine(tempTargetFolder, "Users"), UserInfo.CurrentUserName);
                        if (!Directory.Exists(directoryUserName))
                        { 
                            Directory.CreateDirectory(directoryUserName); 
                        }
                        //Copy from temp folder
                        string userInfoTempFile = Path.Combine(Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Users), UserInfo.CurrentUserName);
                        if (!Directory.Exists(userInfoTempFile))
                        { 
                            Directory.CreateDirectory(userInfoTempFile); 
                        }
                        string userInfoFilePath = Path.Combine(directoryUserName, "UserInfo.xml");
                        // The current user's UserInfo.xml is created only when copying the other
                        // users did not already bring one in.
                        if (!File.Exists(userInfoFilePath))
                        {
                            this.UserManager.SaveUserInfo(this.UserManager.CurrentUser, userInfoFilePath);
                        }
                        File.Copy(userInfoFilePath, Path.Combine(userInfoTempFile, "UserInfo.xml"), true);

                        //Copy current user preferences files to Users/Default folder on tempmodel so version access are correctly identified for other users
                        string directoryUserPreferencesName = Path.Combine(Path.Combine(tempTargetFolder, "Users"), "Default");
                        if (!Directory.Exists(directoryUserPreferencesName))
                        { 
                            Directory.CreateDirectory(directoryUserPreferencesName); 
                        }

                        // These three files must already exist in the preferences folder. The
                        // persist calls earlier in this method write them, so their order matters.
                        File.Copy(Path.Combine(userPreferencesFolder, "UserPreferences.xml"), Path.Combine(directoryUserPreferencesName, "UserPreferences.xml"), true);
                        File.Copy(Path.Combine(userPreferencesFolder, "PrintingPreferences.xml"), Path.Combine(directoryUserPreferencesName, "PrintingPreferences.xml"), true);
                        File.Copy(Path.Combine(userPreferencesFolder, "DocumentationSettings.xml"), Path.Combine(directoryUserPreferencesName, "DocumentationSettings.xml"), true);
                        PersistenceUtil.CopyFolder(Path.Combine(userPreferencesFolder, "ImagesHeaderFooter"),
                            Path.Combine(directoryUserPreferencesName, "ImagesHeaderFooter"));

                        //Copy the participants data
                        File.Copy(Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Participants), Path.Combine(tempTargetFolder, "Participants.xml"), true);

                        //Copy the ModelInfo
                        File.Copy(modelInfoFile, Path.Combine(tempTargetFolder, "ModelInfo.xml"), true);

                        //Write preferences file so Process Designer Studio can load model
                        File.WriteAllText(Path.Combine(tempTargetFolder, "Preferences.bpp"), PreferencesBppXML);

                        //Finally, compress to the temporal target file and copy to the remote location
                        FastZip fastZip = new FastZip();
                        fastZip.CreateEmptyDirectories = true;
                        // Empty folders are kept so that the folder layout the loader expects
                        // survives the round trip.
                        fastZip.CreateZip(tempFileName, tempTargetFolder, true, string.Empty);

                        //Copy the file to its final location
                        File.Copy(tempFileName, model.Path, true);
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Runs on success and on failure, so the workspace folder never outlives the
                    // call.
                    Directory.Delete(tempTargetFolder, true);

                    //Clean the temp file
                    if (File.Exists(tempFileName))
                    {
                        File.Delete(tempFileName);
                    }
                }
            }
        }

        /// <summary>
        /// <para>Persists all user comments in the model.
        /// The model sent as argument cannot be null.</para>
        /// </summary>
        /// <param name="model">DiagramModel that contain user comments information.</param>
        public override void PersistComments(DiagramModel model)
        {
            // Only the current user's comments are written.
            this.PersistComments(model, UserInfo.CurrentUserName);
        }

        /// <summary>
        /// <para>Persists all user comments in the model for the specified user.
        /// All arguments cannot be null.</para>
        /// </summary>
        /// <param name="model">DiagramModel that contain user comments information.</param>
        /// <param name="userName">User's name to persist comments.</param>
        public override void PersistComments(DiagramModel model, string userName)
        {
            if (model != null)
            {
                if (!model.UserComments.ContainsKey(userName))
                {
                    // A user with no comments entry writes nothing, locally or remotely.
                    return;
                }

                string singleUserFolder = Persistence.PersistenceUtil.GetUserFolderPath(model, userName, true);
                string commentsFile = Path.Combine(singleUserFolder, "Comments.xml");
                CommentCollection comments = model.UserComments[userName];

                // The local file is always written first. The shared copy is taken from it.
                PersistenceUtil.SerializeToJson(comments, commentsFile);

                if (model.ModelInfo.IsInCollaboration)
                {
                    string remoteUserCollaborationFolder = Persistence.PersistenceUtil.GetUserCollaborationFolderPath(model, userName, true);
                    string remoteCommentFile = Path.Combine(remoteUserCollaborationFolder, "Comments.xml");

                    PersistenceUtil.CopyFileRetry(commentsFile, remoteCommentFile);
                }
            }
        }

        /// <summary>
        /// <para>Persists a specified CustomArtifactType.</para>
        /// </summary>
        /// <param name="customArtifact">CustomArtifactType to save.</param>
        public override void PersistCurtomArtifactType(DiagramModel model, CustomArtifactType customArtifact)
        {
            if ((model != null) && (customArtifact != null))
            {
                string folder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Artifacts);

                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                string fileName = string.Format("{0}.xml", customArtifact.Id.ToString());
                string localFile = Path.Combine(folder, fileName); ;

                //Delete the old file
                if (File.Exists(localFile))
                {
                    File.Delete(localFile);
                }

                PersistenceUtil.SerializeToXml<CustomArtifactType>(customArtifact, localFile);

                string customArtifactTypesFolder;
                string remoteFile;

                //If it's in a collaboration, persist it with the custom type artifact
                if (model.ModelInfo.IsInCollaboration && !IsLoadingFromOrPersistingToPreviousVersion)
                {
                    customArtifactTypesFolder = Path.Combine(Path.Combine(Path.GetDirectoryName(model.Path),
                        Path.GetFileNameWithoutExtension(model.Path)), "PrireNorArtifacts");


                    // The shared folder is <model folder>\<model name>\PrireNorArtifacts, next to
                    // the model file.
                    remoteFile = Path.Combine(customArtifactTypesFolder, Path.GetFileName(localFile));

                    //If the local path file changed (like in a "Save As" operation), change the target folder
                    //to be the lowest
                    if (!Directory.Exists(customArtifactTypesFolder))
                    {
                        Directory.CreateDirectory(customArtifactTypesFolder);
                    }
                    
                    File.Copy(localFile, remoteFile, true);
                }
            }
        }

        /// <summary>
        /// <para>Persists a BusinessProcessDiagram.</para>
        /// </summary>
        /// <param name="diagram">BusinessProcessDiagram to persist.</param>
        public override void PersistDiagram(DiagramModel model, Collaboration diagram)
        {
            if ((model != null) && (diagram != null))
            {
                //Create our workspace folder
                string tempFolderName = Persistence.PersistenceUtil.GetNewTempFolder();

                try
                {
                    //Update modification informacion
                    bool addModification = false;
                    // The same 10-minute rule as in Persist applies, but without the HasChanged
                    // check, so every call records or extends a modification.
                    if (diagram.Modifications.Count > 0)
                    {
                        Modification lastModification =
                            diagram.Modifications[diagram.Modifications.Count - 1];

                        if (string.Compare(lastModification.UserName, UserInfo.CurrentUserName, true) == 0)
                        {
                            TimeSpan difference = DateTime.UtcNow - lastModification.Date;
                            if (difference.TotalMinutes >= 10)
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
                        Modification modification = new Modification();
                        modification.UserName = UserInfo.CurrentUserName;
                        modification.Date = DateTime.UtcNow;
                        diagram.Modifications.Add(modification);
                    }

                    diagram.ModificationDate.Add(DateTime.Now);

                    // Generates the Diagram.xml in its Diagram Folder ("{0}.xml" -> Diagram Id).
                    string diagramFile = this.GenerateDiagramFile(model, diagram, tempFolderName);
                    if (model.ModelInfo.IsInCollaboration)
                    {
						string localFolderName = Path.Combine(Path.GetDirectoryName(model.Path),
							Path.GetFileNameWithoutExtension(model.Path));

						if (!Directory.Exists(localFolderName))
						{
							Directory.CreateDirectory(localFolderName);
						}

                        // Only collaborations copy the diagram out. In a single-file model, it
                        // reaches the file only through Persist.
                        PersistenceUtil.CopyFileRetry(diagramFile, Path.Combine(localFolderName, Path.GetFileName(diagramFile)));
                        // Set that Diagram doesn't have changes
                        diagram.HasChanged = false;

                        // Persist info for diagram lock
						string diagramLockFile = Path.Combine(localFolderName, diagram.Id.ToString() + ".lock");

                        // An existing lock file is left as it is, so another user's lock survives
                        // this save.
                        if (!File.Exists(diagramLockFile))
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
                    if (Directory.Exists(tempFolderName))
                    {
                        Directory.Delete(tempFolderName, true);
                    }
                }
            }
        }

        /// <summary>
        /// <para>Persists a BusinessProcessDiagram lockinfo.</para>
        /// </summary>
        /// <param name="model">DiagramModel which would receive information (Not null).</param>
        /// <param name="diagram">BusinessProcessDiagram to persist (Not null).</param>
        public override void PersistDiagramLockInfo(DiagramModel model, Collaboration diagram)
        {
            // Lock files exist only in collaborations. Otherwise, nothing is written.
            if ((model != null) && (diagram != null) && model.ModelInfo.IsInCollaboration)
            {
                string diagramFolderLocal = Path.Combine(Path.GetDirectoryName(model.Path),
                    Path.GetFileNameWithoutExtension(model.Path));
				if (!Directory.Exists(diagramFolderLocal))
				{
					Directory.CreateDirectory(diagramFolderLocal);
				}

                string diagramLockFile = Path.Combine(diagramFolderLocal, diagram.Id.ToString() + ".lock");

                // Unlike the save paths, this always overwrites the lock file.
                using (StreamWriter writer = new StreamWriter(diagramLockFile, false))
                {
                    writer.Write(diagram.LockInfo.ToString());
                }
            }
        }

        /// <summary>
        /// <para>Serializes documentation settings to file.</para>
        /// </summary>
        /// <param name="model">Model.</param>
        public override void PersistDocumentationSettings(DiagramModel model)
        {
            if (model != null)
            {
                //Save documentation settings
                string userPreferencesFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.DefaultUser, true);
                string documentationSttinsFile = Path.Combine(userPreferencesFolder, "DocumentationSettings.xml");
                PersistenceUtil.SerializeToXml(model.DocumentationSettings, documentationSttinsFile);

                //Copy to current user ModelParticipants folder
                string modelParticipantsLocation = Persistence.PersistenceUtil.GetUserFolderPath(model, UserInfo.CurrentUserName, true);
                // The settings are also kept in the current user's own folder, which LoadModel
                // copies back over Default.
                PersistenceUtil.CopyFileRetry(documentationSttinsFile, Path.Combine(modelParticipantsLocation, "DocumentationSettings.xml"));		
		
                //Copy it to the collaboration folder
                if (model.ModelInfo.IsInCollaboration)
                {
                    string remoteUserCollaborationFolder = Persistence.PersistenceUtil.GetUserCollaborationFolderPath(model, UserInfo.CurrentUserName, true);
                    string remoteDocSettingsFile = Path.Combine(remoteUserCollaborationFolder, "DocumentationSettings.xml");

                    PersistenceUtil.CopyFileRetry(documentationSttinsFile, remoteDocSettingsFile);
                }
            }
        }

        /// <summary>
        /// <para>Persists an Extended Attribute Definition to a Local and Remote location.</para>
        /// </summary>
        /// <param name="model">Model that contains information about the attribute to persist.</param>
        /// <param name="attribute">ExtendedAttribute needed</param>
        public override void PersistExtendedAttribute(DiagramModel model, ExtendedAttribute<ElementType> attribute)
        {
            if (model != null)
            {
                if (!this.IsLoadingFromOrPersistingToPreviousVersion)
                {
                    // Needs a current user in the UserManager.
                    attribute.ModifiedBy = this.UserManager.CurrentUser.Name;
                    attribute.ModificationDate = DateTime.Now;
                }

                //Make sure the folder exists
                string tempDocFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Documentation);
                if (!Directory.Exists(tempDocFolder))
                {
                    Directory.CreateDirectory(tempDocFolder);
                }

                string localExtendedAttributeFile = Path.Combine(
					Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Documentation), 
                    string.Format("{0}.xml", attribute.Id.ToString()));

                //Delete the old file
                if (File.Exists(localExtendedAttributeFile))
                {
                    File.Delete(localExtendedAttributeFile);
                }

                PersistenceUtil.SerializeToXml(attribute, localExtendedAttributeFile);

                string extendedAttributesFolder;
                string remoteFile;

                //If it's in a collaboration, persist it with the extended attributes
                if (model.ModelInfo.IsInCollaboration && !IsLoadingFromOrPersistingToPreviousVersion)
                {
                    extendedAttributesFolder = Path.Combine(Path.Combine(Path.GetDirectoryName(model.Path),
                        Path.GetFileNameWithoutExtension(model.Path)), "Documentation");

                    remoteFile = Path.Combine(extendedAttributesFolder, Path.GetFileName(localExtendedAttributeFile));

                    //If the local path file changed (like in a "Save As" operation), change the target folder
                    //to be the lowest
                    if (!Directory.Exists(extendedAttributesFolder))
                    {
                        Directory.CreateDirectory(extendedAttributesFolder);
                    }

                    File.Copy(localExtendedAttributeFile, remoteFile, true);
                }
            }
        }

        /// <summary>
        /// <para>Persists an Extended Attribute Order to a Local and Remote location.</para>
        /// </summary>
        /// <param name="model">Model that contains information about the attribute to persist.</param>
        /// <param name="extendedAttributeOrder">Extended attribute order list</param>
        public override void PersistExtendedAttributeOrder(DiagramModel model, ExtendedAttributeOrder<ElementType> extendedAttributeOrder)
        {
            if (model != null)
            {
				//Make sure the folder exists
                string localFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Documentation);

                AttributeElementTypeItem<ElementType> elementTypeItem = extendedAttributeOrder.ElementType;

                if (!Directory.Exists(localFolder))
                {
                    Directory.CreateDirectory(localFolder);
                }

				// If element Type is CustomArtifactType, use CustomArtifactTypeId in File name, else only element type instead
                string extendedAttributeOrderFileName = elementTypeItem.ElementType == ElementType.CustomArtifactType ?
				    string.Format("{0}_{1}.order", elementTypeItem.ElementType.ToString(), elementTypeItem.CustomArtifactTypeId.Value.ToString()) :
				    string.Format("{0}.order", elementTypeItem.ElementType.ToString());

				//Presist with Extended Attributes Id's
				elementTypeItem.AttributesOrder.ExtendedAttributeIds = null;

                if (!this.IsLoadingFromOrPersistingToPreviousVersion)
                {
                    elementTypeItem.AttributesOrder.ModifiedBy = UserInfo.CurrentUserName;
                }

				string localFile = Path.Combine(localFolder, extendedAttributeOrderFileName);

                //Delete the old file
                if (File.Exists(localFile))
                {
                    File.Delete(localFile);
                }

                PersistenceUtil.SerializeToXml(elementTypeItem.AttributesOrder, localFile);

                string extendedAttributeOrdersFolder;
                string remoteFile;

                //If it's in a collaboration, persist it with the extended attributes
                if (model.ModelInfo.IsInCollaboration && !this.IsLoadingFromOrPersistingToPreviousVersion)
                {
                    extendedAttributeOrdersFolder = Path.Combine(Path.Combine(Path.GetDirectoryName(model.Path),
                        Path.GetFileNameWithoutExtension(model.Path)), "Documentation");

                    remoteFile = Path.Combine(extendedAttributeOrdersFolder, Path.GetFileName(localFile));

                    //If the local path file changed (like in a "Save As" operation), change the target folder
                    //to be the lowest
                    if (!Directory.Exists(extendedAttributeOrdersFolder))
                    {
                        Directory.CreateDirectory(extendedAttributeOrdersFolder);
                    }

                    File.Copy(localFile, remoteFile, true);
                }
            }
        }

        /// <summary>
        /// <para>Persists all Extended Attributes Definition to a Local and Remote location.</para>
        /// </summary>
        /// <param name="model">Model that contains the extended attributes.</param>
        public override void PersistExtendedAttributes(DiagramModel model)
        {
            if (model != null)
            {
                string tempDocFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Documentation);
                if (!Directory.Exists(tempDocFolder))
                {
                    Directory.CreateDirectory(tempDocFolder);
                }

                if (model.ModelInfo.IsInCollaboration && !this.IsLoadingFromOrPersistingToPreviousVersion)
                {
                    string remoteDocumentationFolder = Persistence.PersistenceUtil.GetCollaborationFolderPath(model, Providers.ModelerSpecialFolder.Documentation);
                    if (!Directory.Exists(remoteDocumentationFolder))
                    {
                        Directory.CreateDirectory(remoteDocumentationFolder);
                    }
                }

                //Persist EA Definitions
                foreach (ExtendedAttribute<ElementType> attribute in model.ExtendedAttributes.Definitions)
                {
                    // Each definition is written locally and, in a collaboration, also to the
                    // shared folder.
                    this.PersistExtendedAttribute(model, attribute);
                }

                //Persist EA Order and attributes
                foreach (AttributeElementTypeItem<ElementType> elementType in model.ExtendedAttributes.ElementTypes)
                {
                    // Element types with an empty order write no file, so an existing order file
                    // for them stays on disk.
                    if (elementType.AttributesOrder.ExtendedAttributes.Count != 0)
                    {
                        this.PersistExtendedAttributeOrder(model, elementType.AttributesOrder);
                    }
                }
            }
        }

        /// <summary>
        /// <para>Persists performers to file.</para>
        /// </summary>
        /// <param name="model">Model.</param>
        public override void PersistPerformers(DiagramModel model)
        {
            if (model != null)
            {
				string modelTempFolder = model.GetTempPath();

				if (!Directory.Exists(modelTempFolder))
				{
					Directory.CreateDirectory(modelTempFolder);
				}

				string performersFileName = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Participants);

                //Always start from scratch
                if (File.Exists(performersFileName))
                {
					File.Delete(performersFileName);
				}

                PerformerAdapter performerAdapter = new PerformerAdapter(new ElementIdAdapter());
				// Performers are converted to the XPDL participant form before serialization.
				PersistenceUtil.SerializeToXml(performerAdapter.PersistList(model.Resources), performersFileName);

				//If the model is part of a collaboration, persist the file on the ModelName folder
                if (model.ModelInfo.IsInCollaboration && !this.IsLoadingFromOrPersistingToPreviousVersion)
				{
                    string remoteFolder = Path.Combine(Path.GetDirectoryName(model.Path),
                        Path.GetFileNameWithoutExtension(model.Path));

                    if (!Directory.Exists(remoteFolder))
                    {
                        Directory.CreateDirectory(remoteFolder);
                    }

                    File.Copy(performersFileName, Persistence.PersistenceUtil.GetCollaborationFolderPath(model, Providers.ModelerSpecialFolder.Participants), true);
                }
            }
        }

        /// <summary>
        /// <para>Persist participant categories to file.</para>
        /// </summary>
        /// <param name="model">Model.</param>
        public override void PersistCategories(DiagramModel model)
        {
            if (model != null)
            {
                string modelTempFolder = model.GetTempPath();

                if (!Directory.Exists(modelTempFolder))
                {
                    Directory.CreateDirectory(modelTempFolder);
                }

                string categoriesFileName = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Categories);

                //Always start from scratch
                if (File.Exists(categoriesFileName))
                {
                    File.Delete(categoriesFileName);
                }

                PersistenceUtil.SerializeToXml(model.CommentCategories, categoriesFileName);

                //If the model is part of a collaboration, persist the file on the ModelName folder
                if (model.ModelInfo.IsInCollaboration)
                {
                    string remoteFolder = Path.Combine(Path.GetDirectoryName(model.Path),
                        Path.GetFileNameWithoutExtension(model.Path));

                    if (!Directory.Exists(remoteFolder))
                    {
                        Directory.CreateDirectory(remoteFolder);
                    }

                    File.Copy(categoriesFileName, Persistence.PersistenceUtil.GetCollaborationFolderPath(model, Providers.ModelerSpecialFolder.Categories), true);
                }
            }
        }

        /// <summary>
        /// <para>Persists user printing preferences.</para>
        /// </summary>
        /// <param name="model">The model to introduce in.</param>
        public override void PersistPrintingPreferences(DiagramModel model)
        {
            if (model != null)
            {
                //Save printing Preferences
                string userPreferencesFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.DefaultUser, true);
                string printingPreferencesFile = Path.Combine(userPreferencesFolder, "PrintingPreferences.xml");
                PersistenceUtil.SerializeToXml(model.PrintPreferences, printingPreferencesFile);

                //Copy to current user ModelParticipants folder
                string modelParticipantsLocation = Persistence.PersistenceUtil.GetUserFolderPath(model, UserInfo.CurrentUserName, true);
                // Printing preferences and header/footer images are also kept in the current
                // user's folder for later loads.
                PersistenceUtil.CopyFileRetry(printingPreferencesFile, Path.Combine(modelParticipantsLocation, "PrintingPreferences.xml"));
                PersistenceUtil.CopyFolder(Path.Combine(userPreferencesFolder, "ImagesHeaderFooter"), Path.Combine(modelParticipantsLocation, "ImagesHeaderFooter"));

                //Copy it to the collaboration folder
                if (model.ModelInfo.IsInCollaboration)
                {
                    string remoteUserCollaborationFolder = Persistence.PersistenceUtil.GetUserCollaborationFolderPath(model, UserInfo.CurrentUserName, true);
                    PersistenceUtil.CopyFileRetry(printingPreferencesFile, Path.Combine(remoteUserCollaborationFolder, "PrintingPreferences.xml"));
                    PersistenceUtil.CopyFolder(Path.Combine(userPreferencesFolder, "ImagesHeaderFooter"), Path.Combine(remoteUserCollaborationFolder, "ImagesHeaderFooter"));
                }
            }
        }

        /// <summary>
        /// <para>Persists user information.</para>
        /// </summary>
        /// <param name="model">Model to persist.</param>
        public override void PersistUserInfo(DiagramModel model)
        {
            if (model != null)
            {
                string singleUserFolder = Persistence.PersistenceUtil.GetUserFolderPath(model, UserInfo.CurrentUserName, true);
                string singleUserDataFile = Path.Combine(singleUserFolder, "UserInfo.xml");

                //Save the local version in the temp folder
                this.UserManager.SaveUserInfo(this.UserManager.CurrentUser, singleUserDataFile);

                //If in collaboration, copy the personal user data stuff to a remote location
                UserInfo currentUser;
                if (model.ModelInfo.IsInCollaboration)
                {
                    string remoteUserCollaborationFolder = Persistence.PersistenceUtil.GetUserCollaborationFolderPath(model, UserInfo.CurrentUserName, true);
                    string remoteUserDataFile = Path.Combine(remoteUserCollaborationFolder, "UserInfo.xml");

                    PersistenceUtil.CopyFileRetry(singleUserDataFile, remoteUserDataFile);
                }

                currentUser = model.Users[UserInfo.CurrentUserName];
                if (currentUser == null)
                {
                    // The current user is added to the model only when missing, so an existing
                    // entry is kept as it is.
                    model.Users.Add(this.UserManager.CurrentUser);
                }

                //Wipe out the current picture of the user
                if (!string.IsNullOrEmpty(this.UserManager.CurrentUser.PicturePath) && File.Exists(this.UserManager.CurrentUser.PicturePath))
                {
                    File.Delete(this.UserManager.CurrentUser.PicturePath);
                }

                //New temporal picture path
                this.UserManager.CurrentUser.PicturePath = Path.Combine(
                    Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.TempModelFiles),
                    string.Format("{0}.png", Guid.NewGuid().ToString())
                    );


                //Save the user Image
                PersistenceUtil.PersistBitmap(
                    this.UserManager.CurrentUser.Picture,
                    this.UserManager.CurrentUser.PicturePath);
            }
        }

        /// <summary>
        /// <para>Persists user preferences.</para>
        /// </summary>
        /// <param name="model">Model to persist.</param>
        public override void PersistUserPreferences(DiagramModel model)
        {
            if (model != null)
            {
                string modelTempFolder = Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.DefaultUser, true);

                string userPreferencesFile = Path.Combine(modelTempFolder, "UserPreferences.xml");
                PersistenceUtil.SerializeToXml(model.UserPreferences, userPreferencesFile);

                //Copy to current user ModelParticipants folder
                string modelParticipantsFolder = Persistence.PersistenceUtil.GetUserFolderPath(model, UserInfo.CurrentUserName, true);
                // Kept in the current user's own folder, so LoadModel can restore this user's
                // preferences.
                PersistenceUtil.CopyFileRetry(userPreferencesFile, Path.Combine(modelParticipantsFolder, "UserPreferences.xml"));

                if (model.ModelInfo.IsInCollaboration  && !this.IsLoadingFromOrPersistingToPreviousVersion)
                {
                    //Copy it to the collaboration folder
                    string remoteUserCollaborationFolder = Persistence.PersistenceUtil.GetUserCollaborationFolderPath(model, UserInfo.CurrentUserName, true);
                    string modelParticipantsFile = Path.Combine(remoteUserCollaborationFolder, "UserPreferences.xml");

                    PersistenceUtil.CopyFileRetry(userPreferencesFile, modelParticipantsFile);
                }
            }
        }

        /// <summary>
        /// <para>Persists a model's ModelInfo.</para>
        /// </summary>
        /// <param name="model">Model which would receive information (Not null).</param>
        public override void PersistModelInfo(DiagramModel model)
        {
			string sourceModelInfoFile = Path.Combine(model.GetTempPath(), "ModelInfo.xml");

			//Delete this just to be sure server copy is cleaned
			if (File.Exists(sourceModelInfoFile))
			{
				// The old file is deleted first, so a failed serialization leaves no outdated
				// ModelInfo behind.
				File.Delete(sourceModelInfoFile);
			}

			model.ModelInfo.ModifiedDate = DateTime.Now;
            model.ModelInfo.ModifiedVersion = "2.5.1.1";
            // The written ModelInfo always records format version 4.
            model.ModelInfo.FilePersistenceVersion = this.SupportedPersistenceVersion;


			//Always serialize it; it's cheap
			PersistenceUtil.SerializeToXml(model.ModelInfo, sourceModelInfoFile);

			//Not available in remote temporal computers
            if (model.ModelInfo.IsInCollaboration)
            {
                // In a collaboration, the model path is this ModelInfo file, so it is overwritten
                // directly.
                File.Copy(sourceModelInfoFile, model.Path, true);
            }
        }

        /// <summary>
        /// <para>Removes a BusinessProcessDiagram from the model.</para>
        /// </summary>
        /// <param name="diagramId">BusinessProcessDiagram's Id.</param>
        public override void RemoveDiagram(DiagramModel model, Guid diagramId)
        {
            if (model != null)
            {
                Collaboration bpDiagram = model.Diagrams[diagramId];
                if (bpDiagram != null)
                {
                    // Removal from the model happens even when the shared files cannot be deleted.
                    model.Diagrams.Remove(bpDiagram);
                }

                if (model.ModelInfo.IsInCollaboration)
                {
                    // Delete diagram in collaboration repository
                    string remoteDiagramFilePath = Persistence.PersistenceUtil.GetCollaborationDiagramFilePath(model, diagramId);
                    if (File.Exists(remoteDiagramFilePath))
                    {
                        File.Delete(remoteDiagramFilePath);
                    }

                    // Delete lock file in collaboration repository
                    string remoteDiagramFolder = Persistence.PersistenceUtil.GetCollaborationDiagramLockFilePath(model, diagramId);
                    // This path points to the lock file, not a folder.
                    if (File.Exists(remoteDiagramFolder)) 
                    {
                        File.Delete(remoteDiagramFolder); 
                    }
                }
            }
        }

        /// <summary>
        /// <para>Remove an extended attribute.</para>
        /// </summary>
        /// <param name="model">DiagramModel that will receive the extended attribute.</param>
        /// <param name="attributeId">Extended attribute Id.</param>
        public override void RemoveExtendedAttribute(DiagramModel model, Guid attributeId)
        {
            if (model != null)
            {
                string fileName = string.Format("{0}.xml", attributeId.ToString());

                //Local file
                string localExtendedAttributeFile = Path.Combine(
					Persistence.PersistenceUtil.GetFolderPath(model, Providers.ModelerSpecialFolder.Documentation), 
                    fileName);

                //Remove the extended attribute from the definition collections
                ExtendedAttribute<ElementType> attribute = model.ExtendedAttributes.Definitions[attributeId];
                if (attribute != null)
                {
                    // Only the definition is removed. Order lists and attribute values that
                    // reference it are left as they are.
                    model.ExtendedAttributes.Definitions.Remove(attribute);
                }

                //Delete the local file
                if (File.Exists(localExtendedAttributeFile))
                {
                    File.Delete(localExtendedAttributeFile);
                }

                //Delete the remote file
                if (model.ModelInfo.IsInCollaboration)
                {
                    string remoteExtendedAttributesFitting = Path.Combine(Path.Combine(Path.GetDirectoryName(model.Path),
                        Path.GetFileNameWithoutExtension(model.Path)), "Documentation");

                    string remoteExtendedAttributeFile = Path.Combine(remoteExtendedAttributesFitting, Path.GetFileName(localExtendedAttributeFile));

                    //If it does exist, erase it
                    if (File.Exists(remoteExtendedAttributeFile))
                    {
                        File.Delete(remoteExtendedAttributeFile);
                    }
                }
            }
        }    
        #endregion
    }
}
