using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinListView;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.UI.Controls.CustomProperties;
using PrireNor.PM.UI.Controls.Property.BPMNProperties;
using PrireNor.PM.UI.Controls.Property.Controls;
using PrireNor.PM.UI.Controls.Property.Wizards.Html.Steps;
using Xunit;

namespace PrireNor.PM.UI.Controls.Tests
{
    /// <summary>
    /// Property panels and the documentation wizards' pages, driven as the element properties panel and
    /// the wizards drive them: the cached sequence-flow editor shown for one flow after another, the
    /// performers editor with its participants dialog, the elements page of a process, and the HTML
    /// wizard's file page on Finish.
    /// </summary>
    public class PropertyTests
    {
        internal static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void SequenceFlowEditorShownForAFlowWithoutConditionKeepsTheOtherFlowsCondition()
        {
            using (var editor = new SequenceFlowProperties())
            {
                var checkAmount = new SequenceFlow
                {
                    ConditionType = ConditionType.Expression,
                    ConditionExpression = new Expression { Text = new[] { "amount > 100" } },
                };
                var plain = new SequenceFlow { ConditionType = ConditionType.None };

                // The panel keeps one editor: it shows the conditioned flow, then the plain one, and on
                // leaving it reads the flow back from the editor.
                editor.SequenceFlow = checkAmount;
                editor.SequenceFlow = plain;
                SequenceFlow applied = editor.SequenceFlow;

                Assert.Same(plain, applied);
                Assert.Null(applied.ConditionExpression);
                Assert.Equal(new[] { "amount > 100" }, checkAmount.ConditionExpression.Text);
            }
        }

        [Fact]
        public void PerformerStaysChosenWhenItsParticipantIsRenamed()
        {
            using (var form = new Form())
            using (var answerer = new Timer { Interval = 200 })
            {
                var performers = new ChangeParticipants();
                form.Controls.Add(performers);
                form.Show();
                var clerk = new Resource { DisplayName = "Clerk", BpmnId = "Clerk" };
                performers.AllParticipants = new System.Collections.Generic.List<Resource> { clerk };
                performers.Value = new System.Collections.Generic.List<ResourceRole>
                {
                    new ResourceRole { Items = new object[] { new System.Xml.XmlQualifiedName("Clerk") } },
                };

                // The user opens the participants, edits the clerk into "Head Clerk", and accepts both dialogs.
                var answered = new System.Collections.Generic.List<Form>();
                answerer.Tick += (s, e) =>
                {
                    foreach (var dialog in Application.OpenForms.OfType<PrireNor.PM.UI.Controls.Common.ControlDialog>().ToArray())
                    {
                        if (!dialog.Visible || answered.Contains(dialog)) continue;
                        answered.Add(dialog);
                        dialog.BeginInvoke((Action)(() =>
                        {
                            try
                            {
                                var editor = dialog.Control as PrireNor.PM.UI.Controls.Property.ParticipantEditor;
                                if (editor != null)
                                {
                                    Find<Control>(editor, "uteName").Text = "Head Clerk";
                                }
                                else
                                {
                                    var list = Find<UltraListView>(dialog.Control, "ulvList");
                                    list.SelectedItems.Add(list.Items[0]);
                                    Find<Button>(dialog.Control, "btnEdit").PerformClick();
                                }
                                Find<Button>(dialog, "btnAccept").PerformClick();
                            }
                            catch
                            {
                                // A step that cannot be taken cancels the dialog, so the test ends and fails.
                                dialog.DialogResult = DialogResult.Cancel;
                            }
                        }));
                    }
                };
                answerer.Start();
                Find<Button>(performers, "btnAdd").PerformClick();
                answerer.Stop();

                // What the properties panel writes back into the activity's performers.
                ResourceRole performer = Assert.Single(performers.Value);
                Assert.Equal("Head_Clerk", BPMN20ModelUtil.GetResourceBpmnId(performer));
                Assert.Equal("Clerk", Assert.Single(performers.ModelResourceBmpnIdChanged).Key);
            }
        }

