using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.WebBrowserEventHandling;
using Newtonsoft.Json;
using PrireNor.PM.Resources;
using Prirenor.Injection.Factories;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.View
{
    /// <summary>
    /// Calendars editor view
    /// </summary>
    internal class CalendarsEditorView : CalendarsViewAdapter, ICalendarsViewInternal, IValidable
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// The web browser hosting the editor.
        /// </summary>
        private WebBrowser webBrowser;

        /// <summary>
        /// Indicates whether the browser has been initialized.
        /// </summary>
        private bool _isBrowserInitialized;

        /// <summary>
        /// Calendars events handler.
        /// </summary>
        private ICalendarsEvents _webBrowserEventHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarsEditorView" /> class.
        /// </summary>
        /// <param name="presenterFactory">The presenter factory.</param>
        /// <param name="simulationEventHandlers">Calendars events handler.</param>
        public CalendarsEditorView(ICalendarsPresenterFactory presenterFactory, ObjectProvider<ICalendarsEvents> simulationEventHandlers)
        {
            InitializeComponent();

            // The presenter is created only after the designer controls exist, because it may
            // refresh the view at once.
            _presenter = presenterFactory.Create(this);
            _webBrowserEventHandler = simulationEventHandlers.GetInstance();
            // Each view gets its own handler, so a calendar requested in one editor is added
            // only there; the subscription is removed in DisposeView.
            _webBrowserEventHandler.AddNewCalendarEvent += AddNewCalendarEventHandler;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser = new WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new Point(0, 0);
            this.webBrowser.MinimumSize = new Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new Size(283, 196);
            this.webBrowser.TabIndex = 0;
            // 
            // CalendarsEditorView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser);
            this.Name = "CalendarsEditorView";
            this.Size = new Size(283, 196);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Disposes the view.
        /// </summary>
        protected override void DisposeView()
        {
            base.DisposeView();
            _webBrowserEventHandler.AddNewCalendarEvent -= AddNewCalendarEventHandler;
        }

        /// <summary>
        /// Updates the view for the current presentation model
        /// Set: PrireNor.PM.UI.Controls.Common.MVP.IView`3.PresentationModel
        /// </summary>
        public void RefreshView()
        {
            InitializeWebBrowser();
            BindModelToEditor();
        }

        /// <summary>
        /// Gets the updated model.
        /// </summary>
        public void GetUpdatedModel()
        {
            // Fails if the page is not loaded or getValueModel returns null; the page must expose
            // getValueModel returning a JSON string. A browser without an engine (Mono's) has no
            // document: the model stays as mapped.
            if (webBrowser.Document == null) return;
            string strUpdatedJSON = webBrowser.Document.InvokeScript("getValueModel").ToString();
            _presentationModel.CalendarsModel = JsonConvert.DeserializeObject<CalendarsModel>(strUpdatedJSON);
        }

        /// <summary>
        /// Binds the model to editor.
        /// </summary>
        private void BindModelToEditor()
        {
            // Null members are left out so the page sees missing keys rather than nulls.
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };

            var calendarModel = JsonConvert.SerializeObject(_presentationModel.CalendarsModel, Formatting.None, settings);
            var templateTexts = JsonConvert.SerializeObject(_presentationModel.TemplateTexts, Formatting.None, settings);

            // A browser without an engine (Mono's) has no document: the editor stays empty.
            if (webBrowser.Document != null) webBrowser.Document.InvokeScript("loadEditor", new object[] { calendarModel, templateTexts });
        }

        /// <summary>
        /// Initializes all events
        /// </summary>
        private void InitializeWebBrowser()
        {
            if (!_isBrowserInitialized)
            {
                // The flag is set first so navigation happens only once per view, even if loading
                // below re-enters RefreshView.
                _isBrowserInitialized = true;
                string htmlPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"Web\calendarsEditorView.htm");
                webBrowser.Navigate(new Uri(htmlPath));

                if (webBrowser.Document != null)
                {
                    // Pumps messages until the page body exists so loadEditor can be invoked
                    // synchronously afterwards.
                    while (webBrowser.Document.Body == null)
                    {
                        Application.DoEvents();
                    }
                }

                // Gives page script access to this view's events object through window.external.
                webBrowser.ObjectForScripting = _webBrowserEventHandler;  
            }
        }

        /// <summary>
        /// Handles the AddNewCalendar event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void AddNewCalendarEventHandler(object sender, EventArgs e)
        {
            // The page's current edits are pulled into the model first so adding a calendar does
            // not lose them.
            GetUpdatedModel();
            _presenter.AddNewCalendar();
        }

        bool IValidable.Validate()
        {
            return CanCancel();
        }

        /// <summary>
        /// Determines whether this instance can cancel.
        /// </summary>
        public bool CanCancel()
        {
            _presenter.UpdateModel();
            try
            {
                // A failing end-date check is reported through ApplicationException; its message
                // is shown and the dialog stays open.
                _presenter.ValidateCalendarsFinalDate();
            }
            catch (ApplicationException ee)
            {
                MessageBoxPrireNor.Show(
                ee.Message,
                Resources.UI.Messages.ApplicationTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk);
                return false;
            }
            return true;
        }
    }
}
