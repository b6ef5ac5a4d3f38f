/*
 * Drives Tools > Options, with each dialog answered by a handler registered in _answers under
 * ControlDialog; the handler reads the dialog's controls and then closes it. The first test sets
 * style, mode and language from the ribbon, checks that the Options boxes show them, and checks
 * that accepting without changes keeps them; a finally block then sets blue, core mode and English
 * again. The second test follows the Configure sizes link and checks the sizes window's sample
 * diagram and its visible fields.
 */
using System.Linq;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.UI.Common;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>Tools > Options: the options screen shows the user's settings and Accept keeps them.</summary>
    public partial class ModelerWindowTests
    {
        [Fact]
        public void OptionsAcceptedUnchangedShowAndKeepTheStyleModeAndLanguageSetBefore()
        {
            // Stays null if the Options dialog never shows, so the assertion below fails.
            string[] shown = null;
            // Options: the style, mode and language boxes read, then Accept with nothing changed.
            _answers["ControlDialog"] = dialog =>
            {
                // Single by Name fails if a box is missing or doubled.
                shown = new[] { "cboStyle", "cboMode", "cboLanguage" }.Select(n => AllControls(dialog).OfType<ComboBox>().Single(c => c.Name == n).Text).ToArray();
                AllControls(dialog).OfType<Button>().Single(b => b.Name == "btnAccept").PerformClick();
            };
            using (FrmModeler form = Open())
            {
                // The preferences object is taken before the clicks and read after them, so the
                // asserts see the values the ribbon stored in it.
                var prefs = Field<PrireNor.PM.UI.Logic.IModelerRuntime>(form, "_modelerRuntime").Preferences.UserPrefs;
                try
                {
                    Click(form, "btnDarkStyle");
                    Click(form, "btnExtendedMode");
                    Click(form, "btnSpanishLanguage");
                    Click(form, "btnOptions");
                    // The texts differ from the button names: the dark style shows as Black,
                    // extended mode is stored as UserMode.Advanced, and Spanish is stored as
                    // culture "es".
                    Assert.Equal(new[] { "Black", "Extended", "Spanish language" }, shown);
                    Assert.Equal(EVisualStyle.Dark, prefs.VisualStyle);
                    Assert.Equal(UserMode.Advanced, prefs.UserMode);
                    Assert.Equal("es", prefs.Culture);
                }
                finally
                {
                    // The settings are the process's: the next tests start from the first ones again.
                    Click(form, "btnBlueStyle");
                    Click(form, "btnCoreMode");
                    Click(form, "btnEnglishLanguage");
                }
            }
        }

        [Fact]
        public void OptionsConfigureSizesShowsTheSampleElementsAndTheirSizeFields()
        {
            int shapes = 0;
            string[] shown = null;
            // Options: its Configure sizes link; in the sizes window the elements and the fields are looked at, then Cancel.
            _answers["ControlDialog"] = dialog =>
            {
                // The same handler answers both dialogs: Options has the lnkConfigureSizes link,
                // and the sizes window has none.
                LinkLabel sizes = AllControls(dialog).OfType<LinkLabel>().FirstOrDefault(l => l.Name == "lnkConfigureSizes");
                if (sizes != null)
                    ClickLink(sizes);
                else
                {
                    shapes = AllControls(dialog).OfType<Crainiate.ERM4.Diagram>().Single().Shapes.Count;
                    // Keeps NumericUpDown and Label controls seen within their parent, sorted
                    // ordinally to compare with a fixed list; lnk_restoreAll is included because
                    // LinkLabel derives from Label.
                    shown = AllControls(dialog).Where(c => (c is NumericUpDown || c is Label) && Seen(c.Parent, c.RectangleToScreen(c.ClientRectangle))).Select(c => c.Name).OrderBy(n => n, System.StringComparer.Ordinal).ToArray();
                }
                // Each dialog is closed with Cancel once it has been read.
                dialog.DialogResult = DialogResult.Cancel;
            };
            using (FrmModeler form = Open())
            {
                Click(form, "btnOptions");
                Assert.True(shapes >= 10, string.Join(" | ", _messages));
                Assert.Equal(new[] { "lbl_height", "lbl_info", "lbl_width", "lnk_restoreAll", "nud_height", "nud_width" }, shown);
            }
        }
    }
}
