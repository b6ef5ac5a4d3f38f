using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Vision.Forms.Wizard.SequentialWizard
{
    /// <summary>
    /// Wizard control that shows its pages one after the other in the order they were added, with
    /// Back, Next, Finish and Cancel buttons enabled from the current page's flags. The page is
    /// asked (OnValidateBack/Next/Finish) before the wizard leaves it.
    /// </summary>
    public class CtrlSequentialWizard : UserControl
    {
        private readonly List<CtrlSequentialWizardPage> _pages = new List<CtrlSequentialWizardPage>();
        private int _currentIndex = -1;
        private bool _enabledFinish = true;

        private Panel pnlPages;
        private FlowLayoutPanel pnlButtons;
        private Button btnBack;
        private Button btnNext;
        private Button btnFinish;
        private Button btnCancel;

        /// <summary>
        /// Raised after the current page changed.
        /// </summary>
        public event EventHandler<PageChangeEventArgs> PageChanged;

        /// <summary>
        /// Raised when the current page accepted Finish.
        /// </summary>
        public event EventHandler Finished;

        /// <summary>
        /// Raised when the user pressed Cancel.
        /// </summary>
        public event EventHandler Cancelled;

        public CtrlSequentialWizard()
        {
            InitializeComponent();
        }

        #region Properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<CtrlSequentialWizardPage> Pages
        {
            get { return _pages.AsReadOnly(); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CtrlSequentialWizardPage CurrentPage
        {
            get { return _currentIndex < 0 ? null : _pages[_currentIndex]; }
        }

        public string BackButtonText
        {
            get { return btnBack.Text; }
            set { btnBack.Text = value; }
        }

        public string NextButtonText
        {
            get { return btnNext.Text; }
            set { btnNext.Text = value; }
        }

        public string FinishButtonText
        {
            get { return btnFinish.Text; }
            set { btnFinish.Text = value; }
        }

        public string CancelButtonText
        {
            get { return btnCancel.Text; }
            set { btnCancel.Text = value; }
        }

        /// <summary>
        /// Image drawn behind the pages.
        /// </summary>
        public Image BackgroundImageWizard
        {
            get { return pnlPages.BackgroundImage; }
            set { pnlPages.BackgroundImage = value; }
        }

        /// <summary>
        /// When false, Finish stays disabled whatever the page says.
        /// </summary>
        [DefaultValue(true)]
        public bool EnabledFinish
        {
            get { return _enabledFinish; }
            set { _enabledFinish = value; UpdateButtons(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a page at the end; the first page added is shown at once.
        /// </summary>
        public void AddPage(CtrlSequentialWizardPage page)
        {
            _pages.Add(page);
            page.Dock = DockStyle.Fill;
            page.Visible = false;
            pnlPages.Controls.Add(page);
            if (_currentIndex < 0)
            {
                ShowPage(0);
            }
            else
            {
                UpdateButtons();
            }
        }

        /// <summary>
        /// Moves to the next page unless the current page cancels.
        /// </summary>
        public bool Next()
        {
            if (CurrentPage == null || _currentIndex >= _pages.Count - 1) return false;
            CancelEventArgs e = new CancelEventArgs();
            CurrentPage.OnValidateNext(this, e);
            if (e.Cancel) return false;
            ShowPage(_currentIndex + 1);
            return true;
        }

        /// <summary>
        /// Moves to the previous page unless the current page cancels.
        /// </summary>
        public bool Back()
        {
            if (CurrentPage == null || _currentIndex <= 0) return false;
            CancelEventArgs e = new CancelEventArgs();
            CurrentPage.OnValidateBack(this, e);
            if (e.Cancel) return false;
            ShowPage(_currentIndex - 1);
            return true;
        }

        /// <summary>
        /// Finishes the wizard unless the current page cancels.
        /// </summary>
        public bool Finish()
        {
            if (CurrentPage == null) return false;
            CancelEventArgs e = new CancelEventArgs();
            CurrentPage.OnValidateFinish(this, e);
            if (e.Cancel) return false;
            if (Finished != null) Finished(this, EventArgs.Empty);
            return true;
        }

        private void ShowPage(int index)
        {
            CtrlSequentialWizardPage oldPage = CurrentPage;
            _currentIndex = index;
            CtrlSequentialWizardPage newPage = CurrentPage;
            newPage.Visible = true;
            newPage.BringToFront();
            if (oldPage != null && oldPage != newPage) oldPage.Visible = false;
            UpdateButtons();
            if (PageChanged != null) PageChanged(this, new PageChangeEventArgs(oldPage, newPage));
        }

        /// <summary>
        /// The buttons follow the current page's flags; Back needs a previous page and Next a
        /// following one.
        /// </summary>
        private void UpdateButtons()
        {
            CtrlSequentialWizardPage page = CurrentPage;
            btnBack.Enabled = page != null && _currentIndex > 0 && page.EnabledBack;
            btnNext.Enabled = page != null && _currentIndex < _pages.Count - 1 && page.EnabledNext;
            btnFinish.Enabled = page != null && _enabledFinish && page.EnabledFinish;
            btnCancel.Enabled = page == null || page.EnabledCancel;
        }

        #endregion

        private void InitializeComponent()
        {
            this.pnlPages = new Panel();
            this.pnlButtons = new FlowLayoutPanel();
            this.btnBack = new Button();
            this.btnNext = new Button();
            this.btnFinish = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.pnlPages.Dock = DockStyle.Fill;
            this.pnlPages.Name = "pnlPages";
            this.pnlPages.BackgroundImageLayout = ImageLayout.Stretch;
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            this.pnlButtons.Height = 36;
            this.pnlButtons.Name = "pnlButtons";
            this.btnCancel.Name = "btnCancel";
            this.btnFinish.Name = "btnFinish";
            this.btnNext.Name = "btnNext";
            this.btnBack.Name = "btnBack";
            this.btnCancel.Click += (s, e) => { if (Cancelled != null) Cancelled(this, EventArgs.Empty); };
            this.btnFinish.Click += (s, e) => Finish();
            this.btnNext.Click += (s, e) => Next();
            this.btnBack.Click += (s, e) => Back();
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnFinish);
            this.pnlButtons.Controls.Add(this.btnNext);
            this.pnlButtons.Controls.Add(this.btnBack);
            this.Controls.Add(this.pnlPages);
            this.Controls.Add(this.pnlButtons);
            this.Name = "CtrlSequentialWizard";
            this.ResumeLayout(false);
        }
    }
}
