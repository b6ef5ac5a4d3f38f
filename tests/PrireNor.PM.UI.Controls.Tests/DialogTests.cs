/*
 * Tests the modeler's dialogs and controls by building each one in memory and driving it as a user
 * would. They click buttons with PerformClick, call private handlers by reflection, and read
 * private controls by name through PropertyTests.Find. When a test opens a modal dialog, a
 * WinForms timer on the same UI thread closes it so the blocking click can return. Services the
 * dialogs depend on are replaced with Fake instances that return fixed answers. Tests that change
 * the thread's culture put the original culture back in a finally block, so tests that run later
 * keep their own formatting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinListView;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Spelling;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessLogic.Licensing;
using PrireNor.PM.BusinessLogic.Spelling;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI.Controls.Collaboration.Comments;
using PrireNor.PM.UI.Controls.Collaboration.Notifications;
using PrireNor.PM.UI.Controls.CustomProperties;
using PrireNor.PM.UI.Controls.Editing;
using PrireNor.PM.UI.Controls.ModelerActivation;
using PrireNor.PM.UI.Controls.Printing;
using PrireNor.PM.UI.Controls.Property.Controls;
using PrireNor.PM.UI.Controls.VisioStenciManager;
using PrireNor.PM.BusinessEntities.Visio;
using Xunit;

// The dialogs' test classes draw through Mono's libgdiplus, which does not bear two classes drawing at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.PM.UI.Controls.Tests
{
    /// <summary>
    /// Modeler dialogs. Their windows (about, overview, share model, custom artifact types, find/replace)
    /// build themselves from designer resources that are not in the tree, so the find/replace test runs
    /// the dialog's search on the form object without its window parts, as its Find Next button does.
    /// </summary>
    public class DialogTests
    {
        [Fact]
        public void FindReplaceFindsTheElementWhoseNameHoldsTheText()
        {
            var model = new DiagramModel();
            var diagram = new PrireNor.PM.BusinessEntities.BPMN20.Collaboration { DisplayName = "Orders" };
            var sales = new Participant { DisplayName = "Sales Department" };
            diagram.Participants.Add(new Participant { DisplayName = "Warehouse" });
            diagram.Participants.Add(sales);
            model.Diagrams.Add(diagram);

            // GetUninitializedObject creates the form without running any constructor, so no
            // controls or resources are built and every field is default until the test sets it;
            // only the search logic is exercised.
            var form = (FindReplaceForm)FormatterServices.GetUninitializedObject(typeof(FindReplaceForm));
            form.DiagramModel = model;
            bool shown = false;
            // Raising ShowElement is how the form reports a match, so the flag proves the event
            // fired and not only that SelectedElement changed.
            form.ShowElement += (s, e) => shown = true;
            // Find Next: case-insensitive search over the model's elements, from the given match on.
            typeof(FindReplaceForm).GetMethod("FindText", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { "SALES", 0 });

            // Warehouse is added before Sales, so matching by Id shows the search passed over a
            // non-matching participant and matched "Sales Department" although the query was
            // upper-case.
            Assert.Equal(sales.Id, form.SelectedElement.Id);
            Assert.Equal("Sales Department", form.SelectedElement.DisplayName);
            Assert.True(shown);
        }

        [Fact]
        public void CancellingTheStencilBrowseKeepsTheStoredPathShown()
        {
            // The paths need not exist on disk: the test only checks that they are unchanged after
            // a cancelled browse.
            var orders = new StencilTemplate { Name = "Orders", StencilPath = "/stencils/orders.vss", TemplatePath = "/stencils/orders.vst" };
            var mapping = new MappingTemplate();
            mapping.Stencils.Add(orders);
            using (var form = new Form())
            using (var chooser = new ChooseStencil { DefaultStencil = orders, AllStencils = mapping })
            using (var canceller = new System.Windows.Forms.Timer { Interval = 200 })
            {
                form.Controls.Add(chooser);
                form.Show();
                // The user opens the stencil's browse dialog and cancels it.
                canceller.Tick += (s, e) =>
                {
                    // The timer ticks through the message loop that the modal browse dialog keeps
                    // running, so every 200 ms it cancels each visible modal form; ToArray copies
                    // the list before any form closes.
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToArray())
                    {
                        open.DialogResult = DialogResult.Cancel;
                    }
                };
                canceller.Start();
                // PerformClick does not return until the modal dialog closes; without the timer
                // the test would block here.
                chooser.btnOpenStencil.PerformClick();
                // Stopping before the assertions keeps a later tick from cancelling any other
                // modal form.
                canceller.Stop();

                // Find throws unless exactly one control named txtStencilPath exists anywhere
                // under the chooser, so this also checks the control's identity.
                Assert.Equal("/stencils/orders.vss", PropertyTests.Find<Control>(chooser, "txtStencilPath").Text);
                Assert.Equal("/stencils/orders.vss", orders.StencilPath);
            }
        }

        [Fact]
        public void ActivationIsRefusedWithTheLicensingServiceError()
        {
            // The same manager serves all three calls, each expected to end in an error response
            // rather than an exception.
            var manager = new LicenseManager();

            CResponse verify = manager.VerifyKey("ABCD-1234-EFGH");
            CResponse activate = manager.ActivateLicense("ABCD-1234-EFGH", "PC01", LicenseManager.GetMACAddress());
            string message;

            Assert.Equal(EResponseType.Error, verify.ResponseType);
            Assert.Equal("The licensing service is not available.", verify.Message);
            Assert.Equal(EResponseType.Error, activate.ResponseType);
            // AddLicense reports failure through its return value; the out message is not checked
            // here.
            Assert.False(manager.AddLicense(out message, "ANY-KEY"));
        }

        [Fact]
        public void DiagramUpdateAlertShowsTheUserAndTheDiagram()
        {
            // The alert gets an owner form and a status bar before Notification is set.
            using (var owner = new Form())
            using (var alert = new Alert { FrmModeler = owner, BarStatus = new DevComponents.DotNetBar.Bar() })
            {
                // A user without a picture: the text is set, and the balloon is not shown.
                alert.Notification = new Notification
                {
                    User = new UserInfo { DisplayName = "Ann" },
                    Description = Messages.Notification_DiagramUpdated,
                    TargetName = "Orders",
                };

                // lblDescription is a private field, so its text is read by reflection.
                string text = ((Control)typeof(Alert).GetField("lblDescription", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(alert)).Text;
                // The user's display name opens the text and the target name closes it, each
                // wrapped in the link tags; whatever Notification_DiagramUpdated contributes lies
                // between them.
                Assert.StartsWith(Alert.LinkTag + "Ann" + Alert.EndLinkTag, text);
                Assert.EndsWith(Alert.LinkTag + "Orders" + Alert.EndLinkTag, text);
            }
        }

        [Fact]
        public void DatePropertyKeepsDayAndMonthWhenItsTextIsSetBack()
        {
            // The culture is saved so that the finally block can restore it whatever the
            // assertions do.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // A day-first culture; the custom property panel reads Text and sets it back when
                // it rebuilds its fields.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
                using (var date = new DateProperty())
                {
                    date.CreateControl();
                    // 4 March 2020: in en-GB the day comes first, so if the text were parsed
                    // month-first on the way back it would give 3 April and the Date assertion
                    // would fail.
                    date.DateTime = new DateTime(2020, 3, 4);
                    string text = date.Text;
                    // Setting the same text back mirrors the panel's rebuild; the date and its
                    // text must both survive the round trip.
                    date.Text = text;

                    Assert.Equal(new DateTime(2020, 3, 4), date.DateTime.Date);
                    Assert.Equal(text, date.Text);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void HomeInAMultiLineLabelKeepsItsTextAndGoesToTheLineStart()
        {
            using (var label = new EditableLabelEdit { Text = "ab\ncd" })
            {
                // "ab\ncd" has 5 characters, so 5 is the end of the second line; that line starts
                // at index 3, after 'a', 'b' and '\n'.
                label.SelectionStart = label.SelectionEnd = 5;
                // 0x100 is the Windows WM_KEYDOWN message, the message ProcessCmdKey normally
                // receives for Home.
                var key = new System.Windows.Forms.Message { Msg = 0x100 };
                typeof(EditableLabelEdit).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(label, new object[] { key, Keys.Home });

                Assert.Equal("ab\ncd", label.Text);
                Assert.Equal(3, label.SelectionStart);
            }
        }

        [Fact]
        public void RenamingATableColumnRenamesTheColumnShownInTheEditor()
        {
            using (var editor = new ColumnsEditor())
            {
                // Each column gets its own Id so the editor can tell them apart when one is
                // renamed.
                var amount = new ExtendedAttribute<ElementType> { Id = Guid.NewGuid(), Name = "Amount" };
                var due = new ExtendedAttribute<ElementType> { Id = Guid.NewGuid(), Name = "Due" };
                editor.Columns = new List<ExtendedAttribute<ElementType>> { amount, due };
                var list = PropertyTests.Find<ColumnListEditor>(editor, "columnListEditor");
                var fields = PropertyTests.Find<CustomPropertyEditor>(editor, "customPropertyEditor1");
                // The local function fetches a private ColumnListEditor handler by name, so each
                // call below runs the handler the list view would raise.
                MethodInfo Raise(string name) => typeof(ColumnListEditor).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic);

                // The first column is activated, its name is typed anew in the editor, and then the
                // list row is renamed in place.
                Raise("OnUpdatePropertyControl").Invoke(list, new object[] { list, new ItemActivatedEventArgs(new UltraListViewItem("Amount")) });
                PropertyTests.Find<Control>(fields, "uteName").Text = "Total";
                // The item now carries the new name "Total"; the rename must reach the column
                // activated before, not look one up by the new text.
                Raise("OnChangePropertyName").Invoke(list, new object[] { list, new ItemActivatedEventArgs(new UltraListViewItem("Total")) });

                Assert.Equal("Total", amount.Name);
                // The second column keeps its name, showing that only the activated column was
                // changed.
                Assert.Equal("Due", due.Name);
            }
        }

        [Fact]
        public void ElementCommentsWithoutASelectedDiagramShowTheModelsCommentsOnTheElement()
        {
            var model = new DiagramModel();
            var task = new Task { DisplayName = "Check order" };
            model.Users.Add(new UserInfo { Name = "ann" });
            // Comments are stored per user name; "ann" matches the user added above.
            model.UserComments.Add("ann", new CommentCollection
            {
                // A comment on the task that is tied to no diagram.
                new Comment { Id = Guid.NewGuid(), Text = "Who checks?", RelatedElementId = task.Id, Time = DateTime.Now },
            });
            // LoadComments answers null, so the one comment shown can only come from the model's
            // UserComments.
            var persistence = new Fake<IPersistenceManager<DiagramModel, ElementType>>().On("LoadComments", args => null);

            using (var control = new CommentsControl())
            using (var controller = new CommentController { PersistenceManager = persistence.Object, CommentsControl = control, DiagramModel = model })
            {
                // The comments panel asked for the task's comments while no diagram is selected.
                controller.ShowElementComments(null, task);

                Comment shown = Assert.Single(control.Comments);
                Assert.Equal("Who checks?", shown.Text);
            }
        }

        [Fact]
        public void PrintPreviewOfADiagramImageOpensWithoutAModel()
        {
            // A blank 40×30 bitmap is enough for an image to print; the null third argument stands
            // for no model.
            using (var image = new Bitmap(40, 30))
            using (var preview = new PrintingForm(image, "Orders", null))
            {
                // The preview must build its Printing object even though no model was passed.
                Assert.NotNull(preview.Printing);
            }
        }

        [Fact]
        public void ReplaceAllReplacesOnlyTheEntriesOfTheSelectedWord()
        {
            // The dictionary suggests "the" for any word.
            ISpeller speller = Fake<ISpeller>.Create((method, args) => method == "Suggest" ? new List<string> { "the" } : null, out _);
            // "tehre" starts with "teh" but is stored as its own word, so a replace that matched
            // by prefix would wrongly include it.
            var first = new Task { DisplayName = "teh order" };
            var second = new Task { DisplayName = "teh invoice" };
            var other = new Task { DisplayName = "tehre" };
            using (var manager = new SpellingManager(speller))
            using (var form = new CheckSpellForm())
            {
                // The order teh, tehre, teh puts the other word between the two targets, so the
                // result must skip it and keep first before second.
                manager.SpellingElements.Add(new SpellElement { Element = first, SourceText = "teh" });
                manager.SpellingElements.Add(new SpellElement { Element = other, SourceText = "tehre" });
                manager.SpellingElements.Add(new SpellElement { Element = second, SourceText = "teh" });
                form.Speller = manager;
                CollectionCommandEventArgs replaced = null;
                form.ReplaceAll += (s, e) => replaced = e;
                form.Show();

                // The user picks "teh", its suggestion "the", and Replace all.
                var words = PropertyTests.Find<ListBox>(form, "lstMispelledWords");
                // Index 0 is expected to be "teh", the first word added.
                words.SelectedIndex = 0;
                PropertyTests.Find<ListBox>(form, "lstSuggestions").SelectedIndex = 0;
                PropertyTests.Find<Button>(form, "btnReplaceAll").PerformClick();

                // ReplaceAll raises one sub-event per replaced element, each holding a single
                // element, and here these are only first and second.
                Assert.Equal(new[] { first, second }, replaced.SubCommandEventArgs.Cast<GraphicalElementEventArgs>().Select(e => e.ElementsToReplace.Single()));
                Assert.All(replaced.SubCommandEventArgs.Cast<GraphicalElementEventArgs>(), e => Assert.Equal("teh", e.OldText));
                // Replaced entries are removed from the manager, leaving only the entry for the
                // other word.
                SpellElement left = Assert.Single(manager.SpellingElements);
                Assert.Equal("tehre", left.SourceText);
            }
        }

        [Fact]
        public void IgnoreDropsOnlyTheEntriesOfTheSelectedWord()
        {
            // The faked speller answers true to AddWord and null to anything else.
            ISpeller speller = Fake<ISpeller>.Create((method, args) => method == "AddWord" ? (object)true : null, out _);
            using (var manager = new SpellingManager(speller))
            using (var form = new CheckSpellForm())
            {
                manager.SpellingElements.Add(new SpellElement { Element = new Task { DisplayName = "teh order" }, SourceText = "teh" });
                manager.SpellingElements.Add(new SpellElement { Element = new Task { DisplayName = "tehre" }, SourceText = "tehre" });
                form.Speller = manager;
                form.Show();

                // Selecting "teh" and pressing Ignore must drop only that word's entry; the
                // "tehre" entry stays.
                PropertyTests.Find<ListBox>(form, "lstMispelledWords").SelectedIndex = 0;
                PropertyTests.Find<Button>(form, "btnIgnore").PerformClick();

                Assert.Equal("tehre", Assert.Single(manager.SpellingElements).SourceText);
            }
        }
    }
}
