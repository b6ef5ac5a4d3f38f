using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls.Common;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>The diagram browser (Home Diagrams): its tiles, seen in the window, open their diagrams.</summary>
    public partial class ModelerWindowTests
    {
        /// <summary>What a click on a tile does: the tile raises its Click, as its picture and caption do.</summary>
        private static void ClickTile(ThumbnailControl tile)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tile, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        [Fact]
        public void DiagramBrowserAddsADiagramFromTheNewDiagramTileAndOpensADiagramFromItsTile()
        {
            using (FrmModeler form = Open())
            {
                form.WindowState = FormWindowState.Maximized;
                Click(form, "btnNew");
                Collaboration first = form.DiagramModel.Diagrams[0];
                var tabs = Field<SuperTabControl>(form, "TabControlDocuments");
                var browserTab = Field<SuperTabItem>(form, "TabItemDiagramBrowser");
                var browser = Field<PrireNor.PM.UI.Controls.DiagramBrowser>(form, "DiagramBrowser");
                PropertyInfo active = typeof(FrmModelerBase).GetProperty("ActiveDiagram", BindingFlags.Instance | BindingFlags.NonPublic);
                Func<Collaboration, ThumbnailControl> tileOf = d => AllControls(browser).OfType<ThumbnailControl>().Single(t => t.Tag == d);

                // Home Diagrams shows the browser: the new-diagram tile adds a second diagram, opened.
                Click(form, "btnDiagrams");
                Assert.Same(browserTab, tabs.SelectedTab);
                ClickTile(Field<ThumbnailControl>(browser, "NewDiagramThumbnail"));
                Assert.Equal(2, form.DiagramModel.Diagrams.Count);
                Collaboration second = form.DiagramModel.Diagrams.Cast<Collaboration>().Single(d => d != first);
                Assert.NotSame(browserTab, tabs.SelectedTab);

                // Back in the browser each diagram has its tile, with its name, within the window.
                Click(form, "btnDiagrams");
                foreach (Collaboration diagram in new[] { first, second })
                {
                    ThumbnailControl tile = tileOf(diagram);
                    Assert.Equal(diagram.DisplayName, tile.Caption);
                    Assert.True(Seen(tile, tile.RectangleToScreen(tile.ClientRectangle)), diagram.DisplayName + "'s tile is hidden");
                }

                // The first diagram's tile opens it.
                ClickTile(tileOf(first));
                Assert.NotSame(browserTab, tabs.SelectedTab);
                Assert.Same(first, ((PrireNor.PM.UI.Controls.DiagramFlowChart)active.GetValue(form)).EditedDiagram);
            }
        }
    }
}
