/*
 * Hosts an HTML probability editor in an embedded WebBrowser and moves the presentation model to
 * and from it as JSON. RefreshView loads the page once, waits for it to render, then calls the
 * page's loadEditor script with the serialized probability model and template texts.
 * GetUpdatedModel calls getValueModel and deserializes the result back into the presentation
 * model. Page script reaches the view through the handler object set as ObjectForScripting: accept
 * and cancel close the hosting form with OK or Cancel, and resizing is forwarded to the presenter.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.Presenter;
using PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.Presenter.WebBrowserEventHandling;
using PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.PresentationModel;
using PrireNor.PM.BusinessEntities.EventArgs;

using Newtonsoft.Json;

using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Factories;

namespace PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.View
{
	/// <summary>
	/// Class ProbabilityEditorView
	/// </summary>
    public class ProbabilityEditorView : ProbabilityEditorViewAdapter, IProbabilityViewInternal
    {
        /// <summary>
        /// Set on the first RefreshView so the page is navigated only once; later refreshes only
        /// rebind the model.
        /// </summary>
        private bool _isBrowserInitialized;
        /// <summary>
        /// Obtained in the constructor; it is exposed to page script and raises the accept, cancel
        /// and resize events this view subscribes to.
        /// </summary>
        private IProbabilityEditorEvents _webBrowserEventHandler;

        #region Components
        private System.ComponentModel.IContainer components;
		/// <summary>
		/// Dispose components
		/// </summary>
		/// <param name="disposing">true if dispose</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		//Required designer variable.
		private System.Windows.Forms.WebBrowser webBrowser;

		/// <summary>
		/// Initialize Components
		/// </summary>
		private void InitializeComponent()
		{
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(150, 150);
            this.webBrowser.TabIndex = 0;
            // 
            // ProbabilityEditorView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser);
            this.Name = "ProbabilityEditorView";
            this.ResumeLayout(false);
		}
		#endregion Components

		/// <summary>
		/// Initiate Instance
		/// </summary>
        public ProbabilityEditorView(IProbabilityEditorPresenterFactory presenterFactory, ObjectProvider<IProbabilityEditorEvents> webBrowserEventHandlers)
		{
			// Creates webBrowser, which every later method of this view uses.
			InitializeComponent();

			//Create Presenter and view, connect to event changes, and init controls
			_presenter = presenterFactory.Create(this);

            // Subscriptions made here are removed again in DisposeView.
            _webBrowserEventHandler = webBrowserEventHandlers.GetInstance();
            _webBrowserEventHandler.AcceptButtonClicked += AcceptEvent;
            _webBrowserEventHandler.CancelButtonClicked += CancelEvent;
            _webBrowserEventHandler.ResizingWindow += ResizingWindow;
		}

		/// <summary>
		/// Refresh the screen
		/// </summary>
        public void RefreshView()
		{
            // Order matters: the page and its body must be loaded before BindModelToEditor can
            // invoke loadEditor on it.
            InitializeWebBrowser();
            BindModelToEditor();
        }

        public void GetUpdatedModel()
        {
            // The string returned by the page's getValueModel replaces ProbabilityModel as a
            // whole.
            string JSONProbabilityModel = webBrowser.Document.InvokeScript("getValueModel").ToString();
            _presentationModel.ProbabilityModel = JsonConvert.DeserializeObject<ProbabilityEditorModel>(JSONProbabilityModel);
        }

        #region Private Methods for View

        private void BindModelToEditor()
        {
            // Null properties are left out of the JSON, so the page sees missing keys instead of
            // null values.
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

            string JSONProbabilityModel = JsonConvert.SerializeObject(_presentationModel.ProbabilityModel, Formatting.None, settings).ToString();
            string JSONTemplateTexts = JsonConvert.SerializeObject(_presentationModel.TemplateTexts, Formatting.None, settings).ToString();

            // If navigation produced no document, binding is skipped.
            if (webBrowser.Document != null) webBrowser.Document.InvokeScript("loadEditor", new object[] { JSONProbabilityModel, JSONTemplateTexts });
        }

        private void InitializeWebBrowser()
        {
            if (!_isBrowserInitialized)
            {
                _isBrowserInitialized = true;
                // Set before Navigate so page script can call the handler as soon as the page
                // runs.
                webBrowser.ObjectForScripting = _webBrowserEventHandler;

                string dllPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // The page is looked up in a Web folder beside this assembly's file, for example
                // bin\Web\ProbabilityEditorView.htm for an assembly in bin.
                string bodyHTMLPath = Path.Combine(dllPath, "Web\\ProbabilityEditorView.htm");

                webBrowser.Navigate(new Uri(bodyHTMLPath));

                //hack para se esperar hasta que la página se haya cargado
                while (webBrowser.Document == null && webBrowser.ReadyState != WebBrowserReadyState.Uninitialized)
                    Application.DoEvents();
                // The document can exist before its body is parsed, so messages are pumped until
                // Body is set.
                if (webBrowser.Document != null)
                {
                    while (webBrowser.Document.Body == null)
                        Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Passes the size reported by the page on to the presenter.
        /// </summary>
        private void ResizingWindow(object sender, ItemEventArgs<Size> e)
        {
            ((IProbabilityEditorPresenter)_presenter).OnResizingView(e.Item);
        }

        private void CancelEvent(object sender, EventArgs e)
        {
            // Setting DialogResult on the hosting form before Close makes a ShowDialog call return
            // Cancel.
            this.FindForm().DialogResult = DialogResult.Cancel;
            this.FindForm().Close();
        }

        private void AcceptEvent(object sender, EventArgs e)
        {
            // Same as CancelEvent, but the hosting form's ShowDialog returns OK.
            this.FindForm().DialogResult = DialogResult.OK;
            this.FindForm().Close();
        }

        protected override void DisposeView()
        {
            // Unhooks the handler so page callbacks no longer reach this view after disposal.
            _webBrowserEventHandler.AcceptButtonClicked -= AcceptEvent;
            _webBrowserEventHandler.CancelButtonClicked -= CancelEvent;
            _webBrowserEventHandler.ResizingWindow -= ResizingWindow;

            base.DisposeView();
        }
        #endregion


    }
}
