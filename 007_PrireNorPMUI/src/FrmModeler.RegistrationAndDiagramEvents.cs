#region using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Xml;
using System.Collections.Generic;

using DevComponents.DotNetBar;
using DevComponents.AdvTree;
using DevComponents.Editors;

using PrireNor.PM.Resources;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Common;

using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Editing;
using PrireNor.PM.UI.Controls.Registration;

using PrireNor.PM.Persistence;
using PrireNor.PM.BusinessLogic.Util;

using Crainiate.ERM4;
using Crainiate.ERM4.Renderers;

using PrireNor.PM.BusinessLogic.Command;
using PrireNor.PM.UI.Controls.Property.Controls;
using System.Diagnostics;
using PrireNor.PM.Resources.General;

#endregion using directives

namespace PrireNor.PM.UI
{
    /// <summary>
    /// UI.
    /// </summary>
    public partial class FrmModeler : FrmModelerBase, IView, IMainView, IMenuListener
    {
        #region <group> Methods

        #region <subgroup general>
        /// <summary>
        /// Updates the element properties title.
        /// </summary>
        /// <param name="element">The element.</param>
        private void UpdateElementPropertiesTitle(GraphicalElementBase element)
        {
            // A name that is null or only whitespace is replaced by the localized name of the
            // element type. The caption is therefore never just "caption - ".
            string displayName = element.DisplayName;
            if (displayName != null)
                displayName = displayName.Trim();
            if (String.IsNullOrEmpty(displayName))
                displayName = ShapeTypeUtil.LocalizeName(new ElementDescriptor
            {
                Type = element.ElementType,
            });
            dciElementProperties.Text = Resources.UI.Messages.ElementPropertiesCaption
                + " - "
                + displayName;
        }
        #endregion <subgroup general>

        #region <subgroup forms>

        private static DateTime GetDateReminder(int days)
        {
            return DateTime.Now.AddDays(days);
        }

