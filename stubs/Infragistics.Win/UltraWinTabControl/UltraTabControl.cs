// Stand-in for Infragistics.Win.UltraWinTabControl (Infragistics is not served by any registry):
// the tab control is a plain WinForms Panel whose tabs show their page one at a time (the first
// added is shown); the style is kept, not drawn.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
    public enum UltraTabControlStyle { Default, Wizard, Office2007Ribbon }

    public class UltraTabPageControl : Panel, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

    }

    public class UltraTabSharedControlsPage : Panel, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

    }

    public class UltraTab
    {
        public UltraTabPageControl TabPage { get; set; }
        public string Text { get; set; }
    }

    public class UltraTabsCollection : List<UltraTab>
    {
    }

    public class UltraTabControl : Panel, ISupportInitialize
    {
        private readonly UltraTabsCollection _tabs = new UltraTabsCollection();

        public UltraTabSharedControlsPage SharedControlsPage { get; set; }
        public UltraTabControlStyle Style { get; set; }
        public UltraTabsCollection Tabs { get { return _tabs; } }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            for (int i = 0; i < _tabs.Count; i++)
            {
                if (_tabs[i].TabPage == null) continue;
                _tabs[i].TabPage.Dock = DockStyle.Fill;
                _tabs[i].TabPage.Visible = i == 0;
            }
        }
    }
}
