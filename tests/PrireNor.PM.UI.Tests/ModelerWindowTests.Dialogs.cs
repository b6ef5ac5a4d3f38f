/*
 * Checks two inputs that must be visible and must work. The first is the comments panel, reached
 * after sharing the model, where a typed comment followed by Return has to be added to the model.
 * The second is the Format ribbon's font size box, whose choice has to reach every selected task.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    // Panels and ribbon boxes that hid what their job needs.
    public partial class ModelerWindowTests
    {
        [Fact]
        public void CommentWrittenInTheCommentsPanelIsAddedToTheModel()
        {
            using (FrmModeler form = Open())
            {
                NewModelWithTwoTasks(form);
                // Sharing needs a path, so the wizard handler fills in Orders.bpmc under _home and
                // finishes before Comments is clicked.
                _answers["FrmShareModelWizard"] = wizard =>
                {
                    Control step = AllControls(wizard).Single(c => c.GetType().Name == "ShareModelSelectPathStep");
                    Field<TextBox>(step, "txbModelPath").Text = Path.Combine(_home, "Orders.bpmc");
                    NextAndFinish(wizard);
                };
                Click(form, "btnShareModel");
                Click(form, "btnComments");

                // The comment box shows in the panel; the comment is typed there and Return adds it.
                Control comments = AllControls(form).Single(c => c.GetType().Name == "CommentsControl");
                Control box = Field<Control>(comments, "tbComment");
                // The box must be visible, and its whole client area must be seen on screen.
                Assert.True(box.Visible && Seen(box, box.RectangleToScreen(box.ClientRectangle)));
                box.Text = "Check the approval step";
                var key = new System.Windows.Forms.Message();
                // ProcessCmdKey is non-public, so Return is delivered by reflection with an empty
                // Message and Keys.Return as the key data.
                comments.GetType().GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(comments, new object[] { key, Keys.Return });

                // UserComments maps to lists of comments, which are flattened here to find the
                // typed one.
                Assert.Contains(form.DiagramModel.UserComments.Values.SelectMany(c => c), c => c.Text == "Check the approval step");
            }
        }

        [Fact]
        public void FontSizeChosenOnTheFormatRibbonIsAppliedToTheSelectedTasks()
        {
            using (FrmModeler form = Open())
            {
                Collaboration diagram = NewModelWithTwoTasks(form);
                UserTask[] tasks = BPMN20ModelUtil.GetElements(diagram).OfType<UserTask>().ToArray();

                Click(form, "btnSelectAll");
                Click(form, "rtiFormat");
                // The size box lists the sizes; 14 is picked in it.
                ComboBox sizes = Field<ComboBoxItem>(form, "cbFontSize").ComboBoxEx;
                // The entry is picked by its text 14, so the list must hold that entry exactly
                // once.
                sizes.SelectedItem = sizes.Items.Cast<object>().Single(i => i.ToString() == "14");
                Application.DoEvents();

                Assert.All(tasks, t => Assert.Equal(14f, t.GraphicalProperties.Formatting.SizeFont));
            }
        }
    }
}