        /// <summary>
        /// Registers the user.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="url">The URL.</param>
        /// <param name="registerForm">if set to <c>true</c> [register form].</param>
        /// <param name="isValidating">if set to <c>true</c> [is validating].</param>
        /// <param name="forceRegistration">if set to <c>true</c> [force registration].</param>
        /// <param name="showCancelButton">if set to <c>true</c> [show cancel button].</param>
        /// <returns><c>true</c> if the user was registered.</returns>
        private bool RegisterUser(User user, string url, bool registerForm, bool isValidating, bool forceRegistration, bool showCancelButton)
        {
            try
            {
                /* Open browser */
                if (!isValidating)
                {
                    try
                    {
                        string Culture = _modelerRuntime.Preferences.UserPrefs.Culture;

                        // Only a preference culture of exactly "es" maps to es-CO. Every other
                        // value, including "es-ES", falls back to en-US. A null Culture throws
                        // here, which the empty catch below absorbs, and no browser opens.
                        if(Culture.CompareTo("es") == 0)
                        {
                            Culture = "es-CO";
                        }
                        else
                        {
                            Culture = "en-US";
                        }

                       // Failing to open the browser is ignored on purpose, so the activation-code
                       // dialog still appears.
                       OS.OpenUrl(string.Format("{0}lang={1}&ver={2}", url, Culture, "2.5.1.1"));
                    }
                    catch
                    {
                    }
                }

                // Both forms are disposed when this block ends. Any values needed from iForm must
                // be read inside it, as Mail is on line 179.
                using (BasicForm bForm = new BasicForm())
                {
                    using (CodeRegister iForm = new CodeRegister())
                    {
                        iForm.Culture = _modelerRuntime.Preferences.UserPrefs.Culture;
                        iForm.Mail = user.Mail;

                        if (isValidating)
                        {
                            iForm.linkGetActivationCode.Visible = false;
                        }
                        else
                        {
                            iForm.linkGetActivationCode.Visible = false;
                        }

                        bForm.Owner = this;
                        bForm.ShowCancelButton = true;
                        bForm.ShowInTaskbar = false;
                        bForm.StartPosition = FormStartPosition.CenterScreen;
                        bForm.Control = iForm;

                        // Only an OK result marks the user as registered and stores the mail from
                        // the form. Any other result returns false and leaves the preferences
                        // unchanged.
                        if (bForm.ShowDialog() == DialogResult.OK)
                        {
                            /* Show message */
                            if (registerForm)
                            {
                                MessageBoxPrireNor.Show(this, Resources.UI.MessageErrorRegistration.UserRegister, Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            else
                            {
                                MessageBoxPrireNor.Show(this, Resources.UI.MessageErrorRegistration.UserValidation, Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }

                            /* Set user register */
                            _modelerRuntime.Preferences.AppPrefs.IsRegistered = true;
                            _modelerRuntime.Preferences.AppPrefs.UserEmail = iForm.Mail;

                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Shows the register form.
        /// </summary>
        /// <param name="forceRegistration">if set to <c>true</c> [force registration].</param>
        /// <param name="showCancelButton">if set to <c>true</c> [show cancel button].</param>
        public virtual void ShowRegisterForm(bool forceRegistration, bool showCancelButton)
        {
            // The prompt is considered only when a cancel button is requested, or when the user is
            // unregistered and registration is forced. An unregistered user with forceRegistration
            // false and no cancel button never sees it from here.
            if (showCancelButton || (!_modelerRuntime.Preferences.AppPrefs.IsRegistered && forceRegistration != false))
            {
                string registerReminderDateXml = _modelerRuntime.Preferences.AppPrefs.RegisterReminderDate;
                CultureInfo culture = CultureInfo.InvariantCulture;
                DateTime registerReminderDate = DateTime.MinValue;
                try
                {
                    // The date is read with the invariant culture because it is written that way
                    // below. Parsing with the user's culture could swap day and month, or fail
                    // outright.
                    registerReminderDate = DateTime.Parse(registerReminderDateXml, culture);
                }
                catch(Exception)
                {
                    //So, it takes the default value of registerReminderDate.
                }

                // The prompt opens when no reminder date is stored, the stored date is today or
                // earlier, or registration is forced. A date that fails to parse leaves
                // DateTime.MinValue, which is always on or before today, so bad text also shows
                // the prompt.
                if (String.IsNullOrEmpty(registerReminderDateXml) || (registerReminderDate <= DateTime.Now.Date) || forceRegistration)
                {
                    // The loop repeats the prompt until one of three things happens: the user
                    // picks "later", a registration attempt succeeds, or the dialog is closed
                    // without OK. A failed or cancelled registration shows the prompt again.
                    while (true)
                    {
                        using (BasicForm bForm = new BasicForm())
                        {
                            bForm.ShowCancelButton = showCancelButton;
                            bForm.ShowInTaskbar = false;
                            bForm.StartPosition = FormStartPosition.CenterScreen;

                            AskRegistration iForm = new AskRegistration();
                            bForm.Control = iForm;
                            DialogResult result = bForm.ShowDialog();

                            if (result == DialogResult.OK)
                            {
                                // Registration types are compared through their string names, not
                                // their enum values, so both sides must stay the same enum type
                                // for the names to match.
                                string registrationType = iForm.RegisterType.ToString();
                                if (registrationType == RegistrationType.RegisterLater.ToString())
                                {
                                    // If the chosen reminder option matches none of the branches,
                                    // an empty string is stored. The next start then finds an
                                    // empty date and prompts straight away.
                                    string xmlDate = "";
                                    if(iForm.RegisterReminderDate == RegisterRemiderDate.Tomorrow)
                                    {
                                        // The time part is dropped before saving, so the reminder
                                        // is due from midnight of the target day. That matches the
                                        // comparison with DateTime.Now.Date above.
                                        xmlDate = GetDateReminder(1).Date.ToString(culture);
                                    }
                                    else if (RegisterRemiderDate.InTwoWeeks == iForm.RegisterReminderDate)
                                    {
                                        // InTwoWeeks adds 15 days here, not 14. For example,
                                        // choosing it on the 1st gives a reminder on the 16th.
                                        xmlDate = GetDateReminder(15).Date.ToString(culture);
                                    }
                                    else if (RegisterRemiderDate.InWeek == iForm.RegisterReminderDate)
                                    {
                                        xmlDate = GetDateReminder(7).Date.ToString(culture);
                                    }
                                    _modelerRuntime.Preferences.AppPrefs.RegisterReminderDate = xmlDate;
                                    break;
                                }
                                else
                                {
                                    bool ok = false;
                                    User user = new User();

                                    if (registrationType == RegistrationType.RegisterNow.ToString())
                                    {
                                        ok = RegisterUser(user, "http://www.modeler-registration.example/modeler/registration/register2.aspx?", true, false, forceRegistration, showCancelButton);
                                    }
                                    else if (registrationType == RegistrationType.isRegistered.ToString())
                                    {
                                        ok = RegisterUser(user, "http://www.modeler-registration.example/modeler/registration/validateuser2.aspx?", false, true, forceRegistration, showCancelButton);
                                    }

                                    /* Update register */
                                    _modelerRuntime.Preferences.AppPrefs.IsRegistered = ok;
                                    if (ok)
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Closing or cancelling the prompt without OK postpones it by one
                                // day, the same as choosing Tomorrow.
                                string xmlDate = GetDateReminder(1).Date.ToString(culture);
                                _modelerRuntime.Preferences.AppPrefs.RegisterReminderDate = xmlDate;
                                break;

                            }
                        }
                    }
                }
            }
        }
        #endregion <subgroup forms>

        #region <subgroup events>

        /// <summary>
        /// Does the diagram added.
        /// </summary>
        /// <param name="args">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.DiagramEventArgs"/> instance containing the event data.</param>
        private void DoDiagramAdded(DiagramEventArgs args)
        {
            //	Show the new diagram.
            ShowDiagram(args.Diagram, args.ShowSelected);
        }

        /// <summary>
        /// Does the diagram properties changed.
        /// </summary>
        /// <param name="args">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.DiagramEventArgs"/> instance containing the event data.</param>
        private void DoDiagramPropertiesChanged(DiagramEventArgs args)
        {
            EditableTabItem tabItem = GetDocumentTabItem(args.Diagram.Id.ToString());
            if (tabItem != null)
            {
                tabItem.RealText = GetDocumentTabText(args.Diagram.DisplayName, Resources.UI.Messages.Diagram);
            }
        }

        /// <summary>
        /// Does the diagram removed.
        /// </summary>
        /// <param name="args">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.DiagramEventArgs"/> instance containing the event data.</param>
        private void DoDiagramRemoved(DiagramEventArgs args)
        {
            // Document tabs are keyed by the Id string of the diagram or subprocess. The same key
            // is used to find and close tabs throughout this file.
            CloseDocument(args.Diagram.Id.ToString());

            // With true as its second argument, the subprocess lookup returns nested subprocesses
            // too, so the tab of every subprocess opened from the removed diagram is closed with
            // it.
            List<SubProcess> list = BPMN20ModelUtil.GetSubProcesses(args.Diagram, true);
            foreach (SubProcess subprocess in list)
            {
                CloseDocument(subprocess.Id.ToString());
            }
        }

        /// <summary>
        /// Does the element added.
        /// </summary>
        /// <param name="args">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs"/> instance containing the event data.</param>
        private void DoElementAdded(GraphicalElementEventArgs args)
        {
            if (ActiveDiagram == null)
                return;
            SetFormattingInfo(args.GraphicalElement.GraphicalProperties.Formatting);
        }
        /// <summary>
        /// Does the element font changed.
        /// </summary>
        /// <param name="graphicalElementEventArgs">The graphical element event args.</param>
        private void DoElementFontChanged(GraphicalElementEventArgs graphicalElementEventArgs)
        {
            if (ActiveDiagram != null)
            {
                ShowFormatInfo(ActiveDiagram);
            }
        }
        /// <summary>
        /// Does the element properties changed.
        /// </summary>
        /// <param name="args">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs"/> instance containing the event data.</param>
        private void DoElementPropertiesChanged(GraphicalElementEventArgs args)
        {
            if (args.GraphicalElement.ElementType == ElementType.SubProcess)
            {
                SubProcess subprocess = (SubProcess)args.GraphicalElement;
                EditableTabItem tabItem = GetDocumentTabItem(subprocess.Id.ToString());
                if (tabItem != null)
                    tabItem.RealText = GetDocumentTabText(subprocess.DisplayName, Resources.UI.Messages.SubProcess);
            }
            else if (args.GraphicalElement.ElementType == ElementType.Participant)
            {
                Participant process = (Participant)args.GraphicalElement;
                EditableTabItem tabItem = GetDocumentTabItem(process.Id.ToString());
                if (tabItem != null)
                    tabItem.RealText = GetDocumentTabText(process.DisplayName, "Process");
            }

            // The properties title is refreshed only when both the validations bar and the
            // properties panel are visible.
            if (barValidations.Visible)
                if (dciElementProperties.Visible)
                    UpdateElementPropertiesTitle(args.GraphicalElement);
        }

        /// <summary>
        /// Does the element removed.
        /// </summary>
        /// <param name="args">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs"/> instance containing the event data.</param>
        private void DoElementRemoved(GraphicalElementEventArgs args)
        {
            if (args.GraphicalElement.ElementType == ElementType.SubProcess)
            {
                SubProcess subprocess = (SubProcess)args.GraphicalElement;
                CloseDocument(subprocess.Id.ToString());
            }
        }

        /// <summary>
        /// Does the element type changed.
        /// </summary>
        /// <param name="args">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs"/> instance containing the event data.</param>
        private void DoElementTypeChanged(GraphicalElementEventArgs args)
        {
            // An element whose type has just become CallActivity loses its tab. The tab is keyed
            // by the element's Id, which stays the same across the type change.
            if (args.GraphicalElement.ElementType == ElementType.CallActivity)
            {
                CallActivity callactivity = (CallActivity)args.GraphicalElement;
                CloseDocument(callactivity.Id.ToString());
            }
        }

        /// <summary>
        /// Called when [check spell form dictionary changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnCheckSpellFormDictionaryChanged(object sender, EventArgs e)
        {
            // Check the sender type.
            CheckSpellForm form = sender as CheckSpellForm;
            if (form == null)
            {
                return;
            }

            // Se verifica la orotgrafia en el modelo de datos.
            Cursor.Current = Cursors.WaitCursor;

            // Write the culture lcid in preferences.
            _modelerRuntime.Preferences.AppPrefs.DictionaryLanguage = form.DictionaryLanguage;

            // Activate the spell checker, verify the preferences and update the UI spelling components
            _modelerRuntime.Speller.Spell(_elementManager.DiagramModel);
            if (_modelerRuntime.Preferences.AppPrefs.ShowSpellingMistakes)
            {
                if (ActiveDiagram != null)
                {
                    ActiveDiagram.ShowSpellingMistakesIcon();
                    ActiveDiagram.Refresh();
                }
            }
            InitializeDictionaryLanguageList();

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Called when [check spell form dictionary restarted].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnCheckSpellFormDictionaryRestarted(object sender, EventArgs e)
        {
            _modelerRuntime.Speller.Spell(_elementManager.DiagramModel);
        }

        /// <summary>
        /// Called when [check spell form replace text].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs"/> instance containing the event data.</param>
        private void OnCheckSpellFormReplaceText(object sender, GraphicalElementEventArgs e)
        {
            // Check the attributes.
            if (e == null)
            {
                return;
            }

            // Check the sender type.
            CheckSpellForm form = sender as CheckSpellForm;
            if (form == null)
            {
                return;
            }

            // Update the event args.
            e.DiagramId = ActiveDiagram.EditedDiagram.Id;
            if (ActiveDiagram.EditedSubProcess != null)
            {
                e.SubProcessId = ActiveDiagram.EditedSubProcess.Id;
            }

            // Fire the commandmanager.
            this.OnExecutingCommand(e);
        }

        /// <summary>
        /// Called when [check spell form replace all].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.CollectionCommandEventArgs"/> instance containing the event data.</param>
        private void OnCheckSpellFormReplaceAll(object sender, CollectionCommandEventArgs args)
        {
            // Check the attributes.
            if (args == null)
            {
                return;
            }

            // Update subcommands information.
            foreach (BaseElementEventArgs baseEventArgs in args.SubCommandEventArgs)
            {
                // For Replace All, each subcommand locates its own diagram and subprocess from its
                // first element to replace, because the items can lie in different diagrams. A
                // subcommand with an empty ElementsToReplace list throws here.
                GraphicalElementEventArgs eventArgs = baseEventArgs as GraphicalElementEventArgs;
                if (eventArgs != null)
                {
                    // Update diagram and subprocess info.
                    Collaboration diagram = BPMN20ModelUtil.GetDiagramByElement(_elementManager.DiagramModel, eventArgs.ElementsToReplace[0].Id);
                    if (diagram != null)
                    {
                        SubProcess subprocess = BPMN20ModelUtil.GetParentSubProcess(diagram, eventArgs.ElementsToReplace[0]);
                        eventArgs.DiagramId = diagram.Id;
                        if (subprocess != null)
                        {
                            eventArgs.SubProcessId = subprocess.Id;
                        }
                    }
                }
            }

            // Update the event args.
            args.DiagramId = ActiveDiagram.EditedDiagram.Id;

            // Fire the commandmanager.
            this.OnExecutingCommand(args);
        }

        /// <summary>
        /// Called when [check spell form show element].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.ItemEventArgs&lt;GraphicalElementBase&gt;"/> instance containing the event data.</param>
        private void OnCheckSpellFormShowElement(
            object sender,
            ItemEventArgs<GraphicalElementBase> e)
        {
            // Check the sender type.
            CheckSpellForm form = sender as CheckSpellForm;
            if (form == null)
            {
                return;
            }

            if (e.Item == null)
            {
                return;
            }

            ValidationMessage validationMessage = new ValidationMessage();

            validationMessage.Elements = new List<GraphicalElementBase>();
            validationMessage.Elements.Add(e.Item);

            //Check if the BPMN editor is shown, and if the element belongs to this diagram.
            Collaboration diagram = null;
            GraphicalElementBase element;
            // The first pass looks only at the top level of each open diagram. Nested subprocesses
            // are searched only if that pass finds nothing, and then the open subprocess is
            // recorded.
            foreach (DiagramFlowChart flowchart in this._flowchartManager.FlowCharts)
            {
                element = BPMN20ModelUtil.GetElement(flowchart.EditedDiagram, e.Item.Id);
                if (element != null)
                {
                    diagram = flowchart.EditedDiagram;
                    break;
                }
            }

            SubProcess subprocessSelected = null;
            if (diagram == null)
            {
                // Searcheach collaboration if the BPMN editor is shown, and if the element belongs to this diagram.
                foreach (DiagramFlowChart flowchart in this._flowchartManager.FlowCharts)
                {
                    List<SubProcess> subprocesses = BPMN20ModelUtil.GetSubProcesses(flowchart.EditedDiagram, true);
                    foreach (SubProcess subprocess in subprocesses)
                    {
                        GraphicalElementBase geb = subprocess.GetGraphicalElement(e.Item.Id);
                        if (geb != null)
                        {
                            subprocessSelected = subprocess;
                            diagram = flowchart.EditedDiagram;
                            break;
                        }
                    }
                    if (subprocessSelected != null && diagram != null)
                    {
                        break;
                    }
                }
            }

            // If the element is found in no open diagram, both values stay null, and the
            // validation message carries no diagram.
            validationMessage.Diagram = diagram;
            validationMessage.SubProcess = subprocessSelected;

            OnShowValidationMessage(validationMessage);
        }

        /// <summary>
        /// Called when [edit categories].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void CommentController_EditCategories(object sender, EventArgs e)
        {
            OnEditCategories();
        }

        /// <summary>
        /// Called when [go to element].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.ItemEventArgs&lt;System.Guid&gt;"/> instance containing the event data.</param>
        private void CommentController_GoToElement(object sender, ItemEventArgs<Guid> e)
        {
            //Searcheach diagram if the BPMN editor is shown, and if the element belongs to this diagram.
            Collaboration diagram = null;
            SubProcess subprocess = null;
            GraphicalElementBase selectedElement = null;
            // Unlike the spell-check lookup, this searches every diagram in the model recursively,
            // not just the open ones. The first match wins.
            foreach (Collaboration mainObject in (List<Collaboration>)_elementManager.DiagramModel.Diagrams)
            {
                selectedElement = BPMN20ModelUtil.GetElementRecursive(mainObject, e.Item);

                if (selectedElement == null)
                    continue;

                subprocess = BPMN20ModelUtil.GetParentSubProcess(mainObject, selectedElement);
                diagram = mainObject;

                break;
            }

            if (selectedElement != null && diagram != null)
            {
                List<GraphicalElementBase> elementsForSelect = new List<GraphicalElementBase>();
                elementsForSelect.Add(selectedElement);

                if (subprocess != null)
                {
                    // Selection happens on the flowchart before it is shown, so the element is
                    // already selected when the tab comes forward.
                    DiagramFlowChart df = GetFlowChart(diagram, subprocess);
                    df.SelectElements(elementsForSelect);
                    ShowDiagram(diagram, subprocess);
                }
                else
                {
                    DiagramFlowChart df = GetFlowChart(diagram);
                    df.SelectElements(elementsForSelect);
                    ShowDiagram(diagram);
                }
            }
            else
            {
                //Element does not exist anymore. show a message
                MessageBoxPrireNor.Show(this, Resources.UI.Messages.CollabComments_FileNoExist, Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        #endregion <subgroup events>

        #region <sugroup generic control events>

        /// <summary>
        /// Opens the first dropped model file.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DragEventArgs"/> instance containing the event data.</param>
        private void FrmModeler_DragDrop(object sender, DragEventArgs e)
        {
            // Only the first existing file with a model extension is opened. The remaining dropped
            // files are ignored.
            string[] filePaths = (string[])(e.Data.GetData(DataFormats.FileDrop));
            foreach (string file in filePaths)
            {
                if (System.IO.File.Exists(file) && PersistenceUtil.HasModelerExtension(file))
                {
                    RecentProject recentProject = new RecentProject(file, System.IO.Path.GetFileNameWithoutExtension(file));
                    OnOpenRecentProject(recentProject);
                    break;
                }
            }
        }

        /// <summary>
        /// Accepts dragged files.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DragEventArgs"/> instance containing the event data.</param>
        private void FrmModeler_DragEnter(object sender, DragEventArgs e)
        {
            // Without setting Effect, Windows Forms refuses the drop and DragDrop never fires.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Called when [calling undo].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnDiagramCallingUndo(object sender, EventArgs e)
        {
            OnUndo();
        }

        /// <summary>
        /// Called when [calling redo].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnDiagramCallingRedo(object sender, EventArgs e)
        {
            OnRedo();
        }

        /// <summary>
        /// Called when [closing flow chart].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnDiagramClosingFlowChart(object sender, EventArgs e)
        {
            DiagramFlowChart flowchart = this.ActiveDiagram;
            if (flowchart != null)
            {
                if (flowchart.EditedSubProcess != null)
                {
                    CloseDocument(flowchart.EditedSubProcess.Id.ToString());
                }
                else
                {
                    CloseDocument(flowchart.EditedDiagram.Id.ToString());
                }
            }
        }

        /// <summary>
        /// Called when [diagram got focus].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnDiagramGotFocus(object sender, EventArgs e)
        {
            DiagramFlowChart control = sender as DiagramFlowChart;
            // Refreshing on focus is skipped when the control is already the active diagram. This
            // avoids redundant updates as focus returns.
            if (control != null && control != this.ActiveDiagram)
            {
                ShowFormatInfo(control);
                OnDiagramShown(control);
            }
        }

        /// <summary>
        /// Called when [diagram mouse up].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void OnDiagramMouseUp(object sender, MouseEventArgs e)
        {
            if (this.ActiveDiagram != null && this.ActiveDiagram.Focused)
            {
                ShowFormatInfo(this.ActiveDiagram);
                UpdateElementPropertiesControl(false);
            }
        }

        private void OnDiagramShowingElementProperties(object sender, BpmnElementEventArgs<BaseElement> e)
        {
            this.UpdateElementPropertiesControl(e.Element, true);
        }

        /// <summary>
        /// Called when [diagram zoom changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnDiagramZoomChanged(object sender, EventArgs e)
        {
            DiagramFlowChart diagram = sender as DiagramFlowChart;
            if (diagram != null)
            {
                RefreshZoomControls(diagram.Zoom);
            }
        }

        /// <summary>
        /// Run when the tab item in the main diagrams is clicked with the right button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        protected virtual void OnDocumentTabMouseUp(object sender, MouseEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            SuperTabItem tabItem = sender as SuperTabItem;
            // The diagram-browser tab gets no context menu.
            if (tabItem != null && tabItem != TabItemDiagramBrowser)
            {
                // Select the tab.
                TabControlDocuments.SelectedTab = tabItem;

                // Open the context menu
                if (_mode == ViewMode.ModelExplorer)
                {
                    _contextMenuManager.ShowContextMenu(this, TabControlDocuments, tabItem, _elementManager.DiagramModel);
                }
                else
                {
                    _contextMenuManager.ShowContextMenu(this, TabControlDocuments, tabItem);
                }
            }
        }

        /// <summary>
        /// Called when [tab text changing] is fired in the ducument tabs.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PrireNor.PM.UI.Controls.Editing.TextChangingEventArgs"/> instance containing the event data.</param>
        private void OnDocumentTabTextChanging(object sender, TextChangingEventArgs e)
        {
            EditableTabItem tabItem = sender as EditableTabItem;
            if (tabItem != null)
            {
                // The inline edit is always cancelled. A rename is applied only through the
                // command issued below, which refreshes the tab text through the property-changed
                // handlers. Empty, reserved or duplicate names are dropped silently.
                e.Cancel = true;
                if (String.IsNullOrEmpty(e.NewText))
                {
                    return;
                }
                DiagramFlowChart diagramChart = tabItem.AttachedControl as DiagramFlowChart;
                if (diagramChart != null)
                {
                    if (diagramChart.EditedSubProcess == null)
                    {
                        // Check the new name.
                        if (e.NewText.ToLower().Contains("Default diagram".ToLower())
                            || e.NewText.ToLower().Contains("Diagrama por defecto".ToLower()))
                        {
                            return;
                        }
                        foreach (Collaboration diagram in _elementManager.DiagramModel.Diagrams)
                        {
                            // Diagram names must be unique regardless of case. The diagram being
                            // renamed is skipped, so a case-only change of its own name is
                            // allowed.
                            if (diagram.Id.CompareTo(diagramChart.EditedDiagram.Id) != 0)
                            {
                                if (e.NewText.ToLower().CompareTo(diagram.DisplayName.ToLower()) == 0)
                                {
                                    return;
                                }
                            }
                        }
                        //Change the diagram name

                        Collaboration newDiagram = (Collaboration)diagramChart.EditedDiagram.Clone();
                        newDiagram.DisplayName = e.NewText;

                        DiagramEventArgs args = new DiagramEventArgs(CommandType.ChangeElementProperties.ToString(), newDiagram);

                        OnExecutingCommand(args);
                    }
                    else
                    {
                        SubProcess oldParentSub = BPMN20ModelUtil.GetParentSubProcess(diagramChart.EditedDiagram,
                                                                                      diagramChart.EditedSubProcess);
                        SubProcess newSubprocess = (SubProcess)diagramChart.EditedSubProcess.Clone();
                        newSubprocess.DisplayName = e.NewText;

                        // Check if the editedsubprocess is root.
                        GraphicalElementEventArgs eventArgs = new GraphicalElementEventArgs(CommandType.ChangeElementProperties.ToString(), diagramChart.EditedDiagram.Id);
                        // SubProcessId is the parent of the edited subprocess, or null when it
                        // sits at the diagram root. This tells the command where the element
                        // lives.
                        eventArgs.SubProcessId = oldParentSub == null ? null : new Guid?(oldParentSub.Id);
                        eventArgs.GraphicalElement = newSubprocess;

                        OnExecutingCommand(eventArgs);
                    }
                }
            }
        }
        /// <summary>
        /// Called when [find replace replace text].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnFindReplaceReplaceText(object sender, EventArgs args)
        {
            FindReplaceForm form = sender as FindReplaceForm;
            if (form == null)
            {
                return;
            }

            string oldText = form.TextOld;
            string newText = form.TextNew;

            // Create the event arguments data.
            GraphicalElementEventArgs eventArgs = new GraphicalElementEventArgs(
                CommandType.ReplaceElementText.ToString());
            // Find-and-replace assumes an active diagram. Only the elements that the form
            // collected are replaced.
            eventArgs.DiagramId = ActiveDiagram.EditedDiagram.Id;
            eventArgs.OldText = oldText;
            eventArgs.NewText = newText;
            eventArgs.ElementsToReplace.AddRange(form.ElementsToReplace);

            this.OnExecutingCommand(eventArgs);
        }
        #endregion <sugroup generic control events>
        #endregion <group>
    }
}
