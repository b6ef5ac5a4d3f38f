/*
 * Exports a process model's diagrams as documentation. It builds per-diagram documentation
 * settings, renders the diagram and subprocess images through the project manager, gets a
 * generator from a factory and passes everything to the generator's generate call. Word and PDF
 * can be exported directly through a save dialog, either for all diagrams or as a quick export of
 * the stored selection, or they can be exported through a wizard. HTML, SharePoint and Wiki go
 * through their wizard and then run generation under a progress form. The stored selection in
 * project.DocumentationSettings.SelectedDiagramsInDocumentation must be current before images are
 * gathered, because the image pass walks that list. Chosen paths, templates and connection details
 * are written back to the project settings or the preferences, and _haveChanged records
 * project-setting changes made by the wizards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PrireNor.PM.UI;
using System.IO;
using PrireNor.PM.Resources.UI;
using PrireNor.PM.Resources.UI.Controls;
using System.Windows.Forms;
using PrireNor.PM.UI.Controls.Common;
using System.Collections;
using PrireNor.PM.BusinessEntities;
using System.Drawing;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessLogic.Documentation;
using PrireNor.PM.UI.Controls.Property.Logic;
using System.Reflection;
using Messages = PrireNor.PM.Resources.UI.Messages;

namespace PrireNor.PM.UI.Logic
{
    /// <summary>
    /// Handles all document and documentation generation for the process model
    /// </summary>
    public class DocumentationManager : IDocumentationManager
    {

        #region Constructor

        /// <summary>
        /// All three collaborators are used without null checks by the export and wizard methods,
        /// so each must be non-null. The project manager renders images, the form owns dialogs and
        /// shows the cursor, and the runtime supplies preferences and the log.
        /// </summary>
        public DocumentationManager(IProjectManager projectManager, System.Windows.Forms.Form parentForm, ModelerRuntime modelerRuntime)
        {
            _projectManager = projectManager;
            _parentForm = parentForm;
            _modelerRuntime = modelerRuntime;
        }

        #endregion

        #region Methods

        #region Exports

        /// <summary>
        /// Exports all the diagrams of the current project to the Word or PDF format
        /// </summary>
        public virtual void ExportAllDocumentation(DiagramModel project, DocumentationGenerationType documentationType, bool ignoreFormat)
        {
            // Stays true unless the selected Word template file is missing. It then gates both the
            // generate call and, for Word, whether the chosen path is saved back to the project
            // settings.
            bool AuxPdfPath = true;

            try
            {
                // The wait cursor is set before any dialog opens. The finally block restores the
                // default cursor on every exit, including the early return and the case where the
                // user cancels.
                this._parentForm.Cursor = Cursors.WaitCursor;

                // The dialog is pre-filled from the stored Word or PDF path, or from the project
                // folder and name when no path is stored. See SetSaveFileDialog for the three
                // cases.
                SaveFileDialog dialog = this.CreateWordOrPDFDialog(project, documentationType);

                if (dialog == null)
                    return;

                // Get the file name to save
                if (dialog.ShowDialog(this._parentForm) == DialogResult.OK)
                {
                    
                    //Get settings
                    Dictionary<String, DiagramDocumentationSettings> documentationSettings =
                        this.GenerateAllSettings(project.Diagrams, project);

                    // Set the selected diagrams in the settings.
                    if (project.DocumentationSettings.SelectedDiagramsInDocumentation.Count>0) {
                        // A full export replaces the saved selection with every diagram of the
                        // project. Afterwards, a later quick export documents all diagrams rather
                        // than an earlier subset. The Count guard only skips Clear on an empty
                        // list.
                        project.DocumentationSettings.SelectedDiagramsInDocumentation.Clear();
                    }
                    // The keys are collaboration Id strings, produced by GenerateAllSettings, so
                    // the selection now matches the settings dictionary key for key.
                    project.DocumentationSettings.SelectedDiagramsInDocumentation.AddRange(
                        documentationSettings.Keys);
				
                    //Get images
                    Dictionary<string, RectangleF> imageBounds = new Dictionary<string, RectangleF>();
                    // GetDocumentationImages walks SelectedDiagramsInDocumentation, so the
                    // selection must be refreshed above before this call or diagrams missing from
                    // the selection would be left out.
                    Hashtable images = this.GetDocumentationImages(project,
                        null,
						documentationSettings,
                        imageBounds);

                    // The generator type follows documentationType. Its ExportPath is the file the
                    // user confirmed in the dialog, even when that path differs from the stored
                    // one.
                    DocumentationGenerator generator = this.GetDocumentationGenerator(
                        documentationType, ignoreFormat);
	                generator.ExportPath = dialog.FileName;

                    // Sets the template path
                    string startPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    // The template path is the executing assembly's folder plus "Templates" plus
                    // the user's selected template file name. For example, an assembly in C:\App
                    // with template "Report.dot" gives C:\App\Templates\Report.dot. It is written
                    // into the project settings for PDF exports too.
                    string templatePath = startPath + "\\Templates";
                    project.DocumentationSettings.WordTemplatePath = templatePath + "\\" + _modelerRuntime.Preferences.UserPrefs.SelectedWordTemplate;

                    // Only Word exports require the template to exist. A missing file shows an
                    // error but does not return, so the PDF path-saving branch below is still
                    // reachable and the Word one is gated by AuxPdfPath.
                    if ((documentationType == DocumentationGenerationType.WORD) && (!File.Exists(project.DocumentationSettings.WordTemplatePath)))
                    {
                        DialogResult messageResult = MessageBoxPrireNor.Show(this._parentForm, Messages.ExportWordTemplateNotExist,
                            CaptionStrings.PrireNorProcessModeler_Title,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);

                        AuxPdfPath = false;
                    }

                    if (AuxPdfPath)
                    {
                        // The same settings dictionary, images and bounds gathered above are
                        // handed over. The images and bounds share collaboration and subprocess Id
                        // keys.
                        generator.generate(project, documentationSettings, images, imageBounds, false);
                    }

                    // Save the visual properties for documentation
                    if (documentationType == DocumentationGenerationType.PDF)
                    {
                        // PdfPath is updated only when the chosen file differs from both the
                        // stored path and the default "<Personal folder>\<project name>.pdf". For
                        // a project named Sales, saving to the Personal folder as Sales.pdf leaves
                        // the stored path unchanged. _haveChanged is not touched here.
                        if (!(project.DocumentationSettings.PdfPath == generator.ExportPath || (String.Format("{0}\\{1}.pdf", Environment.GetFolderPath(Environment.SpecialFolder.Personal), project.Name) == generator.ExportPath)))
                        {
                            project.DocumentationSettings.PdfPath = generator.ExportPath;
                        }
                    }
                    else if (documentationType == DocumentationGenerationType.WORD)
                    {
                        // This mirrors the PDF rule with the ".doc" default. It applies only when
                        // the template existed, so a failed Word export does not overwrite the
                        // stored WordPath.
                        if (AuxPdfPath == true && (!(project.DocumentationSettings.WordPath == generator.ExportPath || (String.Format("{0}\\{1}.doc", Environment.GetFolderPath(Environment.SpecialFolder.Personal), project.Name) == generator.ExportPath))))
                        {
                            project.DocumentationSettings.WordPath = generator.ExportPath;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                
                // Exception tracking
                string message = Messages.ExportDocumentErrorMessage + "\n ";
                // For PDF the generic export prefix is dropped and only the exception text is
                // shown. For other types the prefix, a newline and the exception text are
                // combined.
                if (documentationType == DocumentationGenerationType.PDF)
                {
                    message = string.Empty;
                }

                // The exception is logged before the message box, so the full exception is
                // recorded even though the user sees only its message.
                _modelerRuntime.Log.LogException(ex);
                MessageBoxPrireNor.Show(this._parentForm,
                    message + ex.Message,
                    CaptionStrings.PrireNorProcessModeler_Title,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this._parentForm.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Exports the diagrams of the current project to the selected documentation format
        /// </summary>
        public virtual void ExportDocumentation(DiagramModel project, DocumentationGenerationType documentationType, bool ignoreFormat)
        {
            this.ShowDocumentationWizard(project, documentationType, ignoreFormat);
        }

        /// <summary>
        /// Exports the diagrams documentation with the last settings
        /// </summary>
        public virtual void QuickExportDocumentation(DiagramModel project, DocumentationGenerationType documentationType, bool ignoreFormat)
        {
            // This has the same role as in ExportAllDocumentation. It is false only when a Word
            // template is missing, and it then suppresses generation.
            bool AuxPdfPath = true;
            
            try
            {
                // The cursor is restored in finally, which also covers the early returns for
                // cancel and for an empty selection.
                this._parentForm.Cursor = Cursors.WaitCursor;
                
                // Check if the project have settings for documentation
                if(project.DocumentationSettings.SelectedDiagramsInDocumentation != null && project.DocumentationSettings.SelectedDiagramsInDocumentation.Count > 0)
                {
                    // Get DocumentationSettings
                    
                    Dictionary<String, DiagramDocumentationSettings> documentationSettings = this.GetQuickExportDocumentationSettings(project);

                    //Verify if exists documentation settings
                    bool existLinkedDiagrams = false;
                    // existLinkedDiagrams becomes true if any process setting of any selected
                    // diagram holds at least one element. The break leaves only the inner loop,
                    // but the flag never resets, so the outer loop cannot undo it.
                    foreach (KeyValuePair<String, DiagramDocumentationSettings> pair in documentationSettings)
                    {
                        DiagramDocumentationSettings TemDiagramDocumentationSettings = pair.Value;

                        if (TemDiagramDocumentationSettings.Settings.Count > 0)
                        {
                            foreach (ProcessDocSettings TemProcessDocSettings in TemDiagramDocumentationSettings.Settings)
                            {
                                //Validators linked diagrams or documentation selected
                                if (TemProcessDocSettings.Elements.Count > 0)
                                {
                                    existLinkedDiagrams = true;
                                    break;
                                }
                            }
                        }
                    }


                    // The dialog is created before the check below, so it is built even when
                    // nothing will be exported.
                    SaveFileDialog dialog = this.CreateWordOrPDFDialog(project, documentationType);

                    // When no element is selected anywhere, quick export silently does nothing. No
                    // message is shown.
                    if ((!existLinkedDiagrams) || (dialog == null))
                        return;

                    //For word and pdf in Quick menu option the save dialog
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return;

                    // Get images
                    Dictionary<string, RectangleF> imageBounds = new Dictionary<string, RectangleF>();
                    // The images are gathered before the export path is chosen. The helper returns
                    // null if a diagram image cannot be rendered, and that value is passed on to
                    // generate unchanged.
                    Hashtable images = this.GetDocumentationImages(project, 
                        null,
                        documentationSettings,
                        imageBounds);

                    // Get the documentation generator
                    DocumentationGenerator generator = this.GetDocumentationGenerator(documentationType, ignoreFormat);

                    if (documentationType == DocumentationGenerationType.WORD)
                    {
                        // When the dialog name compares equal to the stored WordPath, the stored
                        // string is used. Otherwise the dialog name is used. Either way the output
                        // goes to the file the user confirmed.
                        if (String.IsNullOrEmpty(project.DocumentationSettings.WordPath) ||
                            dialog.FileName.CompareTo(project.DocumentationSettings.WordPath) != 0)
                        {
                            generator.ExportPath = dialog.FileName;
                        }
                        else
                        {
                            generator.ExportPath = project.DocumentationSettings.WordPath;
                        }
                    }
                    else if (documentationType == DocumentationGenerationType.PDF)
                    {
                        if (String.IsNullOrEmpty(project.DocumentationSettings.PdfPath) ||
                            dialog.FileName.CompareTo(project.DocumentationSettings.WordPath) != 0)
                        {
                            generator.ExportPath = dialog.FileName;
                        }
                        else
                        {
                            generator.ExportPath = project.DocumentationSettings.PdfPath;
                        }
                    }

                    // Sets the template path
                    string startPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    string templatePath = startPath + "\\Templates";
                    // As in the full export, the template path is rebuilt from the assembly folder
                    // and the user preference on every quick export and stored in the project
                    // settings.
                    project.DocumentationSettings.WordTemplatePath = templatePath + "\\" + _modelerRuntime.Preferences.UserPrefs.SelectedWordTemplate;

                    if((documentationType == DocumentationGenerationType.WORD) && (!File.Exists(project.DocumentationSettings.WordTemplatePath)))
                    {
                        DialogResult messageResult = MessageBoxPrireNor.Show(this._parentForm, Messages.ExportWordTemplateNotExist,
                            CaptionStrings.PrireNorProcessModeler_Title,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);

                        AuxPdfPath = false;
                    }

                    if (AuxPdfPath)
                    {
                        // Unlike ExportAllDocumentation, quick export never writes the chosen path
                        // back to WordPath or PdfPath.
                        generator.generate(project, documentationSettings, images, imageBounds, false);
                    }
                }
                else
                {
                    // With no stored selection there is nothing to reuse, so the wizard-based
                    // export runs instead and lets the user pick diagrams.
                    this.ExportDocumentation(project, documentationType, ignoreFormat);
                }
            }
            catch(Exception ex)
            {
                _modelerRuntime.Log.LogException(ex);
                // The user sees only the generic error message here. The exception's own text goes
                // only to the log.
                MessageBoxPrireNor.Show(this._parentForm, Messages.ExportDocumentErrorMessage,
                    CaptionStrings.PrireNorProcessModeler_Title,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this._parentForm.Cursor = Cursors.Default;
            }
        }

        #endregion

        /// <summary>
        /// Check if the user select an image to put it in the documentation
        /// </summary>
        protected bool MustGenerateDocumentation(DiagramModel model, Dictionary<String, DiagramDocumentationSettings> documentationSettings)
        {
            // A null dictionary skips everything and yields false. Otherwise every wizard entry is
            // merged into the model's stored settings first, so the wizard's choices persist even
            // when this method returns false.
            if (documentationSettings != null)
            {
                // Check if the user modified the image configurations
                foreach (KeyValuePair<String, DiagramDocumentationSettings> pair in documentationSettings)
                {
                    // Add or replace the documentation settings.
                    DocumentationUtil.AddOrReplaceDocumentationSettings(pair.Value, model.DocumentationSettings);
                }

                // The element scan runs only when the model's stored settings list is non-empty
                // after the merge. An empty list yields false.
                if (model.DocumentationSettings.DiagramDocumentationSettings.Count > 0 && model != null && documentationSettings != null)
                {
                    //Verify if exists documentation settings
                    bool existLinkedDiagrams = false;
                    // Only the wizard's dictionary is scanned, not the merged stored settings, so
                    // the answer reflects the current wizard choice.
                    foreach (KeyValuePair<String, DiagramDocumentationSettings> pair in documentationSettings)
                    {
                        // Check the linked diagrams
                        DiagramDocumentationSettings tmpDiagramDocumentationSettings = pair.Value;

                        if (tmpDiagramDocumentationSettings.Settings.Count > 0)
                        {
                            foreach (ProcessDocSettings tmpProcessDocSettings in
                                tmpDiagramDocumentationSettings.Settings)
                            {
                                //Validators linked diagrams or documentation selected
                                if (tmpProcessDocSettings.Elements.Count > 0)
                                {
                                    existLinkedDiagrams = true;
                                    break;
                                }
                            }
                        }
                    }
                    // True means at least one process or subprocess entry has an element to
                    // document. Entries with no elements alone do not trigger generation.
                    return existLinkedDiagrams;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the images of the diagrams and subprocesses to put in the documentation
        /// </summary>
        protected virtual Hashtable GetDocumentationImages(DiagramModel project,
            IProgressTracker progressTracker,
            Dictionary<String, DiagramDocumentationSettings> documentationSettings,
            Dictionary<string, RectangleF> imageBounds)
        {
            // Maps collaboration or subprocess Id strings to rendered images. imageBounds receives
            // the bounds under the same keys. Its Add throws on a key already present, so callers
            // must pass an empty dictionary.
            Hashtable images = new Hashtable();

            // Iterates the project's stored selection, not the dictionary keys, so selected keys
            // missing from documentationSettings are skipped.
            foreach (string key in project.DocumentationSettings.SelectedDiagramsInDocumentation)
            {
                // Selected keys that are absent from the settings, or whose value is null, are
                // skipped without error.
                if (documentationSettings.ContainsKey(key) && documentationSettings[key] != null)
                {
                    DiagramDocumentationSettings diagramDocSettings = documentationSettings[key];

                    // The explicit cast throws InvalidCastException if Element holds a
                    // non-Collaboration object. GetQuickExportDocumentationSettings and
                    // GenerateAllSettings both set it to the diagram.
                    Collaboration collaboration = (Collaboration)diagramDocSettings.Element;
                    if (collaboration != null)
                    {
                        // Each collaboration is rendered only once, even if its key appears twice
                        // in the selection.
                        if (!images.ContainsKey(collaboration.Id.ToString()))
                        {
                            // Get the collaboration diagram
                            RectangleF bounds = new RectangleF();
                            // bounds is filled by the project manager through ref and stored
                            // alongside the image.
                            Image image = this._projectManager.GetProcessImage(collaboration.Id, ref bounds, true);

                            if (image == null)
                            {
                                // A single unrenderable diagram aborts the whole pass and discards
                                // the images already collected. GenerateDocumentation then skips
                                // generation, while the direct Word and PDF paths pass the null
                                // on.
                                return null;
                            }

                            images.Add(collaboration.Id.ToString(), image);
                            imageBounds.Add(collaboration.Id.ToString(), bounds);

                            // Each rendered image advances the tracker by one step, matching the
                            // image part of GetDocumentationProgressCount.
                            if (progressTracker != null)
                                progressTracker.Value += 1;

                            // Get child images
                            foreach(ProcessDocSettings processDocSettings in diagramDocSettings.Settings)
                            {
                                // Only entries whose Process is a SubProcess produce a child
                                // image. Participant entries are covered by the collaboration
                                // image above.
                                SubProcess subProcess = processDocSettings.Process as SubProcess;

                                if (subProcess != null)
                                {
                                    if (!images.ContainsKey(subProcess.Id.ToString()))
                                    {
                                        RectangleF childBounds = new RectangleF();
                                        // The child is rendered in the context of its parent
                                        // collaboration's Id and stored under the subprocess's own
                                        // Id.
                                        Image childImage = this._projectManager.GetProcessImage(collaboration.Id,
                                            subProcess,
                                            ref childBounds,
                                            true);

                                        if (image == null)
                                        {
                                            return null;
                                        }

                                        // The subprocess Id key lets the generator match the image
                                        // to the ProcessDocSettings entry whose Process is this
                                        // subprocess.
                                        images.Add(subProcess.Id.ToString(), childImage);
                                        imageBounds.Add(subProcess.Id.ToString(), childBounds);

                                        if (progressTracker != null)
                                            progressTracker.Value += 1;
                                    }
                                }
                            }
                        }
                    }
                }   
            }

            return images;
        }

        /// <summary>
        /// Gets the number of steps done to create the documentation
        /// </summary>
        protected int GetDocumentationProgressCount(DiagramModel project, Dictionary<String, DiagramDocumentationSettings> documentationSettings)
        {
            // The progress maximum is the number of diagrams, plus their subprocesses, plus one
            // step per process entry, plus one per element. For example, 2 diagrams with 3
            // subprocesses and 4 entries holding 10 elements give 2+3+4+10=19. Diagrams are
            // counted across the whole project, while images are rendered only for selected ones.
            int total = 0;

            // initial diagram images
            total += project.Diagrams.Count;

            // Need to add an image progress step for every diagram with associated child diagrams
            foreach (Collaboration colaboration in project.Diagrams)
            {
                // This uses the same subprocess query as GenerateAllSettings, so each subprocess
                // that gets a settings entry is also counted here.
                List<SubProcess> subProcesses = BPMN20ModelUtil.GetSubProcesses(colaboration, true);
                total += subProcesses.Count;
            }

            // generating steps
            foreach(DiagramDocumentationSettings diagramDoc in documentationSettings.Values)
            {
                // One step per process entry plus one per element. This assumes the generator
                // advances the tracker at that granularity.
                total += diagramDoc.Settings.Count;
                foreach(ProcessDocSettings processDocSettings in diagramDoc.Settings)
                {
                    total += processDocSettings.Elements.Count;
                }
            }
            
            return total;
        }

        #region Create Wizards

        /// <summary>
        /// Creates the html documentation wizard
        /// </summary>
        protected virtual Controls.Property.Wizards.Html.FrmHtmlWizard CreateHtmlWizard(DiagramModel project)
        {
            // The wizard receives this manager so that it can call back into it, plus the
            // project's diagrams and current selection. ShowHtmlWizard later replaces the
            // project's selection with the wizard's.
            return new Controls.Property.Wizards.Html.FrmHtmlWizard(this)
            {
                DiagramModel = project,
                DiagramCollection = project.Diagrams,
                SelectedDiagrams = project.DocumentationSettings.SelectedDiagramsInDocumentation
            };
        }

        /// <summary>
        /// Creates the SharePoint documentation wizard
        /// </summary>
        protected virtual PrireNor.PM.UI.Controls.Property.Wizards.SharePoint.FrmSharePointWizard CreateSharepointWizard(DiagramModel project)
        {
            // Server, user and document library are preloaded from the application preferences.
            // The password is not stored in the preferences and must be typed into the wizard each
            // time.
            return new PrireNor.PM.UI.Controls.Property.Wizards.SharePoint.FrmSharePointWizard(this)
            {
                DiagramModel = project,
                DiagramCollection = project.Diagrams,
                SelectedDiagrams = project.DocumentationSettings.SelectedDiagramsInDocumentation,
                Server = _modelerRuntime.Preferences.AppPrefs.SharePointServer,
                User = _modelerRuntime.Preferences.AppPrefs.SharePointUser,
                DocumentLibrary = _modelerRuntime.Preferences.AppPrefs.SharePointDocLibrary,
            };
        }

        /// <summary>
        /// Creates the Wiki documentation wizard
        /// </summary>
        protected virtual PrireNor.PM.UI.Controls.Property.Wizards.Wiki.FrmWikiWizard CreateWikiWizard(DiagramModel project)
        {
            // Server and user come from the application preferences. As with SharePoint, the
            // password, namespace and category come only from the wizard.
            return new PrireNor.PM.UI.Controls.Property.Wizards.Wiki.FrmWikiWizard(this)
            {
                DiagramModel = project,
                DiagramCollection = project.Diagrams,
                SelectedDiagrams = project.DocumentationSettings.SelectedDiagramsInDocumentation,
                Server = _modelerRuntime.Preferences.AppPrefs.WikiServer,
                User = _modelerRuntime.Preferences.AppPrefs.WikiUser
            };
        }

        /// <summary>
        /// Creates the Word and PDF documentation wizard
        /// </summary>
        protected virtual Controls.Property.Wizards.FrmDocumentation CreateWordAndPDFWizard(DiagramModel project,
            DocumentationGenerationType documentationType)
        {
            // A fixed, non-maximizable dialog preloaded with the stored diagram orientation. The
            // caller sets title, filter, file name and template afterwards.
            return new Controls.Property.Wizards.FrmDocumentation(this, documentationType)
            {
                MaximizeBox = false,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                DiagramModel = project,
                DiagramCollection = project.Diagrams,
                SelectedDiagrams = project.DocumentationSettings.SelectedDiagramsInDocumentation,
                DiagramOrientation = project.DocumentationSettings.DiagramOrientation
            };
        }

        #endregion

        /// <summary>
        /// Gets the correct documentation generator
        /// </summary>
        protected virtual DocumentationGenerator GetDocumentationGenerator(DocumentationGenerationType documentationType, bool ignoreFormat)
        {
            // A new factory is made per call. The generator's concrete type follows
            // documentationType and it receives the parent form and the ignoreFormat flag.
            DocumentationGeneratorFactory factory = new DocumentationGeneratorFactory();

            DocumentationGenerator generator = factory.createDocumentationGenerator(documentationType, this._parentForm, ignoreFormat);

            return generator;
        }

        /// <summary>
        /// Gets the documentation settings for the documentation quick export
        /// </summary>
        protected virtual Dictionary<String, DiagramDocumentationSettings> GetQuickExportDocumentationSettings(DiagramModel model)
        {
            // Create the collection to generate the documentation
            CollaborationCollection selectedDiagrams = new CollaborationCollection();
            // Stored selection strings are parsed as Guids. A malformed entry makes new Guid throw
            // FormatException, which the quick export's handler logs and reports.
            foreach (string selectedDiagram in model.DocumentationSettings.SelectedDiagramsInDocumentation)
            {
                // A selected diagram that the indexer returns as null is skipped, so deleted
                // diagrams drop out of the quick export.
                Collaboration collaboration = model.Diagrams[new Guid(selectedDiagram)];
                if (collaboration != null)
                    selectedDiagrams.Add(collaboration);
            }

            Dictionary<String, DiagramDocumentationSettings> documentationSettings = new Dictionary<string, DiagramDocumentationSettings>();
            foreach (Collaboration diagram in selectedDiagrams)
            {
                DiagramDocumentationSettings collaborationSettings = new DiagramDocumentationSettings();
                // Settings are looked up from the project's stored settings by diagram Id. Element
                // is then set to the diagram because GetDocumentationImages casts it to
                // Collaboration.
                collaborationSettings = DocumentationUtil.GetDocumentationSettings(model, diagram.Id.ToString(), model.DocumentationSettings);
                collaborationSettings.Element = diagram;

                // Duplicate entries in the selection keep only their first settings object.
                if (!documentationSettings.ContainsKey(diagram.Id.ToString()))
                {
                    documentationSettings.Add(diagram.Id.ToString(), collaborationSettings);
                }
            }

            return documentationSettings;
        }

        /// <summary>
        /// Generates the documentation
        /// </summary>
        protected void GenerateDocumentation(DiagramModel project,
            DocumentationGenerator generator,
            Dictionary<String, DiagramDocumentationSettings> documentationSettings)
        {
            // Show progress form            
            using (ProgressForm progressForm = new ProgressForm())
            {
                progressForm.Minimun = 0;
                // The maximum is computed before the dialog opens. GetDocumentationImages and the
                // generator advance the shared tracker toward it.
                progressForm.Maximun = this.GetDocumentationProgressCount(project, documentationSettings);
                progressForm.ProgressText = Resources.Documentation.Generation.Messages.CreatingFiles;

                // The delegate captures project, generator and settings. Images are gathered
                // inside it, so rendering counts toward the same progress bar as generation.
                progressForm.ProcessMethod = delegate(IProgressTracker tracker)
                {
                    // Get images
                    Dictionary<string, RectangleF> imageBounds = new Dictionary<string,RectangleF>();
                    Hashtable images = this.GetDocumentationImages(project,
                        tracker,
						documentationSettings,
                        imageBounds);

                    // A null result means some diagram image failed to render. Generation is
                    // skipped and nothing is reported to the user from this branch.
                    if (images != null)
                    {
                        generator.ProgressTracker = tracker;
                        // Only progress-form generation receives the logo manager. The direct Word
                        // and PDF paths never assign DocLogoManager on their generators.
                        generator.DocLogoManager = this._docLogoManager;

                        generator.generate(project, documentationSettings, images, imageBounds, false);
                    }
                };

                // This runs ProcessMethod and returns when it ends. Failures are read from Failed
                // and Exception afterwards rather than being caught here.
                progressForm.ShowDialog();

                //Exception tracking
                if (progressForm.Failed && progressForm.Exception != null)
                {
                    // Only a failure that carries an exception is logged and shown, with the
                    // exception's own message.
                    _modelerRuntime.Log.LogException(progressForm.Exception);
                    MessageBoxPrireNor.Show(this._parentForm,
                        progressForm.Exception.Message,
                        CaptionStrings.PrireNorProcessModeler_Title,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
        }

        /// <summary>
        /// Displays the documentation wizard
        /// </summary>
        protected void ShowDocumentationWizard(DiagramModel project, DocumentationGenerationType documentationType, bool ignoreFormat)
        {
            try
            {
                // Word and PDF share one wizard, and the type is passed through. Any other type
                // does nothing and returns quietly.
                switch (documentationType)
                {
                    case DocumentationGenerationType.Wiki:
                        this.ShowWikiWizard(project, ignoreFormat);
                        break;
                    case DocumentationGenerationType.Sharepoint:
                        this.ShowSharepointWizard(project, ignoreFormat);
                        break;
                    case DocumentationGenerationType.HTML:
                        this.ShowHtmlWizard(project, ignoreFormat);
                        break;
                    case DocumentationGenerationType.WORD:
                    case DocumentationGenerationType.PDF:
                        this.ShowWordAndPdfWizard(project, documentationType, ignoreFormat);
                        break;
                    default:
                        break;
                }

                
            }
            catch (Exception ex)
            {
                // This catches errors from every wizard, including the exception
                // ShowWordAndPdfWizard rethrows with its prefixed message. The result is logged
                // and shown to the user.
                _modelerRuntime.Log.LogException(ex);
                MessageBoxPrireNor.Show(this._parentForm, ex.Message,
                        CaptionStrings.PrireNorProcessModeler_Title,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Each wizard sets the wait cursor only after OK. This resets it whether the
                // wizard was cancelled, succeeded or failed.
                this._parentForm.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Shows the html documentation wizard
        /// </summary>
        protected void ShowHtmlWizard(DiagramModel project, bool ignoreFormat)
        {
            Controls.Property.Wizards.Html.FrmHtmlWizard wizard = this.CreateHtmlWizard(project);

            // Set the initial diagram path
            project.DocumentationSettings.ChangeDocumentationSettings = false;
            // The default output is the project's folder, or the Personal folder for an unsaved
            // project, joined with the project name. For example, a project at C:\Models\Sales.pm
            // named Sales gives C:\Models\Sales.
            string diagramPath = "";
            if (String.IsNullOrEmpty(project.Path))
            {
                diagramPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            else
            {
                diagramPath = Path.GetDirectoryName(project.Path);
            }
            diagramPath = diagramPath + Path.DirectorySeparatorChar + project.Name;

            // A stored HtmlPath takes precedence over the computed default, so the last export
            // location is reused.
            if (String.IsNullOrEmpty(project.DocumentationSettings.HtmlPath))
            {
                wizard.ExportPath = diagramPath;
            }
            else
            {
                wizard.ExportPath = project.DocumentationSettings.HtmlPath;
            }
            
            if (wizard.ShowDialog() == DialogResult.OK)
            {
                this._parentForm.Cursor = Cursors.WaitCursor;

                // Save the export path
                if (project.DocumentationSettings.HtmlPath != wizard.ExportPath)
                {
                    // HtmlPath is saved before generation because the generator's ExportPath is
                    // read back from it below.
                    project.DocumentationSettings.HtmlPath = wizard.ExportPath;
                    this._haveChanged = true;
                }

                // Get documentation settings from the wizard
                Dictionary<String, DiagramDocumentationSettings> documentationSettings =
                    wizard.DocumentationSettings;

                // Check if the diagram must be generated
                bool generateDiagram = this.MustGenerateDocumentation(project, documentationSettings);

                // Set the selected diagrams in the wizard
                project.DocumentationSettings.SelectedDiagramsInDocumentation = wizard.SelectedDiagrams;

                //Exists documentation settings
                if (generateDiagram)
                {
                    // The selection was replaced with the wizard's just above.
                    // GenerateDocumentation's image pass walks that list, so it must be set before
                    // this call.
                    DocumentationGenerator generator =
                        this.GetDocumentationGenerator(DocumentationGenerationType.HTML, ignoreFormat);
                    generator.ExportPath = project.DocumentationSettings.HtmlPath;

                    this.GenerateDocumentation(project, generator, documentationSettings);
                }
            }

            // The flag was reset to false before the wizard opened. A true value here was
            // therefore set during this wizard session, and it marks the project as changed.
            if (project.DocumentationSettings.ChangeDocumentationSettings)
            {
                this._haveChanged = true;
            }
        }

        /// <summary>
        /// Shows the SharePoint documentation wizard
        /// </summary>
        protected void ShowSharepointWizard(DiagramModel project, bool ignoreFormat)
        {
            PrireNor.PM.UI.Controls.Property.Wizards.SharePoint.FrmSharePointWizard wizard = this.CreateSharepointWizard(project);

            // The flag is reset so that the check after the wizard only reflects changes made
            // while it was open.
            project.DocumentationSettings.ChangeDocumentationSettings = false;
            if (wizard.ShowDialog() == DialogResult.OK)
            {
                this._parentForm.Cursor = Cursors.WaitCursor;

                // Save the connection preferences
                _modelerRuntime.Preferences.AppPrefs.SharePointServer = wizard.Server;
                // Connection details are saved to the application preferences before generation.
                // They are saved whenever OK is pressed, even if nothing ends up being generated.
                _modelerRuntime.Preferences.AppPrefs.SharePointUser = wizard.User;
                _modelerRuntime.Preferences.AppPrefs.SharePointDocLibrary = wizard.DocumentLibrary;

                // Get documentation settings from the wizard
                Dictionary<String, DiagramDocumentationSettings> documentationSettings =
                    wizard.DocumentationSettings;

                // Check if the diagram must be generated
                bool generateDiagram = this.MustGenerateDocumentation(project, documentationSettings);

                // Set the selected diagrams in the wizard
                project.DocumentationSettings.SelectedDiagramsInDocumentation = wizard.SelectedDiagrams;

                if (generateDiagram)
                {
                    DocumentationGenerator generator =
                        this.GetDocumentationGenerator(DocumentationGenerationType.Sharepoint, ignoreFormat);
                    // Server and user are read back from the preferences just written, so they
                    // match the wizard input. Password and library come straight from the wizard.
                    generator.Server = _modelerRuntime.Preferences.AppPrefs.SharePointServer;
                    generator.User = _modelerRuntime.Preferences.AppPrefs.SharePointUser;
                    generator.Password = wizard.Password;
                    generator.DocLibrary = wizard.DocumentLibrary;

                    this.GenerateDocumentation(project, generator, documentationSettings);
                }
            }

            if (project.DocumentationSettings.ChangeDocumentationSettings)
            {
                this._haveChanged = true;
            }
        }

        /// <summary>
        /// Shows the Wiki documentation wizard
        /// </summary>
        protected void ShowWikiWizard(DiagramModel project, bool ignoreFormat)
        {
            PrireNor.PM.UI.Controls.Property.Wizards.Wiki.FrmWikiWizard wizard = this.CreateWikiWizard(project);

            project.DocumentationSettings.ChangeDocumentationSettings = false;
            if (wizard.ShowDialog() == DialogResult.OK)
            {
                this._parentForm.Cursor = Cursors.WaitCursor;
                // Save the connection preferences
                _modelerRuntime.Preferences.AppPrefs.WikiServer = wizard.Server;
                // As with SharePoint, the server and user persist in the application preferences
                // after OK, while the password does not.
                _modelerRuntime.Preferences.AppPrefs.WikiUser = wizard.User;

                // Get documentation settings from the wizard
                Dictionary<String, DiagramDocumentationSettings> documentationSettings =
                    wizard.DocumentationSettings;

                // Check if the diagram must be generated
                bool generateDiagram = this.MustGenerateDocumentation(project, documentationSettings);

                // Set the selected diagrams in the wizard
                project.DocumentationSettings.SelectedDiagramsInDocumentation = wizard.SelectedDiagrams;

                if (generateDiagram)
                {
                    DocumentationGenerator generator =
                        this.GetDocumentationGenerator(DocumentationGenerationType.Wiki, ignoreFormat);
                    // Namespace and category are taken only from the wizard and are not stored
                    // anywhere for the next session.
                    generator.Server = _modelerRuntime.Preferences.AppPrefs.WikiServer;
                    generator.User = _modelerRuntime.Preferences.AppPrefs.WikiUser;
                    generator.Password = wizard.Password;
                    generator.Namespace = wizard.Namespace;
                    generator.Category = wizard.Category;

                    this.GenerateDocumentation(project, generator, documentationSettings);
                }
            }

            if (project.DocumentationSettings.ChangeDocumentationSettings)
            {
                this._haveChanged = true;
            }
        }

        /// <summary>
        /// Show the Word or PDF documentation wizard
        /// </summary>
        protected void ShowWordAndPdfWizard(DiagramModel project, DocumentationGenerationType documentationType, bool ignoreFormat)
        {
            try
            {
                Controls.Property.Wizards.FrmDocumentation wizard = this.CreateWordAndPDFWizard(project, documentationType);

                // Set the initial diagram path
                project.DocumentationSettings.ChangeDocumentationSettings = false;
                // This is the same default base path as the HTML wizard. The extension is added
                // per format below, for example C:\Models\Sales.pdf or C:\Models\Sales.doc.
                string diagramPath = "";
                if (String.IsNullOrEmpty(project.Path))
                {
                    diagramPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                else
                {
                    diagramPath = Path.GetDirectoryName(project.Path);
                }
                diagramPath = diagramPath + Path.DirectorySeparatorChar + project.Name;

                // Generate the default path
                if (documentationType == DocumentationGenerationType.PDF)
                {
                    wizard.Text = CaptionStrings.ExportToPdf;
                    wizard.FileExtension = Messages.PdfFileOnlyDialogFilter;

                    // The stored PdfPath wins. The default is built only when no path is stored.
                    string path = project.DocumentationSettings.PdfPath;
                    if (String.IsNullOrEmpty(path))
                    {
                        path = diagramPath + ".pdf";
                    }

                    wizard.FileName = path;
                }
                else if (documentationType == DocumentationGenerationType.WORD)
                {
                    wizard.Text = CaptionStrings.ExportToWord;
                    wizard.FileExtension = Messages.WordFileOnlyDialogFilter;
                    // The wizard starts on the user's current template choice, which is compared
                    // again after OK.
                    wizard.SelectedWordTemplate = _modelerRuntime.Preferences.UserPrefs.SelectedWordTemplate;

                    string path = project.DocumentationSettings.WordPath;
                    if (String.IsNullOrEmpty(path))
                    {
                        path = diagramPath + ".doc";
                    }

                    wizard.FileName = path;
                }

                if (wizard.ShowDialog() == DialogResult.OK)
                {
                    this._parentForm.Cursor = Cursors.WaitCursor;

                    if (documentationType == DocumentationGenerationType.WORD)
                    {
                        // Check if documentation path changed
                        if (String.Compare(project.DocumentationSettings.WordPath, wizard.FileName) != 0 ||
                            String.Compare(project.DocumentationSettings.WordTemplatePath, wizard.WordTemplatePath) != 0 ||
                            String.Compare(project.DocumentationSettings.DiagramOrientation, wizard.DiagramOrientation) != 0)
                        {
                            project.DocumentationSettings.WordPath = wizard.FileName;
                            project.DocumentationSettings.WordTemplatePath = wizard.WordTemplatePath;
                            project.DocumentationSettings.DiagramOrientation = wizard.DiagramOrientation;
                            this._haveChanged = true;
                        }

                        // The template choice is a user preference rather than a project setting,
                        // so changing it does not set _haveChanged.
                        if (String.Compare(_modelerRuntime.Preferences.UserPrefs.SelectedWordTemplate, wizard.SelectedWordTemplate) != 0)
                        {
                            _modelerRuntime.Preferences.UserPrefs.SelectedWordTemplate = wizard.SelectedWordTemplate;
                        }
                    }
                    else if (documentationType == DocumentationGenerationType.PDF)
                    {
                        // Check if documentation path changed
                        if (project.DocumentationSettings.PdfPath != wizard.FileName ||
                            String.Compare(project.DocumentationSettings.DiagramOrientation, wizard.DiagramOrientation) != 0)
                        {
                            project.DocumentationSettings.PdfPath = wizard.FileName;
                            project.DocumentationSettings.DiagramOrientation = wizard.DiagramOrientation;
                            this._haveChanged = true;
                        }
                    }

                    // Get documentation settings from the wizard
                    Dictionary<String, DiagramDocumentationSettings> documentationSettings =
                        wizard.DocumentationSettings;

                    // Check if the diagram must be generated
                    bool generateDiagram = this.MustGenerateDocumentation(project, documentationSettings);

                    // Set the selected diagrams in the wizard
                    project.DocumentationSettings.SelectedDiagramsInDocumentation = wizard.SelectedDiagrams;

                    if (generateDiagram)
                    {
                        // Word and PDF generate directly, without a progress form or logo manager.
                        // A null image table from a failed render is passed to the generator as
                        // is.
                        DocumentationGenerator generator = this.GetDocumentationGenerator(documentationType, ignoreFormat);

                        Dictionary<string, RectangleF> imageBounds = new Dictionary<string, RectangleF>();
                        Hashtable images = this.GetDocumentationImages(project,
                            null,
                            documentationSettings,
                            imageBounds);

                        if (documentationType == DocumentationGenerationType.WORD)
                        {
                            // The export path comes from the settings just saved from the wizard,
                            // so it is the file name the user confirmed.
                            generator.ExportPath = project.DocumentationSettings.WordPath;
                        }
                        else if (documentationType == DocumentationGenerationType.PDF)
                        {
                            generator.ExportPath = project.DocumentationSettings.PdfPath;
                        }

                        generator.generate(project, documentationSettings, images, imageBounds, false);
                    }
                }

                // Reached whether or not OK was pressed, so settings changes made inside a
                // cancelled wizard still mark the project.
                if (project.DocumentationSettings.ChangeDocumentationSettings)
                {
                    this._haveChanged = true;
                }

            }
            catch (Exception ex)
            {
                // A new Exception is built from a prefix plus the original message. For PDF the
                // prefix is empty. The original exception's type and stack trace are not carried
                // over, and ShowDocumentationWizard shows only this combined message.
                string message = Messages.ExportDocumentErrorMessage + "\n ";
                if (documentationType == DocumentationGenerationType.PDF)
                {
                    message =  string.Empty;
                }
                Exception excep = new Exception(message + ex.Message);

                throw excep;
            }
        }

        /// <summary>
        /// Method that create a dialog to save the PDF and Doc files
        /// </summary>
        private SaveFileDialog CreateWordOrPDFDialog(DiagramModel project, DocumentationGenerationType documentationType)
        {
            // A new dialog is created on each call. For types other than Word and PDF it is
            // returned with no path or filter set.
            SaveFileDialog dialog = new SaveFileDialog();
            if (documentationType == DocumentationGenerationType.WORD)
            {
                SetSaveFileDialog(dialog, project.DocumentationSettings.WordPath, project.Path, project.Name, Messages.WordFileOnlyDialogFilter);
            }
            else if (documentationType == DocumentationGenerationType.PDF)
            {
                SetSaveFileDialog(dialog, project.DocumentationSettings.PdfPath, project.Path, project.Name, Messages.PdfFileDialogFilter);
            }
            return dialog;
        }

        private void SetSaveFileDialog(SaveFileDialog dialog, string preferencesPath, string projectPath, string projectName, string dialogFilter)
        {
            // The extension is chosen by comparing the filter string. Only PdfFileDialogFilter
            // yields "pdf", and every other filter yields "doc".
            string docExt = "doc";
            if (dialogFilter == Messages.PdfFileDialogFilter)
            {
                docExt = "pdf";
            }

            // There are three cases. A stored path supplies both folder and file name. With no
            // stored path and an unsaved project, the Personal folder is used with "<name>.<ext>",
            // for example Sales.pdf. For a saved project, its folder is used with the bare project
            // name and no extension.
            if (String.IsNullOrEmpty(preferencesPath))
            {
                if (String.IsNullOrEmpty(projectPath))
                {
                    dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    dialog.FileName = String.Format("{0}." + docExt, projectName);
                }
                else
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(projectPath);
                    dialog.FileName = projectName;
                }
            }
            else
            {
                dialog.InitialDirectory = Path.GetDirectoryName(preferencesPath);
                dialog.FileName = Path.GetFileName(preferencesPath);
            }

            dialog.Filter = dialogFilter;
        }

        /// <summary>
        /// Generate the diagram documentation settings
        /// </summary>
        public virtual Dictionary<String, DiagramDocumentationSettings> GenerateAllSettings(
            CollaborationCollection diagrams, DiagramModel project)
        {
            // The result is keyed by collaboration Id string. If the same collaboration appears
            // twice in the collection, Add throws ArgumentException.
            Dictionary<String, DiagramDocumentationSettings> documentationSettings = new Dictionary<string, DiagramDocumentationSettings>();

            foreach (Collaboration collaboration in diagrams)
            {
                DiagramDocumentationSettings collaborationSettings = new DiagramDocumentationSettings();
                collaborationSettings.Element = collaboration;

                foreach (Participant participant in collaboration.Participants)
                {
                    ProcessDocSettings processDocSettings = new ProcessDocSettings();

                    // Add the elements of the process on this diagram
                    foreach (GraphicalElementBase element in participant.Process.GraphicalElements)
                    {
                        // Free text, figures, top-level subprocess shapes and connecting objects
                        // are left out. Only the remaining graphical elements are listed for
                        // documentation.
                        if (element.ElementType != ElementType.DiagramText &&
                            element.ElementType != ElementType.DiagramFigure &&
                            element.ElementType != ElementType.TopLevelSubProcessCollapsed &&
                            element.ElementType != ElementType.TopLevelSubProcessExpanded &&
                            !(element is IConnectingObject))
                        {
                            processDocSettings.Elements.Add(element);
                        }
                    }

                    // Add the lanes of the process in this diagram
                    if (participant.Process.LaneSets.Count > 0)
                    {
                        // Only the first lane set's lanes are added. Lanes of any further lane
                        // sets are not documented.
                        foreach (Lane lane in participant.Process.LaneSets[0].Lanes)
                        {
                            processDocSettings.Elements.Add(lane);
                        }
                    }

                    // Milestones belong to the participant rather than the process, so they are
                    // added from the participant.
                    foreach (Milestone milestone in participant.Milestones)
                    {
                        processDocSettings.Elements.Add(milestone);
                    }

                    // A main participant with nothing to document is omitted. Other participants
                    // are kept even when they have no elements.
                    if (!participant.IsMainParticipant || processDocSettings.Elements.Count != 0)
                    {
                        processDocSettings.Process = participant;
                        collaborationSettings.Settings.Add(processDocSettings);
                    }
                }

                // Generate the initial global settings for the subprocess elements
                List<SubProcess> subProcesses = BPMN20ModelUtil.GetSubProcesses(collaboration, true);
                // Each subprocess gets its own entry with the same element filter but no lanes or
                // milestones. It is added even when empty, which GetDocumentationImages relies on
                // to render the subprocess's image.
                foreach(SubProcess subProcess in subProcesses)
                {
                    ProcessDocSettings processDocSettings = new ProcessDocSettings();

                    // Add the elements of the process on this diagram
                    foreach (GraphicalElementBase element in subProcess.GraphicalElements)
                    {
                        if (element.ElementType != ElementType.DiagramText &&
                            element.ElementType != ElementType.DiagramFigure &&
                            element.ElementType != ElementType.TopLevelSubProcessCollapsed &&
                            element.ElementType != ElementType.TopLevelSubProcessExpanded &&
                            !(element is IConnectingObject))
                        {
                            processDocSettings.Elements.Add(element);
                        }
                    }

                    processDocSettings.Process = subProcess;
                    collaborationSettings.Settings.Add(processDocSettings);
                }

                documentationSettings.Add(
                    collaboration.Id.ToString(), collaborationSettings);
            }

            return documentationSettings;
        }

        /// <summary>
        /// Set to true only by the wizard paths when project documentation settings change.
        /// ExportAllDocumentation updates stored paths without touching it.
        /// </summary>
        public bool HaveChanged
        {
            get { return _haveChanged; }
            set { _haveChanged = value; }
        }

        /// <summary>
        /// Read only by GenerateDocumentation, so the logo manager reaches HTML, SharePoint and
        /// Wiki generators but not the direct Word and PDF exports.
        /// </summary>
        public DocumentationLogoManager DocLogoManager
        {
            get { return _docLogoManager; }
            set { _docLogoManager = value; }
        }

        #endregion

        #region Members
        /// <summary>
        /// Supplies the rendered diagram and subprocess images with their bounds.
        /// </summary>
        protected IProjectManager _projectManager;
        /// <summary>
        /// Owns the modal dialogs and message boxes, and shows the wait cursor during exports.
        /// </summary>
        protected System.Windows.Forms.Form _parentForm;
        /// <summary>
        /// Provides user and application preferences (template, connection details) and the
        /// exception log.
        /// </summary>
        protected ModelerRuntime _modelerRuntime;
        
        #endregion

        /// <summary>
        /// Becomes true when a wizard changes the project's documentation settings. No code shown
        /// here resets it to false, apart from the HaveChanged setter.
        /// </summary>
        bool _haveChanged;
        PrireNor.PM.BusinessEntities.Documentation.DocumentationLogoManager _docLogoManager;

    }
}
