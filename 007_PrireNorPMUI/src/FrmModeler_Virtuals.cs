/*
 * Handles the modeler window's overridden commands: importing diagrams from Visio and XPDL files,
 * opening projects from a file dialog, an example file or a recent-project entry, printing, print
 * preview, quick print, redo and a few one-line actions. Most commands act on
 * _elementManager.DiagramModel, the open project, and do nothing when it is null. The three open
 * commands follow one order: ask to save when HaveChanged is set, save through
 * _persistenceManager, skip a file that is already open, then call OpenProject. Print preview
 * copies the user's page, header, footer and watermark settings into DiagramModel.PrintPreferences
 * and then persists them, while import and print errors are logged to _modelerRuntime.Log or shown
 * through MessageBoxPrireNor.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessLogic.Command;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.BusinessLogic.Visio;
using PrireNor.PM.Persistence;
using PrireNor.PM.Persistence.Interop;
using PrireNor.PM.Persistence.Providers;
using PrireNor.PM.Resources.UI;
using PrireNor.PM.UI;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Printing;
using PrireNor.PM.UI.Controls.VisioStenciManager;
using PrireNor.PM.UI.Logic;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraPrinting.Preview;
using PrireNor.PM.BusinessEntities.User;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing;

namespace PrireNor.PM.UI
{
	public partial class FrmModeler : FrmModelerBase, IMainView
	{
        /// <summary>
        /// Runs the Visio import in four steps: pick a stencil in a dialog, pick a file, run the
        /// import behind a progress form, then hand the collected diagrams to ImportFromVisio.
        /// Cancelling either dialog ends the command without a message.
        /// </summary>
        protected override void OnImportFromVisio()
        {
            // Import needs an open project to add diagrams to; with no model loaded the command
            // does nothing.
            if (_elementManager.DiagramModel != null)
            {
                try
                {
                    // The wait cursor covers the stencil lookups below, which run before the
                    // dialog appears.
                    Cursor = Cursors.WaitCursor;
                    
                    using (ControlDialog form = new ControlDialog())
                    {
                        form.Text = Messages.ImportVisioFileCaption;
                        form.MaximizeBox = false;
                        form.FormBorderStyle = FormBorderStyle.FixedDialog;
                        form.ShowInTaskbar = true;

                        using (ChooseStencil chooseStencil = new ChooseStencil())
                        {
                            // The chooser starts on the default stencil template and lists every
                            // stencil VisioManager returns.
                            chooseStencil.DefaultStencil = VisioManager.GetDefaultStencilTemplate();
                            chooseStencil.AllStencils = VisioManager.GetAllStencils();
                            chooseStencil.Dock = DockStyle.Fill;
                            // IsImport puts the shared stencil chooser into its import mode before
                            // it is shown.
                            chooseStencil.IsImport = true;

                            form.Control = chooseStencil;

                            // The cursor goes back to normal before ShowDialog so the user is not
                            // shown a wait cursor while choosing.
                            Cursor = Cursors.Default;

                            if (form.ShowDialog() == DialogResult.OK)
                            {
                                //save the default stencil name
                                if (chooseStencil.DefaultStencil != null)
                                {
                                    VisioManager.SaveDefaultStencilName(chooseStencil.DefaultStencil.Name);
                                }

                                using (OpenFileDialog dialog = new OpenFileDialog())
                                {
                                    dialog.Title = Messages.ImportVisioFileCaption;
                                    dialog.Filter = Messages.VisioFileDialogFilter;

                                    if (dialog.ShowDialog() == DialogResult.OK)
                                    {
                                        Cursor = Cursors.WaitCursor;
                                        using (ProgressForm progressForm = new ProgressForm())
                                        {
                                            // The progress delegate fills this list, so it must
                                            // exist before ShowDialog runs the work and is read
                                            // only after the dialog closes.
                                            List<Collaboration> bpds = new List<Collaboration>();

                                            progressForm.ProgressText = Messages.VisioImporting;
                                            // The import work is passed in as a delegate; the
                                            // progress form calls it with a tracker, and the new
                                            // VisioManager reports progress through that tracker
                                            // while reading the chosen file with the chosen
                                            // stencil's name.
                                            progressForm.ProcessMethod = delegate(PrireNor.PM.BusinessEntities.Interfaces.IProgressTracker tracker)
                                            {                                 
                                                    VisioManager manager = new VisioManager();
                                                    manager.ProgressTracker = tracker;
                                                    bpds.AddRange(manager.ImportFile(dialog.FileName, chooseStencil.DefaultStencil.Name));
                                            };
                                            
                                            progressForm.ShowDialog();

                                            // An import error is reported only when the progress
                                            // form marks the run as failed and also holds the
                                            // exception; the early return still passes through the
                                            // finally block, which resets the cursor.
                                            if (progressForm.Failed && progressForm.Exception != null)
                                            {
                                                _modelerRuntime.Log.LogException(progressForm.Exception); 
                                                MessageBoxPrireNor.Show(this, string.Format(Messages.VisioImportError, progressForm.Exception.Message), Messages.ImportVisioFileCaption,
                                                                MessageBoxButtons.OK, MessageBoxIcon.Error);

                                                return;
                                            }

                                            // ImportFromVisio returns false when the file yielded
                                            // nothing it could add, which is shown as the
                                            // no-diagram error instead of success.
                                            if (ImportFromVisio(bpds))
                                            {
                                                MessageBoxPrireNor.Show(this, Messages.VisioImportSuccess, Messages.ImportVisioFileCaption, MessageBoxButtons.OK,
                                                                MessageBoxIcon.Information);
                                            }
                                            else
                                            {
                                                MessageBoxPrireNor.Show(this, string.Format(Messages.VisioImportError, Messages.VisioNoDiagramFoundError),
                                                                Messages.ImportVisioFileCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    } // end of using ControlDialog
                }
                catch (Exception exception)
                {
                    _modelerRuntime.Log.LogException(exception);
                    MessageBoxPrireNor.Show(this, string.Format(Messages.VisioImportError, exception.Message), Messages.ImportVisioFileCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // Runs on success, cancel, early return and error alike, so the window never
                    // stays on the wait cursor.
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Imports one diagram from an XPDL file into the open project and adds it through the
        /// command pipeline, not directly.
        /// </summary>
        protected override void OnImportFromXpdl()
        {
            if (_elementManager.DiagramModel != null)
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.Title = Messages.ImportDiagramCaption;
                    dialog.Filter = Messages.XpdlFileDialogFilter;

                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            // The interop manager is set to XPDL mode and given the application
                            // type and the project's custom artifact types before import, since
                            // the imported elements are matched against those settings.
                            InteropManager interopManager = new InteropManager(InteropMode.XPDL);
                            interopManager.ApplicationType = this._applicationType;
                            interopManager.CustomArtifactTypeCollection = _modelerRuntime.CustomArtifactTypes.CustomArtifactTypes;
                            // The import receives the current DiagramModel, so the new diagram is
                            // built for this project; a null result means nothing is added and no
                            // message is shown.
                            var bpd = interopManager.import(dialog.FileName, _elementManager.DiagramModel);

                            if (bpd != null)
                            {
                                // The diagram is added by raising an AddDiagram command with
                                // ShowSelected set, so it goes through OnExecutingCommand like any
                                // other add and is selected once shown.
                                DiagramEventArgs args = new DiagramEventArgs(CommandType.AddDiagram.ToString(), bpd);
                                args.ShowSelected = true;
                                OnExecutingCommand(args);
                            }
                        }
                        catch (Exception exception)
                        {
                            _modelerRuntime.Log.LogException(exception);
                            MessageBoxPrireNor.Show(this, exception.Message, Messages.ImportDiagramCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }

		protected override void OnOnlineLearning()
		{
			OS.OpenUrl(Links.ELearning);
		}

        /// <summary>
        /// Forwards to ShowDiagram with the same selection flag.
        /// </summary>
        protected override void OnOpenDiagram(Collaboration diagram, bool showSelected)
        {
            ShowDiagram(diagram, showSelected);
        }

        /// <summary>
        /// Opens a bundled example file, first offering to save unsaved changes in the current
        /// project.
        /// </summary>
        protected override void OnOpenExample(string file)
        {
            // The prompt only appears when a project is open and HaveChanged is set; an unchanged
            // or missing project goes straight on.
            if (_elementManager.DiagramModel != null && _elementManager.HaveChanged)
            {
                DialogResult openProjectResult = MessageBoxPrireNor.Show(this,
                             string.Format(Messages.SaveProjectConfirm, Messages.PrireNor_Project),
                             string.Format(Messages.OpenProjectCaption, Messages.PrireNor_Project),
                             MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Yes saves first; a save that ends in Cancel or No stops the open, so unsaved
                // work is not dropped. No goes on without saving, and Cancel stops at once.
                if (openProjectResult == DialogResult.Yes)
                {
                    DialogResult result = Save(_persistenceManager);

                    if (result == DialogResult.Cancel || result == DialogResult.No)
                    {
                        return;
                    }
                }
                else if (openProjectResult == DialogResult.Cancel)
                {
                    return;
                }
            }

            // Reopening the file already loaded is skipped. CompareTo is a culture-aware,
            // case-sensitive comparison, so two spellings of one path that differ only in letter
            // case count as different files and the project is reopened; a null model Path
            // compares as different too.
            if (_elementManager.DiagramModel != null && file.CompareTo(_elementManager.DiagramModel.Path) == 0)
            {
                return;
            }

            OpenProject(file);
        }

        /// <summary>
        /// Opens a project chosen in a file dialog, after the same save prompt used by the other
        /// open commands.
        /// </summary>
        protected override void OnOpenProject()
        {
            if (_elementManager.DiagramModel != null && _elementManager.HaveChanged)
            {
                string message = "";

                // A project taking part in a collaboration gets its own save-before-close wording;
                // otherwise the plain save prompt is used.
                if (_elementManager.DiagramModel.ModelInfo.IsInCollaboration)
                {
                    message = string.Format(Messages.SaveBeforeCloseConfirmCollaboration, Messages.PrireNor_Project);
                }
                else
                {
                    message = string.Format(Messages.SaveProjectConfirm, Messages.PrireNor_Project);
                }

                DialogResult openProjectResult = MessageBoxPrireNor.Show(this, message,
                             string.Format(Messages.OpenProjectCaption, Messages.PrireNor_Project),
                             MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Same outcome rules as the example opener: Yes saves and aborts when the save is
                // cancelled or declined, No discards changes, Cancel aborts.
                if (openProjectResult == DialogResult.Yes)
                {
                    DialogResult result = Save(_persistenceManager);

                    if (result == DialogResult.Cancel || result == DialogResult.No)
                    {
                        return;
                    }
                }
                else if (openProjectResult == DialogResult.Cancel)
                {
                    return;
                }
            }

            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = string.Format(Messages.OpenProjectCaption, Messages.PrireNor_Project);
                dialog.Filter = Messages.OpenProjectFileDialogFilter;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The save prompt comes before the file dialog, so choosing the file that is
                    // already open ends the command after the user may already have saved.
                    if (_elementManager.DiagramModel != null && dialog.FileName.CompareTo(_elementManager.DiagramModel.Path) == 0)
                    {
                        return;
                    }

                    OpenProject(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Opens a project from the recent-projects list, whose Id holds the project's file path.
        /// </summary>
        protected override void OnOpenRecentProject(RecentProject recentProject)
        {
            // A recent entry whose file has gone only shows a warning; this uses the standard
            // MessageBox, not the themed one used elsewhere in this class.
            if (System.IO.File.Exists(recentProject.Id) == false)
            {
                MessageBox.Show(this, Messages.FileNotFound, Messages.ApplicationTitle, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return;
            }

            // Unlike the other open commands, the missing-file and already-open checks run before
            // the save prompt, so neither case asks the user to save.
            if (_elementManager.DiagramModel != null && recentProject.Id.CompareTo(_elementManager.DiagramModel.Path) == 0)
            {
                return;
            }

            if (_elementManager.DiagramModel != null && _elementManager.HaveChanged)
            {
                DialogResult openProjectResult = MessageBoxPrireNor.Show(this, 
                                string.Format(Messages.SaveProjectConfirm, Messages.PrireNor_Project),
                                string.Format(Messages.OpenProjectCaption, Messages.PrireNor_Project),
                                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Yes saves and stops when the save ends in Cancel or No; No opens without saving;
                // Cancel stops.
                if (openProjectResult == DialogResult.Yes)
                {
                    DialogResult result = Save(_persistenceManager);

                    if (result == DialogResult.Cancel || result == DialogResult.No)
                    {
                        return;
                    }
                }
                else if (openProjectResult == DialogResult.Cancel)
                {
                    return;
                }
            }

            OpenProject(recentProject.Id);
        }

        protected override void OnPageSetup()
        {
        }

        /// <summary>
        /// Prints the active diagram after the user confirms the printer dialog; with no active
        /// diagram the command does nothing.
        /// </summary>
        protected override void OnPrint()
        {
            DiagramFlowChart diagram = ActiveDiagram;
            if (diagram == null)
            {
                return;
            }

            try
            {
                //By default show EX dialog.
                using (PrintDialog dialog = new PrintDialog())
                {
                    // UseEXDialog selects the newer style of the Windows print dialog.
                    dialog.UseEXDialog = true;
                    // The print document for the diagram is built before the dialog opens, so the
                    // dialog's printer and page choices apply to that document.
                    dialog.Document = GetPrintDocument(diagram);

                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        _printDocument.Print();
                    }
                }
            }
            catch (InvalidPrinterException exception)
            {
                MessageBoxPrireNor.Show(this, exception.Message, Messages.PrintCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception exception)
            {
                MessageBoxPrireNor.Show(this, exception.Message, Messages.PrintCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shows the print preview for the active diagram or subprocess, then stores every setting
        /// the user changed in the preview into the project's print preferences and persists them.
        /// </summary>
        protected override void OnPrintPreview()
        {
            DiagramFlowChart diagram = ActiveDiagram;
            if (diagram == null)
            {
                return;
            }
            // The logo flag is cleared before the diagram image is rendered below.
            diagram.UsePrireNorLogo = false;

            try
            {

                Image image = null;

                // With no subprocess being edited the whole process image is printed; otherwise
                // only the edited subprocess of that diagram is rendered.
                if (diagram.EditedSubProcess == null)
                {
                    image = _flowchartManager.GetProcessImage(diagram.EditedDiagram.Id);
                }
                else
                {
                    image = _flowchartManager.GetProcessImage(diagram.EditedDiagram.Id, diagram.EditedSubProcess);
                }
                //Generate the report for printing

                using (var printingForm = new PrintingForm(image, diagram.EditedDiagram.DisplayName, _elementManager.DiagramModel))
                {
                    // Settings are read back however the preview closes, whether or not the user
                    // printed.
                    printingForm.ShowDialog();

                    // The margins are copied into the existing PrintMargin object, not replaced by
                    // a new one.
                    PrintMargin pm = _elementManager.DiagramModel.PrintPreferences.Margins;
                    pm.Bottom = printingForm.PrintingSystem.PageSettings.Margins.Bottom;
                    pm.Left = printingForm.PrintingSystem.PageSettings.Margins.Left;
                    pm.Right = printingForm.PrintingSystem.PageSettings.Margins.Right;
                    pm.Top = printingForm.PrintingSystem.PageSettings.Margins.Top;

                    _elementManager.DiagramModel.PrintPreferences.Size = printingForm.PrintingSystem.PageSettings.PaperKind.ToString();
                    // Colors are stored as the decimal text of their ARGB value; an opaque white
                    // page, for example, is saved as "-1".
                    _elementManager.DiagramModel.PrintPreferences.PageColor = printingForm.PrintingSystem.Graph.PageBackColor.ToArgb().ToString();

                    //set orientation
                    if (printingForm.PrintingSystem.PageSettings.Landscape)
                    {
                        _elementManager.DiagramModel.PrintPreferences.Orientation = "Landscape";
                    }
                    else
                    {
                        _elementManager.DiagramModel.PrintPreferences.Orientation = "Portrait";
                    }

                    //Set Fonts, Header and Footer config
                    if (printingForm.Printing.Links != null && printingForm.Printing.Links.Count > 0)
                    {
                        try
                        {
                            // Every link overwrites the same Header, Footer and font fields, so
                            // when there are several links the last one's settings are the ones
                            // kept.
                            foreach (Link linkItem in printingForm.Printing.Links)
                            {
                                PageHeaderFooter pageHeaderFooter = linkItem.PageHeaderFooter as PageHeaderFooter;

                                List<string> headerItemCollection = pageHeaderFooter.Header.Content;
                                string headerData = string.Empty;
                                // Header items are joined with a "|" after each one, so ["Left",
                                // "Right"] becomes "Left|Right|".
                                for (int index = 0; index < headerItemCollection.Count; index++)
                                {
                                    headerData = headerData + headerItemCollection[index] + "|";
                                }
                                // A header with one item gets a second separator, so ["Title"] is
                                // stored as "Title||".
                                if (headerItemCollection.Count == 1)
                                {
                                    headerData = headerData + "|";
                                }
                                if (headerItemCollection.Count == 1)
                                {
                                    headerData = headerData ?? "";
                                }
                                List<string> footerItemCollection = pageHeaderFooter.Footer.Content;
                                string footerData = string.Empty;
                                // Footer items are joined the same way, with "|" after each item
                                // and no extra separator for a single item.
                                foreach (string item in footerItemCollection)
                                {
                                    footerData = footerData + item + "|";
                                }

                                _elementManager.DiagramModel.PrintPreferences.Header = headerData;
                                _elementManager.DiagramModel.PrintPreferences.Footer = footerData;

                                // The footer and header fonts are rebuilt from the preview's font
                                // name, size and style and assigned to the preferences.
                                using (var font1 = new Font(pageHeaderFooter.Footer.Font.Name,
                                                                pageHeaderFooter.Footer.Font.Size, pageHeaderFooter.Footer.Font.Style))
                                {
                                    _elementManager.DiagramModel.PrintPreferences.FontFooter = font1;
                                }

                                using (var font2 = new Font(pageHeaderFooter.Header.Font.Name,
                                                                pageHeaderFooter.Header.Font.Size, pageHeaderFooter.Header.Font.Style))
                                {
                                    _elementManager.DiagramModel.PrintPreferences.FontHeader = font2;
                                }
                            }
                        }
                        catch (System.Exception) { }
                    }

                    //Save Print Dialog Data (User Options above preview without print option)
                    _elementManager.DiagramModel.PrintPreferences.AutoFitToPagesWidth =
                        printingForm.PrintingSystem.Document.AutoFitToPagesWidth;
                    _elementManager.DiagramModel.PrintPreferences.ScaleFactor =
                        printingForm.PrintingSystem.Document.ScaleFactor;

                    //save watermark image
                    string folder = PersistenceUtil.GetFolderPath(_elementManager.DiagramModel, ModelerSpecialFolder.HeaderFooterImages);
                    // Watermark and embedded images go into the project's header/footer image
                    // folder, created here when missing.
                    if (!Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }

                    // A new watermark record is built from the preview's watermark and replaces
                    // the stored one whole.
                    var newWatermark = new PrintWatermark();
                    newWatermark.Font = printingForm.PrintingSystem.Watermark.Font;
                    newWatermark.ForeColor = printingForm.PrintingSystem.Watermark.ForeColor.ToArgb().ToString();

                    string watermarkImagePath = Path.Combine(folder, "Watermark.png");
                    // A watermark image is written as Watermark.png; with no image, an earlier
                    // Watermark.png is deleted so an old image does not stay on disk.
                    if (printingForm.PrintingSystem.Watermark.Image != null)
                    {
                        using (FileStream fs = File.Open(watermarkImagePath, FileMode.OpenOrCreate))
                        {
                            using (var bit = new Bitmap(printingForm.PrintingSystem.Watermark.Image))
                            {
                                bit.Save(fs, ImageFormat.Png);
                            }
                        }
                    }
                    else
                    {
                        var fileInfo = new FileInfo(watermarkImagePath);
                        if (fileInfo.Exists)
                        {
                            fileInfo.Delete();
                        }
                    }

                    // Enum settings such as alignment, view mode and text direction are stored as
                    // their names, the others as their plain values.
                    newWatermark.ImageAlign = printingForm.PrintingSystem.Watermark.ImageAlign.ToString();
                    newWatermark.ImageTiling = printingForm.PrintingSystem.Watermark.ImageTiling;
                    newWatermark.ImageTransparency = printingForm.PrintingSystem.Watermark.ImageTransparency;
                    newWatermark.ImageViewMode = printingForm.PrintingSystem.Watermark.ImageViewMode.ToString();
                    newWatermark.PageRange = printingForm.PrintingSystem.Watermark.PageRange;
                    newWatermark.Text = printingForm.PrintingSystem.Watermark.Text;
                    newWatermark.ShowBehind = printingForm.PrintingSystem.Watermark.ShowBehind;
                    newWatermark.TextDirection = printingForm.PrintingSystem.Watermark.TextDirection.ToString();
                    newWatermark.TextTransparency = printingForm.PrintingSystem.Watermark.TextTransparency;

                    _elementManager.DiagramModel.PrintPreferences.Watermark = newWatermark;


                    //Save embedded images
                    var link = printingForm.Printing.Links[0] as Link;
                    int sqNumber = 0;
                    foreach (Image linkImage in link.Images)
                    {
                        lock (this)
                        {
                            // Untagged images are skipped and do not advance the counter, so
                            // tagged images are numbered 0, 1, 2 in their order in the link.
                            if (linkImage.Tag != null)
                            {
                                string imageFormat = linkImage.Tag.ToString();
                                // The file name is the counter plus the lowercased tag; a tag of
                                // ".PNG" on the first tagged image gives "0.png".
                                string imagePath = Path.Combine(folder, sqNumber + imageFormat.ToLower());
                                // A file already on disk under that name is kept as it is, while
                                // the counter still advances.
                                if (!File.Exists(imagePath))
                                {
                                    using (FileStream fs = File.Open(imagePath, FileMode.OpenOrCreate))
                                    {
                                        using (var bit = new Bitmap(linkImage))
                                        {
                                            // The file is written in the format GetFormat returns
                                            // for the same tag text.
                                            bit.Save(fs, GetFormat(imageFormat));
                                        }
                                    }
                                }
                                sqNumber++;
                            }
                        }
                    }
                }

                //Save the print preferences
                _persistenceManager.PersistPrintingPreferences(_elementManager.DiagramModel);
            }
            catch (InvalidPrinterException exception)
            {
                MessageBoxPrireNor.Show(this, exception.Message, Messages.PrintPreviewCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception exception)
            {
                MessageBoxPrireNor.Show(this, exception.Message, Messages.PrintPreviewCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Prints the active diagram straight to the printer, with no print dialog; errors are
        /// shown under the page setup caption.
        /// </summary>
        protected override void OnQuickPrint()
        {
            DiagramFlowChart diagram = ActiveDiagram;
            if (diagram == null)
            {
                return;
            }

            try
            {
                PrireNor.PM.UI.Controls.Printing.PrintDocument printDocument = GetPrintDocument(diagram);
                printDocument.Print();
            }
            catch (InvalidPrinterException exception)
            {
                MessageBoxPrireNor.Show(this, exception.Message, Messages.PageSetUpCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception exception)
            {
                MessageBoxPrireNor.Show(this, exception.Message, Messages.PageSetUpCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Redoes the last undone command, suspending the affected diagram while the command runs.
        /// </summary>
        protected override void OnRedo()
        {
            // While a label is being edited, redo is ignored so it cannot change elements under
            // the text editor.
            if (ActiveDiagram != null && ActiveDiagram.IsLabelEditing) //if in edit mode i don't have to change elements
            {
                return;
            }
            //If we have a command, this Command is to be Redo.
            if (_elementManager.UndoList.RedoCommand != null)
            {
                ICommand command = _elementManager.UndoList.RedoCommand;
                // The flow chart is looked up from the command so only the diagram it affects is
                // suspended; a null result still lets the redo run, just without suspending.
                DiagramFlowChart diagram = _flowchartManager.GetFlowChart(command);
                try
                {
                    if (diagram != null)
                    {
                        diagram.Suspend();
                        diagram.Cursor = Cursors.WaitCursor;
                    }
                    _elementManager.UndoList.DoRedo();
                }
                catch
                {
                }
                finally
                {
                    // Runs whether or not the redo throws, so the diagram is always resumed,
                    // refreshed and given back its normal cursor.
                    if (diagram != null)
                    {
                        diagram.Cursor = Cursors.Default;
                        diagram.Resume();
                        diagram.Refresh();
                    }
                }
            }
        }

		protected override void OnRegister()
		{
			// Opens the register form with both flags set to true.
			ShowRegisterForm(true, true);
		}

		protected override void OnReleaseNotes()
		{
            // The release-notes address gets a token query parameter holding the running
            // assembly's version, so the page opened matches the installed build.
            OS.OpenUrl(String.Format("{0}&token={1}", Links.ReleaseNotesUrl, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version));
		}

        protected override void OnRemoveDiagram(Collaboration diagram)
        {
            // Removal is handed to RemoveDiagram for the given diagram.
            RemoveDiagram(diagram);
        }

        protected override void OnRestoreColor()
        {
	        // Passes true and black to ChangeRestoreElementColors on the active diagram; with no
	        // active diagram nothing happens.
	        if (ActiveDiagram != null)
                ActiveDiagram.ChangeRestoreElementColors(true, Color.Black);
        }
    }
}
