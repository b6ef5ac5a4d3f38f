/*
 * Routes ribbon, start-menu and quick-access toolbar commands to the form's handler methods, using
 * the command name as a string key. One private method holds the dispatch. Many buttons share a
 * handler because the same action appears in several places in the UI, so several case labels fall
 * through to one call. Before the switch it records whether the command came from a button whose
 * name ends in "2". After whichever case runs, it points the overview panel at the active diagram.
 * Names that match no case do nothing except that final overview update.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Printing;
using System.Resources;
using System.Security.Cryptography;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.UI.Common;

using ModelerBusinessEntities = PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Logic;

using PrireNor.PM.BusinessEntities.Common;
using Crainiate.ERM4;
using DevComponents.DotNetBar;
using Diagram = Crainiate.ERM4.Diagram;
using Line = Crainiate.ERM4.Line;
using ModelerConstants = Crainiate.Diagramming.Forms.Constants;
using Shape = Crainiate.ERM4.Shape;
using EVisualStyle = PrireNor.PM.BusinessEntities.UI.Common.EVisualStyle;

namespace PrireNor.PM.UI
{
	public partial class FrmModelerBase : DevComponents.DotNetBar.Office2007RibbonForm
    {
        #region Toolbar execution

        /// <summary>
        /// This method Executes a command from the toolbar
        /// </summary>
        /// <param name="sCommand">Command to execute</param>
        /// <param name="sender"></param>
        private void ExecuteToolBarCommand(string sCommand, object sender)
        {
            // The sender is cast with "as", so buttonItem is null when the sender is not a
            // ButtonItem, such as a combo box, slider or color picker. Only the recent-project,
            // mode and language cases read it.
            ButtonItem buttonItem = sender as ButtonItem;
            // Set on every call before the switch, so any command whose name does not end in "2"
            // resets the flag to false. Both "btnBold2" and "btnRecentProject2" set it to true,
            // because only the last character is tested.
            _formattingFromSecondRibbon = sCommand.EndsWith("2");

            // Each case maps one or more control names to one action, and several names fall
            // through to a shared call. A name that matches no case leaves the switch silently and
            // only the overview update at the end runs.
            switch (sCommand)
            {
                // Save-all is reachable from two places, so both names share the same handler.
                case "btnSaveAll":
                case "btnSaveAllBS":
                    OnSaveAll();
                    break;
                // Three entry points save as the standard model file format; the collaboration and
                // "16" variants below pass their own filter options to the same OnSaveAs.
                case "btnSaveAsStart":
                case "btnSaveAsBS":
		        case "btnSaveAsProjectFile":
		            OnSaveAs(BusinessEntities.SaveModelFilterOptions.ModelFile);
                    break;
		        // Saves through the same dialog path as a plain save-as, but with the
		        // collaboration-model filter option.
		        case "btnSaveAsCollaborationProject":
		            OnSaveAs(BusinessEntities.SaveModelFilterOptions.CollaborationModel);
                    break;
                // Saves using the ModelFile16 filter option of SaveModelFilterOptions.
                case "btnSaveAsModel16":
                    OnSaveAs(BusinessEntities.SaveModelFilterOptions.ModelFile16);
                    break;


                // Print commands
                case "btnPrintStart":
                // "btnPrintStart2" ends in "2", so besides printing it also sets
                // _formattingFromSecondRibbon to true for this call.
                case "btnPrintStart2":
                case "btnPrintBS":
                    OnPrint();
                        break;
                case "btnPrintPreviewStart":
                case "btnPrintPreviewBS":
                    OnPrintPreview();
                    break;
                case "btnPageSetupStart":
                    OnPageSetup();
                    break;

                // Send commands
                case "btnSendbyMailStart":
                // All three mail buttons send with SendOptions.Mail; the image and XPDL groups
                // below call the same OnSendByMail with a different option.
                case "btnSendbyMailStart2":
                case "btnSendAsAttachment":
                    OnSendByMail(SendOptions.Mail);
                    break;
                case "btnSendImagesStart":
                case "btnSendAsImages":
                    OnSendByMail(SendOptions.Images);
                    break;
                case "btnSendXPDLStart":
                case "btnSendAsXPDL":
                    OnSendByMail(SendOptions.Xpdl);
                    break;
                // Registration is wired from both the start menu here and the Help group further
                // down as "btnRegister"; both call OnRegister.
                case "btnRegisterStart":
                    OnRegister();
                    break;

                // Help commands
                case "btnCheckForUpdatesStart":
                    OnCheckForUpdates();
                    break;
                case "btnWelcomeScreen":
                    OnShowWelcomeScreen();
                    break;
                case "btnOptions":
                    OnEditModelerOptions();
                    break;

                // Exit command
                case "btnExitStart":
                case "btnExitBS":
                    // Closing the form goes through the normal Close path, so any FormClosing
                    // handlers on this form still run before it shuts.
                    this.Close();
                    break;

                // Recent commands
                case "btnRecentProject1":
                case "btnRecentProject2":
                case "btnRecentProject3":
                case "btnRecentProject4":
                case "btnRecentProject5":
                case "btnRecentProject6":
                case "btnRecentProject7":
                case "btnRecentProject8":
                case "btnRecentProject9":
                case "btnRecentProject10":
                case "btnRecentProjectBS1":
                case "btnRecentProjectBS2":
                case "btnRecentProjectBS3":
                case "btnRecentProjectBS4":
                case "btnRecentProjectBS5":
                case "btnRecentProjectBS6":
                case "btnRecentProjectBS7":
                case "btnRecentProjectBS8":
                case "btnRecentProjectBS9":
                case "btnRecentProjectBS10":
                    // The project to open is carried in the clicked button's Tag. Ten numbered
                    // slots exist for each of the two menus, and all twenty share this code.
                    RecentProject proj = buttonItem.Tag as RecentProject;
                    // When the Tag holds no RecentProject, nothing is opened, but the switch to
                    // edition mode below still runs.
                    if (proj != null)
                        OnOpenRecentProject(proj);

                    // Runs whether or not a project was opened, and passes the user's
                    // ShowPresentationActions preference through to the mode change.
                    OnChangeMode(BusinessEntities.Common.ViewMode.Edition, _modelerRuntime.Preferences.UserPrefs.ShowPresentationActions);
                    break;

                case "btnPaste":
                    // Clipboard and selection commands are passed by name to OnDoCommand as
                    // lowercase strings, so the strings here must match the names that method
                    // accepts.
                    OnDoCommand("paste");
                    break;
                case "btnCopy":
                    OnDoCommand("copy");
                    break;
                case "btnCut":
                    OnDoCommand("cut");
                    break;

                // View commands
                case "btnDiagrams":
                case "btnDiagrams2":
                    // Shows the diagram browser by selecting its tab in the documents tab control
                    // rather than opening a new view.
                    TabControlDocuments.SelectedTab = TabItemDiagramBrowser;
                    break;
                case "btnExecute":
                    OnExecuteProcess();
                    break;
                case "btnSimulationView":
                    // Always passes true, so this button only turns the simulation view on from
                    // here.
                    OnToogleSimulationView(true);
                    break;

                /* Implementation */

                case "btnParticipants":
                    // Participants, validation and diagram-info commands take no arguments and act
                    // on whatever state their handlers read.
                    OnEditParticipants();
                    break;
                case "btnValidateDiagram":
                    OnValidateDiagram();
                    break;
                case "btnValidateAll":
                    OnValidateAll();
                    break;

                /* Review and approval */

                case "btnDiagramInfo":
                    OnShowDiagramInfo();
                    break;
                case "btnShareModel":
                    OnShareModel();
                    break;
                case "btnEditRelease":
                    OnEditReleaseDiagram();
                    break;
                case "btnComments":
                    // Passes true unconditionally, so the comments button can only request that
                    // comments be shown.
                    OnShowComments(true);
                    break;

                /* Find and replace */

                case "btnFind":
                case "btnFind2":
                    // OnFind(true) opens find and OnFind(false) below opens replace, so the
                    // boolean selects between the two modes.
                    OnFind(true);
                    break;
                case "btnReplace":
                    OnFind(false);
                    break;

                /* Selection */

                case "btnSelectAll":
                    OnDoCommand("select all");
                    break;
                case "btnSelectAllButSwimlanes":
                    // The swimlane variants send distinct command strings, so selection can skip
                    // swimlane shapes without a separate method.
                    OnDoCommand("select all but swimlanes");
                    break;
                case "btnInvertSelection":
                    OnDoCommand("invert selection");
                    break;
                case "btnInvertSelectionButSwimlanes":
                    OnDoCommand("invert selection but swimlanes");
                    break;
                case "btnDelete":
                    OnDoCommand("delete");
                    break;
                case "btnCheckSpelling":
                    // Spell checking runs on demand here; the "chkMisspelledWords" case further
                    // down only toggles whether mistakes are shown.
                    OnCheckSpell();
                    break;

                /* Help */

                case "btnPrireNorSuite":
                    OnPrireNorSuite();
                    break;
                case "btnOnlineLearning":
                    OnOnlineLearning();
                    break;

                /* View */

                case "btnLock":
                    // The lock button's Checked state is read before it is changed, so the branch
                    // taken depends on the state shown before the click.
                    if (!btnLock.Checked)
                    {
                        // Locking hides the diagram browser tab and puts every open diagram into
                        // browse mode, then marks the button checked.
                        TabItemDiagramBrowser.Visible = false;
                        OnChangeModeAllDiagrams(ViewMode.Browse, _modelerRuntime.Preferences.UserPrefs.ShowPresentationActions);
                        btnLock.Checked = true;
                    }
                    else
                    {
                        // Unlocking reverses each step: the browser tab reappears, all diagrams
                        // return to edition mode, and the button is cleared.
                        TabItemDiagramBrowser.Visible = true;
                        OnChangeModeAllDiagrams(ViewMode.Edition, _modelerRuntime.Preferences.UserPrefs.ShowPresentationActions);
                        btnLock.Checked = false;
                    }
                    break;
                case "btnPresentation":
                    // Presentation mode is toggled by its own method, so this button keeps no
                    // checked state here.
                    TogglePresentationMode();
                    break;
                case "btnZoomIn":
                    // True zooms in and false zooms out; the string overloads of OnZoom below
                    // handle fixed levels, fit and zoom-to-selection.
                    OnZoom(true);
                    break;
                case "btnZoomOut":
                    OnZoom(false);
                    break;
                case "cbZoomTo":
                    // An empty combo text is ignored so OnZoom is never called with an empty
                    // string.
                    if (String.IsNullOrEmpty(cbZoomTo.Text))
                            break;
                    // The entry at index 7 is mapped to "Fit" instead of passing its display text;
                    // every other entry passes its text, such as a percentage, straight to OnZoom.
                    if (cbZoomTo.SelectedIndex == 7)
                        OnZoom("Fit");
                    else
                        OnZoom(cbZoomTo.Text);                   
                    break;
                case "btnZoom11":
                // Both names request the fixed "100%" level through the same string overload used
                // by the combo box.
                case "btnZoom100":
                    OnZoom("100%");
                    break;
                case "btnFit":
                case "btnFit2":
                    // "Fit" and "ToSelection" are keywords passed to the same OnZoom(string) that
                    // also takes percentage text.
                    OnZoom("Fit");
                    break;
                case "btnZoomToSelection":
                case "btnZoomToSelection2":
                    OnZoom("ToSelection");
                    break;
                case "zoomSlider":
                    // The percent flag is false for slider values under 200 and true from 200
                    // upward; for example 150 passes false and 250 passes true.
                    bool isPercent = false;
                    if (zoomSlider.Value >= 200)
                        isPercent = true;
                    // The slider's value and the flag are converted by ChangeDisplayValue, and the
                    // resulting integer is sent to OnZoom as text, for example 120 becomes "120".
                    int numberDisplay = zoomSlider.ChangeDisplayValue(zoomSlider.Value, isPercent);
                    OnZoom(numberDisplay.ToString());             
                    break;
                case "btnPan":
                case "btnPan2":
                    OnShowOverview();
                    break;
                case "chkAlignToGrid":
                    // Each view check box passes its new Checked state, already changed by the
                    // click, to its handler, so the handler receives the state to apply rather
                    // than the previous one.
                    OnAlignToGridChange(chkAlignToGrid.Checked);
                    break;
                case "chkSmartAlign":
                    OnSmartAlignChange(chkSmartAlign.Checked);
                    break;
                case "chkShowGrid":
                    OnShowGridChange(chkShowGrid.Checked);
                    break;
                case "chkBlackWhite":
                    OnChangeColorBlackWhite(chkBlackWhite.Checked);
                    break;
                case "chkComments":
                    OnShowHideElementsWithComments(chkComments.Checked);
                    break;
                case "chkShadowForElements":
                    OnShowShadowForElements(chkShadowForElements.Checked);
                    break;
                case "chkGradientForElements":
                    OnShowGradientForElements(chkGradientForElements.Checked);
                    break;
                case "chkMisspelledWords":
                    OnShowSpellingMistakes(chkMisspelledWords.Checked);
                    break;

                /* Format */

                case "btnAlignHorizontal":
                    // Every alignment and distribution button calls the same OnAlignShapes and
                    // differs only in the EAlignType it passes.
                    OnAlignShapes(EAlignType.Horizontal);
                    break;
                case "btnAlignVertical":
                    OnAlignShapes(EAlignType.Vertical);
                    break;
                case "btnAlignTop":
                    OnAlignShapes(EAlignType.Top);
                    break;
                case "btnAlignBottom":
                    OnAlignShapes(EAlignType.Bottom);
                    break;
                case "btnAlignLeft":
                    OnAlignShapes(EAlignType.Left);
                    break;
                case "btnAlignRight":
                    OnAlignShapes(EAlignType.Right);
                    break;
                case "btnHorizontalDistribution":
                    OnAlignShapes(EAlignType.HorizontalEvenly);
                    break;
                case "btnVerticalDistribution":
                    OnAlignShapes(EAlignType.VerticalEvenly);
                    break;
                case "cbFont":
                case "cbFont2":
                    // Font name, size and color changes all build the current formatting with
                    // GetFormatting and name the single attribute that changed, so the handler
                    // knows which property to apply.
                    OnChangeFont(GetFormatting(), FormattingAttribute.FontName);
                    break;
                case "cbFontSize":
                case "cbFontSize2":
                    OnChangeFont(GetFormatting(), FormattingAttribute.FontSize);
                    break;
                case "btnBold":
                    // The bold button's state is flipped before GetFormatting is called, so the
                    // formatting read afterwards already carries the new state. The italic,
                    // underline and strikethrough cases follow the same order.
                    btnBold.Checked = (!btnBold.Checked);
                    OnChangeFont(GetFormatting(), FormattingAttribute.Bold);
                    break;
                case "btnBold2":
                    // The second-ribbon copy flips its own button, and because the name ends in
                    // "2" the flag set at the top is already true when GetFormatting runs.
                    btnBold2.Checked = (!btnBold2.Checked);
                    OnChangeFont(GetFormatting(), FormattingAttribute.Bold);
                    break;
                case "btnItalic":
                    btnItalic.Checked = !btnItalic.Checked;
                    OnChangeFont(GetFormatting(), FormattingAttribute.Italic);
                    break;
                case "btnItalic2":
                    btnItalic2.Checked = !btnItalic2.Checked;
                    OnChangeFont(GetFormatting(), FormattingAttribute.Italic);
                    break;
                case "btnUnderline":
                    btnUnderline.Checked = !btnUnderline.Checked;
                    OnChangeFont(GetFormatting(), FormattingAttribute.Underline);
                    break;
                case "btnUnderline2":
                    btnUnderline2.Checked = !btnUnderline2.Checked;
                    OnChangeFont(GetFormatting(), FormattingAttribute.Underline);
                    break;
                case "btnStrikethrough":
                    btnStrikethrough.Checked = !btnStrikethrough.Checked;
                    OnChangeFont(GetFormatting(), FormattingAttribute.Strikeout);
                    break;
                case "btnStrikethrough2":
                    btnStrikethrough2.Checked = !btnStrikethrough2.Checked;
                    OnChangeFont(GetFormatting(), FormattingAttribute.Strikeout);
                    break;
                case "cpddFontColor":
                case "cpddFontColor2":
                    OnChangeFont(GetFormatting(), FormattingAttribute.FontColor);
                    break;
                case "btnTextAlignmentLeft":
                    // Left is flipped first, and then Right and Center are set to the opposite of
                    // Left's new state, so checking Left clears the other two.
                    btnTextAlignmentLeft.Checked = !btnTextAlignmentLeft.Checked;
					// Clicking Left again leaves Left clear and sets both Right and Center to
					// checked, because both copy the negation of Left.
					btnTextAlignmentRight.Checked = !btnTextAlignmentLeft.Checked;
					btnTextAlignmentCenter.Checked = !btnTextAlignmentLeft.Checked;
                    OnChangeFont(GetFormatting(), FormattingAttribute.Alignment);
                    break;
                case "btnTextAlignmentLeft2":
                    // The second-ribbon alignment buttons repeat the same three-way update on
                    // their own "2" controls.
                    btnTextAlignmentLeft2.Checked = !btnTextAlignmentLeft2.Checked;
                    btnTextAlignmentRight2.Checked = !btnTextAlignmentLeft2.Checked;
                    btnTextAlignmentCenter2.Checked = !btnTextAlignmentLeft2.Checked;
                    OnChangeFont(GetFormatting(), FormattingAttribute.Alignment);
                    break;
                case "btnTextAlignmentCenter":
                    // Center follows the same pattern: its state is flipped, Left and Right become
                    // its opposite, and then the Alignment attribute is sent.
                    btnTextAlignmentCenter.Checked = !btnTextAlignmentCenter.Checked;
                    btnTextAlignmentLeft.Checked = !btnTextAlignmentCenter.Checked;
                    btnTextAlignmentRight.Checked = !btnTextAlignmentCenter.Checked;
                    OnChangeFont(GetFormatting(), FormattingAttribute.Alignment);
                    break;
                case "btnTextAlignmentCenter2":
                    btnTextAlignmentCenter2.Checked = !btnTextAlignmentCenter2.Checked;
                    btnTextAlignmentLeft2.Checked = !btnTextAlignmentCenter2.Checked;
                    btnTextAlignmentRight2.Checked = !btnTextAlignmentCenter2.Checked;
                    OnChangeFont(GetFormatting(), FormattingAttribute.Alignment);
                    break;
                case "btnTextAlignmentRight":
                    // Right uses the same rule, so after any alignment click the other two buttons
                    // always share one state, opposite to the clicked one.
                    btnTextAlignmentRight.Checked = !btnTextAlignmentRight.Checked;
                    btnTextAlignmentLeft.Checked = !btnTextAlignmentRight.Checked;
                    btnTextAlignmentCenter.Checked = !btnTextAlignmentRight.Checked;
                    OnChangeFont(GetFormatting(), FormattingAttribute.Alignment);
                    break;
                case "btnTextAlignmentRight2":
                    btnTextAlignmentRight2.Checked = !btnTextAlignmentRight2.Checked;
                    btnTextAlignmentLeft2.Checked = !btnTextAlignmentRight2.Checked;
                    btnTextAlignmentCenter2.Checked = !btnTextAlignmentRight2.Checked;
                    OnChangeFont(GetFormatting(), FormattingAttribute.Alignment);
                    break;
                case "btnIncreaseFontSize":
                case "btnIncreaseFontSize2":
                    // The current formatting is read, changed locally and passed back, so only the
                    // size differs from what GetFormatting returned.
                    var btnSize1Value = GetFormatting();
                    // The size grows in steps of 2 only while it is below 28; for example 26
                    // becomes 28 and 28 is left unchanged with no call made.
                    if (btnSize1Value.SizeFont < 28)
                    {
                        btnSize1Value.SizeFont += 2;
                         OnChangeFont(btnSize1Value, FormattingAttribute.FontSize);
                    }
                    break;
                case "btnDecreaseFontSize2":
                case "btnDecreaseFontSize":
                    var btnSize2Value = GetFormatting();
                    // The size shrinks in steps of 2 only while it is above 8; for example 10
                    // becomes 8, and at 8 nothing is sent.
                    if (btnSize2Value.SizeFont > 8)
                    {
                        btnSize2Value.SizeFont -= 2;
                        OnChangeFont(btnSize2Value, FormattingAttribute.FontSize);
                    }
                    break;
                case "btnRestoreColor":
                case "btnRestoreColor2":
                    // Both ribbons restore colors through the same handler, with no arguments.
                    OnRestoreColor();
                    break;
                case "cpddColor":
                case "cpddColor2":
                    // The sender is taken as the color picker itself, since this command comes
                    // from a ColorPickerDropDown rather than a ButtonItem.
                    ColorPickerDropDown cpddColor = sender as ColorPickerDropDown;
                    // The picker's SelectedColor at the time of the click is the color applied.
                    OnChangeColor(cpddColor.SelectedColor);
                    break;
                case "btnClearFormatting":
                case "btnClearFormatting2":
                    // Clearing formatting takes no arguments, so it applies to whatever the
                    // handler reads as current.
                    OnClearFormatting();
                    break;

                /* Export */

                case "btnExportImageStart":
                case "btnExportImage":
                case "btnExportImageBS":
                    // Export commands come in start-menu, ribbon and backstage variants, and each
                    // group shares one handler.
                    OnExportToImage();
                    break;
                case "btnExportWordStart":
                case "btnExportWord":
                case "btnExportWordBS":
                    // Word and PDF generation use the same OnGenerateDocumentation and differ only
                    // in the DocumentationGenerationType passed.
                    OnGenerateDocumentation(BusinessEntities.DocumentationGenerationType.WORD);
                    break;
				case "btnAllDocWord":
				    // The "all" documentation commands call a separate method from the
				    // single-diagram export, with Word or PDF chosen by the argument.
				    OnGenerateAllDocumentation(BusinessEntities.DocumentationGenerationType.WORD);
					break;
				case "btnAllDocPdf":
					OnGenerateAllDocumentation(BusinessEntities.DocumentationGenerationType.PDF);
					break;
				case "btnQuickDocWord":
				    // The quick documentation commands use a third method, again with Word or PDF
				    // chosen by the argument.
				    OnGenerateQuickDocumentation(BusinessEntities.DocumentationGenerationType.WORD);
					break;
				case "btnQuickDocPdf":
					OnGenerateQuickDocumentation(BusinessEntities.DocumentationGenerationType.PDF);
					break;
                case "btnExportPDFStart":
                case "btnExportPDF":
                case "btnExportPDFBS":
                    OnGenerateDocumentation(BusinessEntities.DocumentationGenerationType.PDF);
                    break;
                case "btnExportVisioStart":
                case "btnExportVisio":
                case "btnExportVisioBS":
                    // Visio, XPDL and custom-attribute exports each have their own method and take
                    // no parameters.
                    OnExportToVisio();
                    break;
                case "btnExportXPDLStart":
                case "btnExportXPDL":
                case "btnExportXPDLBS":
                    OnExportToXpdl();
                    break;
                case "btnExportAttributesStart":
                case "btnExportAttributes":
                case "btnExportAttributesBS":
                    OnExportCustomProperties();
                    break;

                /* Import */

                case "btnImportVisioStart":
                case "btnImportVisio":
                case "btnImportVisioBS":
                    // Import commands mirror the export groups, with the attribute import
                    // reachable from two names instead of three.
                    OnImportFromVisio();
                    break;
                case "btnImportXPDLStart":
                case "btnImportXPDL":
                case "btnImportXPDLBS":
                    OnImportFromXpdl();
                    break;
                case "btnImportAttributesStart":
                case "btnImportAttributes":
                    OnImportCustomProperties();
                    break;

                /* Publish to web */

                case "btnExportHTMLStart":
                case "btnExportHTML":
                case "btnPublishToWeb":
                    // Web publishing reuses OnGenerateDocumentation with HTML, Sharepoint or Wiki
                    // as the generation type, so the same path serves documents and publishing.
                    OnGenerateDocumentation(BusinessEntities.DocumentationGenerationType.HTML);
                    break;
                case "btnExportSharepointStart":
                case "btnExportSharepoint":
                case "btnPublishToSharepoint":
                    OnGenerateDocumentation(BusinessEntities.DocumentationGenerationType.Sharepoint);
                    break;
                case "btnExportWikiStart":
                case "btnExportWiki":
                case "btnPublishToWiki":
                    OnGenerateDocumentation(BusinessEntities.DocumentationGenerationType.Wiki);
                    break;

                /* Reports */
                
                case "btnAttachments":
                    // The report buttons each open a dedicated report and take no arguments.
                    OnShowAttachmentsReport();
                    break;
                case "btnElementCount":
                    OnShowCountingElementsReport();
                    break;

                /* Options */

                case "btnCustomArtifactTypesManager":
                    // These options commands open their editors through handlers that take no
                    // arguments.
                    OnEditCustomArtifactTypes();
                    break;
                case "btnUserProfile":
                    OnEditUserProfile();
                    break;
                case "btnCompanyLogo":
                    OnEditCompanyLogo();
                    break;
                case "btnClearComments":
                    OnClearComments();
                    break;
                case "btnCategories":
                    OnEditCategories();
                    break;

                /* Colors */

                case "btnBlueStyle":
                    // Each style passes both an EVisualStyle and a matching Color, so the pair
                    // must be kept in step when a style is added.
                    OnSetStyle(EVisualStyle.Blue, Color.Blue);
                    break;
                case "btnDarkStyle":
                    OnSetStyle(EVisualStyle.Dark, Color.Black);
                    break;
                case "btnSilverStyle":
                    OnSetStyle(EVisualStyle.Silver, Color.Silver);
                    break;

                /* Mode */

                case "btnCoreMode":
                    // The mode is set only while the clicked item is unchecked, so clicking the
                    // mode that is already checked does nothing.
                    if (!buttonItem.Checked)
                        OnSetMode(UserMode.Basic);
                    break;
                case "btnExtendedMode":
                    if (!buttonItem.Checked)
                        OnSetMode(UserMode.Advanced);
                    break;
                
                /* Language */
                
                case "btnEnglishLanguage":
                    // Language buttons follow the same guard and pass a culture code, so
                    // re-clicking the current language does not reload it.
                    if (!buttonItem.Checked)
                        OnSetLanguage("en");
                    break;
                case "btnSpanishLanguage":
                    if (!buttonItem.Checked)
                        OnSetLanguage("es");
                    break;
                case "btnDeutschLanguage":
                    if (!buttonItem.Checked)
                        OnSetLanguage("de");
                    break;
                case "btnFrancaisLanguage":
                    if (!buttonItem.Checked)
                        OnSetLanguage("fr");
                    break;
                case "btnPortugueseLanguage":
                    if (!buttonItem.Checked)
                        OnSetLanguage("pt");
                    break;

                /* Help */

                case "btnRegister":
                    // This Help-group register button shares OnRegister with "btnRegisterStart".
                    OnRegister();
                    break;
                case "btnSupport":
                    OnSupport();
                    break;
                case "btnFeedback":
                    OnFeedback();
                    break;
                case "btnTellFriend":
                    OnTellAFriend();
                    break;
                case "btnDemo":
                    OnSeeADemo();
                    break;
                case "btnEasyBPMN":
                    OnEasyBPMN();
                    break;
                case "btnProcessCentral":
                    OnTemplates();
                    break;
                case "btnCheckForUpdates":
                    OnCheckForUpdates();
                    break;
                case "btnReleaseNotes":
                    OnReleaseNotes();
                    break;
                case "btnAbout":
                    OnShowAboutForm();
                    break;
                case "btnHelpSC":
                case "btnHelp":
                    // False shows the help and true, in the next case, downloads it, through one
                    // method.
                    OnShowOrDownloadHelp(false);
                    break;
                case "btnDownloadHelp":
                    OnShowOrDownloadHelp(true);
                    break;
                case "btnUserGuide":
                    OnShowUserGuide();
                    break;

                /* Taskbar icons */

                case "btnNewStart":
                case "btnNew":
                    // Creating a model is followed at once by a switch to edition mode with the
                    // user's presentation-actions preference.
                    OnCreateModel(); OnChangeMode(ViewMode.Edition, _modelerRuntime.Preferences.UserPrefs.ShowPresentationActions);
                    break;
                case "btnNewBlankModel":
                    // The blank-model button passes the collaboration button's Checked state, not
                    // its own, so the new model's kind follows that control.
                    OnCreateModel(btnNewCollaborationModel.Checked); 
                    OnChangeMode(ViewMode.Edition, _modelerRuntime.Preferences.UserPrefs.ShowPresentationActions);
                    break;
                case "btnNewCollaborationModel":
                    // The collaboration and create-project buttons pass the same flag to
                    // OnCreateModel and then switch to edition mode.
                    OnCreateModel(btnNewCollaborationModel.Checked);
                    OnChangeMode(ViewMode.Edition, _modelerRuntime.Preferences.UserPrefs.ShowPresentationActions);
                    break;
                case "btnCreateProject":
                    OnCreateModel(btnNewCollaborationModel.Checked);
                    OnChangeMode(ViewMode.Edition, _modelerRuntime.Preferences.UserPrefs.ShowPresentationActions);
                    break;
                case "btnOpenStart":
                case "btnOpen":
                case "btnOpenModelFile":
                    // Opening a project is always followed by the switch to edition mode, on the
                    // same pattern as creating one.
                    OnOpenProject();
                    OnChangeMode(ViewMode.Edition, _modelerRuntime.Preferences.UserPrefs.ShowPresentationActions);
					break;
                case "btnSaveStart":
                case "btnSave":
                case "btnSaveBS":
                    // Save, quick print, undo and redo are toolbar shortcuts that call their
                    // handlers directly with no arguments.
                    OnSave();
                    break;
                case "btnQuickPrintStart":
                case "btnQuickPrint":
                case "btnQuickPrintBS":
                    OnQuickPrint();
                    break;
                case "btnUndo":
                    OnUndo();
                    break;
                case "btnRedo":
                    OnRedo();
                    break;

                /* Styles */

                case "btnBlueStyleSC":
                    // The shortcut ("SC") style buttons repeat the ribbon style cases with the
                    // same style and color pairs.
                    OnSetStyle(EVisualStyle.Blue, Color.Blue);
                    break;
                case "btnDarkStyleSC":
                    OnSetStyle(EVisualStyle.Dark, Color.Black);
                    break;
                case "btnSilverStyleSC":
                    OnSetStyle(EVisualStyle.Silver, Color.Silver);
                    break;

                /* Modes */

                case "btnCoreModeSC":
                    // The shortcut mode buttons use the same unchecked guard as the ribbon mode
                    // buttons.
                    if (!buttonItem.Checked)
                        OnSetMode(UserMode.Basic);
                    break;
                case "btnExtendedModeSC":
                    if (!buttonItem.Checked)
                        OnSetMode(UserMode.Advanced);
                    break;

                /* Languages */

                case "btnEnglishLanguageSC":
                    // The shortcut menu offers more languages than the ribbon group, and each uses
                    // the same guard before OnSetLanguage.
                    if (!buttonItem.Checked)
                        OnSetLanguage("en");
                    break;
                case "btnSpanishLanguageSC":
                    if (!buttonItem.Checked)
                        OnSetLanguage("es");
                    break;
                case "btnDeutschLanguageSC":
                    if (!buttonItem.Checked)
                        OnSetLanguage("de");
                    break;
                case "btnFrancaisLanguageSC":
                    if (!buttonItem.Checked)
                        OnSetLanguage("fr");
                    break;
                case "btnPortugueseLanguageSC":
                    if (!buttonItem.Checked)
                        OnSetLanguage("pt");
                    break;
                case "btnRussianLanguageSC":
                    if (!buttonItem.Checked)
                        OnSetLanguage("ru");
                    break;
                case "btnChineseLanguageSC":
                    // Chinese is passed with a region, "zh-CN", while the other languages pass a
                    // two-letter code.
                    if (!buttonItem.Checked)
                        OnSetLanguage("zh-CN");
                    break;
                case "btnDutchLanguageSC":
                    if (!buttonItem.Checked)
                        OnSetLanguage("nl");
                    break;
                case "btnItalianoLanguageSC":
                    if (!buttonItem.Checked)
                        OnSetLanguage("it");
                    break;
                case "btnJapaneseLanguageSC":
                    if (!buttonItem.Checked)
                        OnSetLanguage("ja");
                    break;

                /* Other */
                case "btnCollapseRibbonSC":
                    // Flips the ribbon between expanded and collapsed based on its current state.
                    this.mainRibbon.Expanded = !this.mainRibbon.Expanded;
                    break;
            }

            // Runs after every command, including names that match no case, so the overview panel
            // always ends up showing the active diagram cast to Diagram.
            this.Overview.Diagram = (Diagram)_activeDiagram;
        }
        #endregion
    }
}