        [Fact]
        public void ElementsPageListsNothingForAProcessOfAPictureLessImageAndSendsAFlowBackFromTheTasksTab()
        {
            using (var form = new Form())
            {
                var page = new SelectElements();
                form.Controls.Add(page);
                form.Show();

                // A process whose only element is an image artifact without a picture: nothing to list.
                page.AllElements = new System.Collections.Generic.List<GraphicalElementBase> { new ImageArtifact { DisplayName = "Logo" } };
                page.Settings = new ProcessDocSettings();
                Assert.Equal(0, Find<UltraListView>(page, "ulvOrigin").Items.Count);

                // Two tasks joined by a flow: the flow is chosen on the all-elements tab, then sent back
                // from the result list while the tasks tab is shown.
                var check = new Task { DisplayName = "Check order" };
                var ship = new Task { DisplayName = "Ship order" };
                var flow = new SequenceFlow { DisplayName = "then", Source = check, Target = ship };
                var settings = new ProcessDocSettings();
                page.AllElements = new System.Collections.Generic.List<GraphicalElementBase> { check, ship, flow };
                page.Settings = settings;
                var origin = Find<UltraListView>(page, "ulvOrigin");
                var result = Find<UltraListView>(page, "ulvResult");
                origin.SelectedItems.Clear();
                origin.SelectedItems.Add(origin.Items[flow.Id.ToString()]);
                Find<Button>(page, "btnGo").PerformClick();
                Assert.Contains(flow, settings.Elements);

                var tabs = Find<DevComponents.DotNetBar.TabControl>(page, "tabControl");
                tabs.SelectedTab = tabs.Tabs.Cast<DevComponents.DotNetBar.TabItem>().Single(t => t.Name == "tiTasks");
                result.SelectedItems.Clear();
                result.SelectedItems.Add(result.Items[flow.Id.ToString()]);
                Find<Button>(page, "btnBack").PerformClick();

                Assert.Equal(0, result.Items.Count);
                Assert.DoesNotContain(flow, settings.Elements);
                Assert.True(origin.Items.Exists(flow.Id.ToString()));
            }
        }

        [Fact]
        public void HtmlFilePageFinishesWithAFileNameTypedWithoutAFolder()
        {
            using (var page = new Step3_FilePath())
            {
                string name = "Orders-" + Guid.NewGuid().ToString("N") + ".html";
                Find<Control>(page, "utePath").Text = name;
                var finish = new CancelEventArgs();

                // The wizard's Finish: the file goes to the current folder, which exists, so nothing is asked.
                page.OnValidateFinish(page, finish);

                Assert.False(finish.Cancel);
                Assert.False(File.Exists(name));
            }
        }

        /// <summary>
        /// Ctrl+V in a text box, as its KeyDown handler takes it, with the text on the clipboard.
        /// </summary>
        private static void Paste(Control owner, RichTextBox box, string handler, string clipboard)
        {
            Clipboard.SetText(clipboard);
            owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(owner, new object[] { box, new KeyEventArgs(Keys.Control | Keys.V) });
        }

        [Fact]
        public void PasteReplacesTheSelectedTextOfALongTextProperty()
        {
            using (var form = new Form())
            {
                var editor = new LongTextEditor();
                form.Controls.Add(editor);
                form.Show();
                var box = Find<RichTextBox>(editor, "rtbEditor");
                box.Text = "Ship the old order";
                box.Select(9, 3);

                Paste(editor, box, "rtbEditor_KeyDown", "new");

                Assert.Equal("Ship the new order", box.Text);
                Assert.Equal(12, box.SelectionStart);
            }
        }

        [Fact]
        public void PasteInADescriptionKeepsItsFormattingAndReplacesTheSelectedText()
        {
            using (var form = new Form())
            {
                var properties = new BasicProperties();
                form.Controls.Add(properties);
                form.Show();
                var box = Find<RichTextBox>(properties, "uteDescription");
                box.Text = "Ship the old order";
                box.Select(0, 4);
                box.SelectionFont = new Font(box.Font, FontStyle.Bold);
                box.Select(9, 3);

                Paste(properties, box, "uteDescription_KeyDown", "new");

                Assert.Equal("Ship the new order", box.Text);
                box.Select(0, 4);
                Assert.True(box.SelectionFont.Bold);
            }
        }

        [Fact]
        public void DeletingACustomPropertyNoLongerLinkedToTheElementsTypePersistsNothing()
        {
            // "Due" is linked to pools only, while the panel shows a task.
            var due = new ExtendedAttribute<ElementType> { Id = Guid.NewGuid(), Name = "Due" };
            due.ElementTypes.Add(new AttributeElementTypeItem<ElementType>(ElementType.Participant));
            var model = new DiagramModel();
            model.ExtendedAttributes.Definitions.Add(due);
            var persistence = new Fake<IPersistenceManager<DiagramModel, ElementType>>();

            using (var panel = new GenerateCustomProperties { Model = model, Element = new Task { DisplayName = "Check order" }, PersistenceManager = persistence.Object })
            {
                // The delete button's handler, once the user answered Yes.
                typeof(GenerateCustomProperties).GetMethod("DeleteExtendedAttribute", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(panel, new object[] { due });

                Assert.Empty(persistence.Calls);
                Assert.Same(due, model.ExtendedAttributes.Definitions[due.Id]);
                Assert.Single(due.ElementTypes);
            }
        }
    }
}
