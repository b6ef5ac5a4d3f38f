using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessLogic.Command;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.Common;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>
    /// The modeler window as Main builds it, and its model jobs run from its ribbon commands.
    /// The user's settings folder is a temporary one (XDG_DATA_HOME).
    /// </summary>
    public partial class ModelerWindowTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "modeler-" + Guid.NewGuid().ToString("N"));

        public ModelerWindowTests()
        {
            Directory.CreateDirectory(_home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _home);
        }

        public void Dispose()
        {
            _answerer?.Dispose();
            try { Directory.Delete(_home, true); } catch (IOException) { }
        }

        private static T Field<T>(object form, string name)
        {
            for (Type t = form.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(form);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>What a click on a ribbon item does: the item raises its Click.</summary>
        private static void Click(FrmModeler form, string item)
        {
            Field<BaseItem>(form, item).RaiseClick();
            Application.DoEvents();
        }

        /// <summary>Texts of the message windows the modeler showed; each is cancelled (the first start asks the user to register).</summary>
        private readonly System.Collections.Generic.List<string> _messages = new System.Collections.Generic.List<string>();

        /// <summary>What the user picks in the next file or folder dialogs, in turn.</summary>
        private readonly System.Collections.Generic.Queue<string> _picks = new System.Collections.Generic.Queue<string>();

        /// <summary>Windows that the test looks at while they are open (the form, then its texts).</summary>
        private readonly System.Collections.Generic.List<Form> _seen = new System.Collections.Generic.List<Form>();

        /// <summary>What the user does in a window of the given type while it is open; answered windows are not cancelled.</summary>
        private readonly System.Collections.Generic.Dictionary<string, Action<Form>> _answers = new System.Collections.Generic.Dictionary<string, Action<Form>>();

        private static System.Collections.Generic.IEnumerable<Control> AllControls(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(AllControls));

        /// <summary>Whether a rectangle on the screen lies within the control and every window holding it, so it is seen.</summary>
        private static bool Seen(Control c, System.Drawing.Rectangle r) => c == null || c.RectangleToScreen(c.ClientRectangle).Contains(r) && Seen(c.Parent, r);

        private static string Texts(Control c) => c.Text + " " + string.Join(" ", c.Controls.Cast<Control>().Select(Texts));

        /// <summary>
        /// Answers the modal windows as a user would: a file dialog (Mono's dialogs are forms owned by
        /// their CommonDialog) gets the next picked path typed in and its Open/Save button pressed, a folder
        /// dialog the next picked folder and OK; a window with an answer set for
        /// its type gets it; any other window (messages, the first start's registration) is read and cancelled.
        /// </summary>
        private void AnswerDialogs()
        {
            var answer = _answerer = new Timer { Interval = 300 };
            bool busy = false;
            answer.Tick += (s, e) =>
            {
                if (busy) return;
                busy = true;
                foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!open.Modal || !open.Visible || _seen.Contains(open)) continue;
                    FieldInfo owner = open.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
                    var dialog = owner?.GetValue(open) as CommonDialog;
                    if (dialog != null)
                    {
                        _messages.Add(open.Text);
                        if (_picks.Count == 0)
                        {
                            // Nothing picked: the user cancels the dialog.
                            open.DialogResult = DialogResult.Cancel;
                        }
                        else if (dialog is FileDialog)
                        {
                            // The user types the file's name and presses Open (or Save).
                            Field<ComboBox>(dialog, "fileNameComboBox").Text = _picks.Dequeue();
                            Field<Button>(dialog, "openSaveButton").PerformClick();
                        }
                        else
                        {
                            ((FolderBrowserDialog)dialog).SelectedPath = _picks.Dequeue();
                            open.DialogResult = DialogResult.OK;
                        }
                    }
                    else if (_answers.TryGetValue(open.GetType().Name, out Action<Form> act))
                    {
                        // Run after this tick, so that the windows the answer opens are answered too.
                        _seen.Add(open);
                        _messages.Add(Texts(open).Trim());
                        Form window = open;
                        window.BeginInvoke((Action)(() =>
                        {
                            try { act(window); }
                            catch (Exception ex) { _messages.Add(ex.ToString()); window.DialogResult = DialogResult.Cancel; }
                        }));
                    }
                    else
                    {
                        _messages.Add(Texts(open).Trim());
                        open.DialogResult = DialogResult.Cancel;
                    }
                }
                busy = false;
            };
            answer.Start();
        }

        private Timer _answerer;

        /// <summary>
        /// What the user does in a documentation wizard: on each page everything offered is chosen
        /// ("Go all": the diagrams, then each diagram's elements), Next; then Finish.
        /// </summary>
        private static void NextAndFinish(Form wizard)
        {
            Func<string, Button[]> buttons = name => AllControls(wizard).OfType<Button>().Where(b => b.Name.EndsWith(name, StringComparison.OrdinalIgnoreCase) && b.Visible).ToArray();
            for (int page = 0; page < 5; page++)
            {
                foreach (Button all in buttons("btnGoAll")) all.PerformClick();
                if (buttons("btnNext").Length == 0 || !buttons("btnNext")[0].Enabled) break;
                buttons("btnNext")[0].PerformClick();
            }
            buttons("btnFinish")[0].PerformClick();
        }

        private FrmModeler Open()
        {
            if (_answerer == null) AnswerDialogs();
            // Mono's file dialogs open in the last folder of their settings, shared by all runs, else in a
            // Desktop folder; either may be gone (then the dialog asks for a folder first): they open here.
            typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig")?.GetMethod("SetValue").Invoke(null, new object[] { "FileDialog", "LastFolder", _home });
            var form = new FrmModeler();
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>A new model (the New button) whose diagram holds two user tasks joined by a sequence flow, drawn through the window's commands.</summary>
        private static Collaboration NewModelWithTwoTasks(FrmModeler form)
        {
            Click(form, "btnNew");
            Collaboration diagram = form.DiagramModel.Diagrams[0];
            MethodInfo execute = typeof(FrmModeler).GetMethod("OnExecutingCommand", BindingFlags.Instance | BindingFlags.NonPublic);
            Func<float, GraphicalElementEventArgs> task = x =>
            {
                var add = new GraphicalElementEventArgs(CommandType.AddElement.ToString(), diagram.Id);
                add.ElementType = new ElementDescriptor { Type = ElementType.UserTask };
                add.GraphicalProperties = new GraphicalProperties { X = x, Y = 100, Width = 90, Height = 60 };
                return add;
            };
            execute.Invoke(form, new object[] { task(100) });
            execute.Invoke(form, new object[] { task(300) });
            UserTask[] tasks = BPMN20ModelUtil.GetElements(diagram).OfType<UserTask>().ToArray();
            var flow = new ConnectingObjectEventArgs(CommandType.AddElement.ToString(), diagram.Id);
            flow.ElementType = new ElementDescriptor { Type = ElementType.SequenceFlow };
            flow.GraphicalProperties = new GraphicalProperties();
            flow.StartElementId = tasks[0].Id;
            flow.EndElementId = tasks[1].Id;
            execute.Invoke(form, new object[] { flow });
            return diagram;
        }

        [Fact]
        public void P4_TheModelerWindowOpensWithItsRibbonStencilAndPanels()
        {
            using (FrmModeler form = Open())
            {
                var ribbon = Field<RibbonControl>(form, "mainRibbon");
                Assert.True(form.Visible);
                Assert.Equal(8, ribbon.Items.Count);
                Assert.Contains(Field<RibbonBar>(form, "rbModel").Items.Cast<BaseItem>(), i => i.Name == "btnNew");
                Assert.NotNull(Field<PrireNor.PM.UI.Controls.BpmnStencil>(form, "bpmnStencil").Parent);

                // A tab click shows its panel only.
                Click(form, "rtiView");
                Assert.True(Field<RibbonPanel>(form, "panView").Visible);
                Assert.False(Field<RibbonPanel>(form, "panHome").Visible);
            }
        }

        [Fact]
        public void P4_FirstStartPromptShowsItsChoicesAndEveryRibbonCommandIsOnScreenWhenItsTabIsChosen()
        {
            // The first start's registration prompt: its three choices and the reminder lie within it;
            // Register later and Accept open the window. (The settings are read again from the new, empty
            // folder, as the tests before may have put the prompt off in this process.)
            PrireNor.PM.Persistence.Properties.Settings.Default.Reload();
            var shownChoices = new System.Collections.Generic.List<string>();
            _answers["BasicForm"] = prompt =>
            {
                // The welcome screen that follows is closed.
                if (!AllControls(prompt).Any(c => c.Name == "rbtnRegisterLater")) { prompt.DialogResult = DialogResult.Cancel; return; }
                shownChoices.AddRange(AllControls(prompt).Where(c => (c is CheckBox || c.Name == "ucmbOptions") && c.Visible && Seen(c.Parent, c.RectangleToScreen(c.ClientRectangle))).Select(c => c.Name));
                AllControls(prompt).OfType<CheckBox>().Single(c => c.Name == "rbtnRegisterLater").Checked = true;
                AllControls(prompt).OfType<Button>().Single(b => b.Name == "btnAccept").PerformClick();
            };
            using (FrmModeler form = Open())
            {
                Assert.Equal(new[] { "rbtnRegisterLater", "rbtnRegisterNow", "rbtnRegistered", "ucmbOptions" }, shownChoices.OrderBy(n => n, StringComparer.Ordinal).ToArray());
                Assert.True(form.Visible);

                // Each tab shown, chosen by a click, shows every command of its bars within the window; the
                // simulation tab is shown in the simulation view of a new model.
                var ribbon = Field<RibbonControl>(form, "mainRibbon");
                Action allCommandsShown = () =>
                {
                    ToolStrip tabs = ribbon.Controls.OfType<ToolStrip>().Single(s => s.Items.ContainsKey("rtiHome"));
                    foreach (ToolStripItem tab in tabs.Items.Cast<ToolStripItem>().Where(t => t.Available))
                    {
                        tab.PerformClick();
                        Application.DoEvents();
                        foreach (ToolStrip bar in AllControls(Field<RibbonTabItem>(form, tab.Name).Panel).OfType<ToolStrip>().Where(s => s.Visible))
                            foreach (ToolStripItem item in bar.Items.Cast<ToolStripItem>().Where(i => i.Available))
                                Assert.True(Seen(bar, bar.RectangleToScreen(item.Bounds)), tab.Text + ": " + item.Text);
                    }
                };
                allCommandsShown();
                Click(form, "btnNew");
                Click(form, "btnSimulationView");
                Assert.True(Field<RibbonTabItem>(form, "rtiSimulation").Visible);
                allCommandsShown();
            }
        }

        [Fact]
        public void ArtifactsDrawnOnTheDiagramGetTheirArtifactShapes()
        {
            string picture = Path.Combine(_home, "logo.png");
            using (var bitmap = new System.Drawing.Bitmap(40, 30)) bitmap.Save(picture, System.Drawing.Imaging.ImageFormat.Png);
            using (FrmModeler form = Open())
            {
                Collaboration diagram = NewModelWithTwoTasks(form);
                MethodInfo execute = typeof(FrmModeler).GetMethod("OnExecutingCommand", BindingFlags.Instance | BindingFlags.NonPublic);
                // The stencil's formatted text, header and image (the picture the diagram asks for) dropped on the diagram.
                foreach (ElementType type in new[] { ElementType.FormattedTextArtifact, ElementType.Header, ElementType.ImageArtifact })
                {
                    var add = new GraphicalElementEventArgs(CommandType.AddElement.ToString(), diagram.Id);
                    add.ElementType = new ElementDescriptor { Type = type };
                    add.GraphicalProperties = new GraphicalProperties { X = 100, Y = 300, Width = 90, Height = 60 };
                    add.ImageArtifactPath = picture;
                    execute.Invoke(form, new object[] { add });
                }
                var shapes = ActiveChart(form).Shapes.Values.OfType<PrireNor.PM.UI.Shapes20.PrireNorArtifactShape>().Select(a => a.GetType().Name);
                Assert.Equal(new[] { "FormattedTextArtifactShape", "HeaderArtifactShape", "ImageArtifactShape" }, shapes.OrderBy(n => n).ToArray());
            }
        }

        [Fact]
        public void NewModelEditedUndoneRedoneSavedAndOpenedAgain()
        {
            string file = Path.Combine(_home, "Orders.bpm");
            Guid diagramId;
            using (FrmModeler form = Open())
            {
                Collaboration diagram = NewModelWithTwoTasks(form);
                DiagramModel model = form.DiagramModel;
                diagramId = diagram.Id;
                Assert.Equal(2, BPMN20ModelUtil.GetElements(diagram).OfType<UserTask>().Count());
                Assert.Single(BPMN20ModelUtil.GetElements(diagram).OfType<SequenceFlow>());

                Click(form, "btnUndo");
                Assert.Empty(BPMN20ModelUtil.GetElements(diagram).OfType<SequenceFlow>());
                Click(form, "btnRedo");
                Assert.Single(BPMN20ModelUtil.GetElements(diagram).OfType<SequenceFlow>());

                // The first save asks where (the Save As dialog, with the project file filter).
                _picks.Enqueue(file);
                Click(form, "btnSave");
                Assert.Equal(file, model.Path);
                Assert.True(File.Exists(file));
            }

            using (FrmModeler form = Open())
            {
                _messages.Clear();
                object opened = typeof(FrmModeler).GetMethod("OpenProject", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { file });
                Assert.True((bool)opened, string.Join(" | ", _messages));
                Collaboration reopened = form.DiagramModel.Diagrams.Single(d => d.Id == diagramId);
                Assert.Equal(2, BPMN20ModelUtil.GetElements(reopened).OfType<UserTask>().Count());
                Assert.Single(BPMN20ModelUtil.GetElements(reopened).OfType<SequenceFlow>());
            }
        }

        /// <summary>
        /// What a person's drag from the stencil does on the diagram: the element the stencil drags (the shape
        /// factory's, for the item pressed) enters the diagram, is moved over it and dropped at a point.
        /// </summary>
        private static void Drop(PrireNor.PM.UI.Controls.DiagramFlowChart chart, ElementType type, int x, int y, ElementTypeOptions options = ElementTypeOptions.None)
        {
            var data = new System.Windows.Forms.DataObject(chart.ModelerRuntime.CreateShapeFactory().Create(new ElementDescriptor { Type = type, Options = options }));
            System.Drawing.Point screen = chart.PointToScreen(new System.Drawing.Point(x, y));
            foreach (string step in new[] { "OnDragEnter", "OnDragOver", "OnDragDrop" })
                typeof(Control).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(chart, new object[] { new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.All, DragDropEffects.None) });
            Application.DoEvents();
        }

        /// <summary>A start event and a task joined by a sequence flow, dropped from the stencil on a new model's diagram.</summary>
        private static PrireNor.PM.UI.Controls.DiagramFlowChart NewModelWithAStartEventAndATask(FrmModeler form)
        {
            Click(form, "btnNew");
            var chart = ActiveChart(form);
            Drop(chart, ElementType.NoneStart, 100, 100);
            Drop(chart, ElementType.AbstractTask, 210, 170);
            Drop(chart, ElementType.SequenceFlow, 155, 135);
            return chart;
        }

        [Fact]
        public void StencilEventAndTaskDroppedJoinedByADroppedFlowAndOpenedOnTheDiagram()
        {
            string file = Path.Combine(_home, "Drawn.bpm");
            using (FrmModeler form = Open())
            {
                // A start event and a task dropped where the mouse lets go; a sequence flow dropped so that
                // its ends fall on the two shapes.
                NewModelWithAStartEventAndATask(form);

                Collaboration diagram = form.DiagramModel.Diagrams[0];
                GraphicalProperties task = BPMN20ModelUtil.GetElements(diagram).OfType<Task>().Single().GraphicalProperties;
                Assert.Equal(new System.Drawing.PointF(210, 170), new System.Drawing.PointF(task.X + task.Width / 2, task.Y + task.Height / 2));
                SequenceFlow flow = BPMN20ModelUtil.GetElements(diagram).OfType<SequenceFlow>().Single();
                Assert.IsAssignableFrom<StartEvent>(flow.Source);
                Assert.IsAssignableFrom<Task>(flow.Target);
                _picks.Enqueue(file);
                Click(form, "btnSave");
            }

            using (FrmModeler form = Open())
            {
                // Open shows the saved diagram with its shapes and its flow.
                _picks.Enqueue(file);
                Click(form, "btnOpen");
                var chart = ActiveChart(form);
                Assert.Equal(2, chart.Shapes.Values.OfType<PrireNor.PM.UI.Shapes20.FlowObjectShape>().Count());
                Assert.Single(chart.Lines.Values.OfType<PrireNor.PM.UI.Shapes20.ConnectingShape>());
            }
        }

        /// <summary>What the mouse or the keyboard does to a control: the control's handler (OnMouseDown, OnKeyPress, ...) gets the event.</summary>
        private static void Send(Control control, string step, EventArgs e)
        {
            typeof(Control).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
            Application.DoEvents();
        }

        /// <summary>A click on a link: the link's handler gets it.</summary>
        private static void ClickLink(LinkLabel link)
        {
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }

        [Fact]
        public void DroppedTaskNamedInItsLabelEditorAndDraggedElsewhereIsSoInTheModelAndTheFileOpened()
        {
            string file = Path.Combine(_home, "Moved.bpm");
            System.Drawing.PointF moved;
            using (FrmModeler form = Open())
            {
                Click(form, "btnNew");
                var chart = ActiveChart(form);
                Drop(chart, ElementType.AbstractTask, 150, 120);
                Task task = BPMN20ModelUtil.GetElements(form.DiagramModel.Diagrams[0]).OfType<Task>().Single();
                System.Drawing.PointF before = task.GraphicalProperties.Location;

                // The drop opens the name editor over the task; the name typed there and Enter rename the task.
                Control editor = chart.Controls[0];
                Assert.True(editor.Bounds.Contains(150, 120), editor.Bounds.ToString());
                foreach (char key in "Ship order\r") Send(editor, "OnKeyPress", new KeyPressEventArgs(key));
                Assert.Equal("Ship order", task.DisplayName);

                // The task dragged 100 pixels right and 80 down.
                Send(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 150, 120, 0));
                Send(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 250, 200, 0));
                Send(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 250, 200, 0));
                moved = new System.Drawing.PointF(before.X + 100 * 100 / chart.Zoom, before.Y + 80 * 100 / chart.Zoom);
                Assert.Equal(moved, task.GraphicalProperties.Location);
                _picks.Enqueue(file);
                Click(form, "btnSave");
            }

            using (FrmModeler form = Open())
            {
                _picks.Enqueue(file);
                Click(form, "btnOpen");
                Task saved = BPMN20ModelUtil.GetElements(form.DiagramModel.Diagrams[0]).OfType<Task>().Single();
                Assert.Equal("Ship order", saved.DisplayName);
                Assert.Equal(moved, saved.GraphicalProperties.Location);
            }
        }

        [Fact]
        public void TaskPressedOnTheDiagramShowsItsNameInThePropertiesAndIsRenamedThere()
        {
            using (FrmModeler form = Open())
            {
                Click(form, "btnNew");
                var chart = ActiveChart(form);
                Drop(chart, ElementType.AbstractTask, 150, 120);
                Task task = BPMN20ModelUtil.GetElements(form.DiagramModel.Diagrams[0]).OfType<Task>().Single();

                // A press on the diagram's empty part (ending the name editor), then on the task.
                foreach (int x in new[] { 400, 150 })
                {
                    Send(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, 120, 0));
                    Send(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, 120, 0));
                }
                Control name = AllControls(Field<Control>(form, "_elementProperties")).Single(c => c.Name == "uteName");
                Assert.Equal(task.DisplayName, name.Text);

                // A new name typed in the panel's Name box; a press on the diagram leaves the panel.
                name.Focus();
                name.Text = "Ship goods";
                Send(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 400, 120, 0));
                Assert.Equal("Ship goods", task.DisplayName);
            }
        }

        [Fact]
        public void CheckSpellingListsTheMisspeltTaskNameAndReplacesItByTheDictionarysSuggestion()
        {
            using (FrmModeler form = Open())
            {
                UserTask[] tasks = BPMN20ModelUtil.GetElements(NewModelWithTwoTasks(form)).OfType<UserTask>().ToArray();
                tasks[0].DisplayName = "Recieve order";
                tasks[1].DisplayName = "Approve order";

                // The check spelling window: the user picks the listed word, reads its suggestions, replaces
                // it by the first one and closes the window.
                string[] listed = null, suggested = null;
                int? left = null;
                _answers["CheckSpellForm"] = check =>
                {
                    ListBox words = Field<ListBox>(check, "lstMispelledWords");
                    listed = words.Items.Cast<object>().Select(words.GetItemText).ToArray();
                    words.SelectedIndex = 0;
                    ListBox suggestions = Field<ListBox>(check, "lstSuggestions");
                    suggested = suggestions.Items.Cast<object>().Select(suggestions.GetItemText).ToArray();
                    suggestions.SelectedIndex = 0;
                    Field<ButtonX>(check, "btnReplace").PerformClick();
                    left = words.Items.Count;
                    Field<ButtonX>(check, "btnCancel").PerformClick();
                };
                Click(form, "btnCheckSpelling");
                Assert.True(left != null, string.Join(" | ", _messages));
                Assert.Equal(new[] { "Recieve" }, listed);
                Assert.Equal("Receive", suggested[0]);
                Assert.Equal(0, left);
                Assert.Equal("Receive order", tasks[0].DisplayName);
                Assert.True(form.Enabled);
            }
        }

        [Fact]
        public void ModelExportedToXpdlAndImportedIntoAnotherModelFromTheRibbon()
        {
            string folder = Path.Combine(_home, "xpdl");
            Directory.CreateDirectory(folder);
            Guid exportedId;
            string file;
            using (FrmModeler form = Open())
            {
                Collaboration diagram = NewModelWithTwoTasks(form);
                exportedId = diagram.Id;

                _picks.Enqueue(folder);
                Click(form, "btnExportXPDL");
                string[] files = Directory.GetFiles(folder, "*.xpdl", SearchOption.AllDirectories);
                Assert.True(files.Length == 1, string.Join(" | ", _messages));
                file = files[0];
                Assert.Contains(_messages, m => m.Contains(folder));
                Assert.Contains("XPDLVersion>2.2<", File.ReadAllText(file));
            }

            using (FrmModeler form = Open())
            {
                Click(form, "btnNew");
                _picks.Enqueue(file);
                Click(form, "btnImportXPDL");
                Collaboration imported = form.DiagramModel.Diagrams[exportedId];
                Assert.True(imported != null, string.Join(" | ", _messages));
                Assert.Equal(2, form.DiagramModel.Diagrams.Count);
                Assert.Equal(2, BPMN20ModelUtil.GetElements(imported).OfType<UserTask>().Count());
                Assert.Single(BPMN20ModelUtil.GetElements(imported).OfType<SequenceFlow>());
            }
        }

        [Fact]
        public void VisioImportAndExportFromTheRibbonSayThatVisioIsNotInstalled()
        {
            string drawing = Path.Combine(_home, "orders.vsd");
            File.WriteAllText(drawing, string.Empty);
            using (FrmModeler form = Open())
            {
                NewModelWithTwoTasks(form);
                _answers["ProgressForm"] = progress => { };

                // Import: the stencil chooser (the default stencil of the settings, found in the stencil mapping), then the drawing.
                string stencil = null;
                _answers["ControlDialog"] = dialog =>
                {
                    var chooser = dialog.Controls.Cast<Control>().SelectMany(AllControls).OfType<PrireNor.PM.UI.Controls.VisioStenciManager.ChooseStencil>().Single();
                    stencil = chooser.DefaultStencil.Name;
                    dialog.DialogResult = DialogResult.OK;
                };
                _picks.Enqueue(drawing);
                Click(form, "btnImportVisio");
                Assert.Equal("Visio Basic Flowchart", stencil);
                Assert.Contains(_messages, m => m.Contains("Microsoft Visio is not installed"));
                Assert.Single(form.DiagramModel.Diagrams.Cast<Collaboration>());

                _messages.Clear();
                _picks.Enqueue(Path.Combine(_home, "orders-export.vsd"));
                Click(form, "btnExportVisio");
                Assert.Contains(_messages, m => m.Contains("could not be exported to Visio: Microsoft Visio is not installed"));
                Assert.False(File.Exists(Path.Combine(_home, "orders-export.vsd")));
            }
        }

        [Fact]
        public void HtmlAndWordDocumentationFromTheRibbon()
        {
            string site = Path.Combine(_home, "site");
            string word = Path.Combine(_home, "Orders.doc");
            using (FrmModeler form = Open())
            {
                Collaboration diagram = NewModelWithTwoTasks(form);
                diagram.DisplayName = "Order intake";
                _answers["ProgressForm"] = progress => { };

                // HTML: the publishing wizard, its export folder typed in the last step.
                _answers["FrmHtmlWizard"] = wizard =>
                {
                    ((PrireNor.PM.UI.Controls.Property.Wizards.Html.FrmHtmlWizard)wizard).ExportPath = site;
                    NextAndFinish(wizard);
                };
                Click(form, "btnExportHTML");
                Assert.True(File.Exists(Path.Combine(site, "default.htm")), string.Join(" | ", _messages));
                string index = File.ReadAllText(Path.Combine(site, "default.htm"));
                Assert.Contains("<a href=\"Order intake.htm\">", index);
                string page = File.ReadAllText(Path.Combine(site, "Order intake.htm"));
                Assert.Contains("<img src=\"diagrams/Order intake.png\" usemap=\"#diagmap\"", page);
                // The elements chosen in the wizard (both tasks): their areas on the image link to their documentation.
                Assert.Contains("<area shape=\"rect\" class=\"diagelem\" coords=\"20,55,110,115\"", page);
                Assert.Contains("<area shape=\"rect\" class=\"diagelem\" coords=\"220,55,310,115\"", page);
                Assert.Contains("<title>New project - Order intake</title>", page);
                Assert.True(File.Exists(Path.Combine(site, "diagrams", "Order intake.png")));
                Assert.True(File.Exists(Path.Combine(site, "css", "main.css")));

                // Word: the documentation wizard, its file typed in the last step; Aspose.Words' stand-in writes it.
                // Its template step offers the program's Word template, the one the user settings name.
                string template = null;
                _answers["FrmDocumentation"] = wizard =>
                {
                    template = ((PrireNor.PM.UI.Controls.Property.Wizards.FrmDocumentation)wizard).SelectedWordTemplate;
                    ((PrireNor.PM.UI.Controls.Property.Wizards.FrmDocumentation)wizard).FileName = word;
                    NextAndFinish(wizard);
                };
                Click(form, "btnExportWord");
                Assert.Equal("ModelerTemplate.dot", template);
                Assert.True(File.Exists(word), string.Join(" | ", _messages));
                using (var package = System.IO.Compression.ZipFile.OpenRead(word))
                using (var reader = new StreamReader(package.GetEntry("word/document.xml").Open()))
                {
                    string document = reader.ReadToEnd();
                    Assert.Contains("Order intake", document);
                    Assert.Contains("Main pool", document);
                }
            }
        }

        [Fact]
        public void WhatIfSimulationFromTheRibbonStopsAtTheMissingSimulator()
        {
            var trace = new System.Diagnostics.EventTypeFilter(System.Diagnostics.SourceLevels.Error);
            var log = new StringWriter();
            var listener = new System.Diagnostics.TextWriterTraceListener(log);
            System.Diagnostics.Trace.Listeners.Add(listener);
            try
            {
                using (FrmModeler form = Open())
                {
                    NewModelWithTwoTasks(form);
                    Click(form, "btnSimulationView");
                    string[] scenarios = null;
                    _answers["ControlDialog"] = dialog =>
                    {
                        // The scenarios to compare: all of them, then Start. (The what-if view that follows closes itself.)
                        CheckedListBox list = AllControls(dialog).OfType<CheckedListBox>().SingleOrDefault();
                        if (list == null) return;
                        scenarios = list.Items.Cast<object>().Select(i => list.GetItemText(i)).ToArray();
                        for (int i = 0; i < list.Items.Count; i++) list.SetItemChecked(i, true);
                        AllControls(dialog).OfType<Button>().Single(b => b.Name == "btnAccept").PerformClick();
                    };
                    Click(form, "btnWhatIfSimulation");
                    for (int i = 0; i < 200 && !_messages.Any(m => m.Contains("Simulation Failed")); i++)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(50);
                    }
                    Assert.True(scenarios != null && scenarios.Length > 0, string.Join(" | ", _messages));
                    Assert.Contains(_messages, m => m.Contains("Simulation Failed"));
                    listener.Flush();
                    Assert.Contains("Bradetec.LSIM.Bridge", log.ToString());
                }
            }
            finally
            {
                System.Diagnostics.Trace.Listeners.Remove(listener);
            }
        }

        [Fact]
        public void ScenarioCalendarsEditedFromTheSimulationRibbon()
        {
            using (FrmModeler form = Open())
            {
                Collaboration diagram = NewModelWithTwoTasks(form);
                Click(form, "btnSimulationView");
                var scenario = diagram.BPSimData.GetActiveScenario();
                // A calendar as a model's BPSim data holds it: working days from 8:00 for 8 hours, 20 times.
                string workDays = "BEGIN:VCALENDAR\r\nBEGIN:VEVENT\r\nDTSTART:20240101T080000\r\nDTEND:20240101T160000\r\n"
                    + "RRULE:FREQ=WEEKLY;INTERVAL=1;WKST=SU;BYDAY=MO,TU,WE,TH,FR;COUNT=20\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n";
                scenario.Calendars.Add(new Prirenor.PM.BusinessEntities.Simulation.BPSim.Calendar { Id = "cal1", Name = "Work days", Value = workDays });

                // The editor: the user adds a calendar (the page's Add calls the view's events object), then Ok.
                _answers["ControlDialog"] = dialog =>
                {
                    Control view = AllControls(dialog).Single(c => c.GetType().Name == "CalendarsEditorView");
                    object events = view.GetType().GetField("_webBrowserEventHandler", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
                    events.GetType().GetMethod("AddNewCalendar").Invoke(events, null);
                    dialog.DialogResult = DialogResult.OK;
                };
                Click(form, "btnCalendars");
                var calendars = diagram.BPSimData.GetActiveScenario().Calendars;
                Assert.True(calendars.Count == 2, string.Join(" | ", _messages));
                Assert.Equal(new[] { "Work days", "NewCalendar_1" }, calendars.Select(c => c.Name).ToArray());
                string[] lines = calendars[0].Value.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Contains("DTSTART:20240101T080000", lines);
                Assert.Contains("DTEND:20240101T160000", lines);
                Assert.Contains("RRULE:FREQ=WEEKLY;INTERVAL=1;WKST=SU;BYDAY=MO,TU,WE,TH,FR;COUNT=20", lines);
                Assert.Contains("RRULE:FREQ=DAILY;INTERVAL=1", calendars[1].Value);
            }
        }

        [Fact]
        public void ActivationIsRefusedAndTheRegistrationScreenOpensFromTheRibbon()
        {
            using (FrmModeler form = Open())
            {
                // Company logo needs an activated product: the activation screen opens first; a key
                // typed in and Activate pressed is refused (no licensing service), and the screen closed.
                _answers["ControlDialog"] = dialog =>
                {
                    Control screen = AllControls(dialog).Single(c => c.GetType().Name == "ActivationScreen");
                    Field<TextBox>(screen, "txtProductKey").Text = "ABCD-1234-EFGH-5678";
                    AllControls(screen).OfType<Button>().Single(b => b.Name == "btnActivate").PerformClick();
                    dialog.DialogResult = DialogResult.Cancel;
                };
                Click(form, "btnCompanyLogo");
                Assert.Contains(_messages, m => m.Contains("Activation screen") || m.Contains("Activate"));
                Assert.Contains(_messages, m => m.Contains("There was an error trying to apply the PrireNor license key"));
                Assert.False((bool)typeof(FrmModeler).GetProperty("ModelerProduct_Activated", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form));

                // Register: the registration screen (register now, later, or already registered).
                _messages.Clear();
                Click(form, "btnRegister");
                Assert.Contains(_messages, m => m.Contains("Register now") && m.Contains("Register later"));

                // Check for updates: no update service here (DDay.Update's stand-in), so no upgrade screen: the window says so.
                _messages.Clear();
                Click(form, "btnCheckForUpdates");
                Assert.Contains("No updates available", Assert.Single(_messages));
            }
        }

        [Fact]
        public void ModelSharedByTheWizardAndItsCommentsShownFromTheRibbon()
        {
            string shared = Path.Combine(_home, "Orders.bpmc");
            using (FrmModeler form = Open())
            {
                NewModelWithTwoTasks(form);

                // Share model: the wizard asks where the shared model goes (typed in), then Finish.
                _answers["FrmShareModelWizard"] = wizard =>
                {
                    Control step = AllControls(wizard).Single(c => c.GetType().Name == "ShareModelSelectPathStep");
                    Field<TextBox>(step, "txbModelPath").Text = shared;
                    NextAndFinish(wizard);
                };
                Click(form, "btnShareModel");
                Assert.True(File.Exists(shared), string.Join(" | ", _messages));
                Assert.Equal(shared, form.DiagramModel.Path);
                Assert.True(form.DiagramModel.ModelInfo.IsInCollaboration);

                // Comments: the comments panel is shown for the shared model.
                Click(form, "btnComments");
                Control comments = AllControls(form).Single(c => c.GetType().Name == "CommentsControl");
                Assert.True(comments.Visible, string.Join(" | ", _messages));
            }
        }
    }
}
