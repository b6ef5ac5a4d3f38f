/*
 * Hosts an HTML editor inside a WebBrowser control for choosing a parameter type, shown within a
 * dialog form. RefreshView loads a local page once, waiting until it is ready. It then passes the
 * parameter types, the selected type and the template texts to the page as JSON through the
 * loadEditor script; GetUpdatedModel reads the choice back through getValueModel. The page reports
 * accept or cancel through the scripting object, which closes the hosting form with the matching
 * dialog result. The adapter class fixes the base view's generic arguments for the presentation
 * models, presenter and view interface.
 */
using Prirenor.Injection.Factories;
namespace PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.View
{
    using PrireNor.PM.UI.Controls.Common.MVP;
    using PresentationModel;
    using Presenter;
    using Presenter.WebBrowserEventHandling;

    /// <summary>
    /// Base control that sets the generics for the view adapter
    /// </summary>
    public class ParameterTypeSelectorViewAdapter : AbstractUserControlView<ParameterTypeSelectorPresentationModel, ParameterTypeSelectorPresentationModelInternal, IParameterTypeSelectorPresenter, ParameterTypeSelectorPresenter, IParameterTypeSelectorViewInternal>
	{
	}
}

namespace PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.View
{
	using System;
	using System.ComponentModel;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using PrireNor.Commons.DependencyInjection.DependencyInjector;
	using PrireNor.PM.UI.Controls.Common.MVP;
	using PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.PresentationModel;
	using PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.Presenter;
	using PrireNor.PM.Resources;
	using PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.Presenter.WebBrowserEventHandling;
	using Newtonsoft.Json;

	internal class ParameterTypeSelectorView : ParameterTypeSelectorViewAdapter
	                                                  ,IParameterTypeSelectorViewInternal, PrireNor.PM.UI.Controls.Common.IValidable
	{
	    /// <summary>
	    /// Set once the local page has been loaded, so later refreshes only rebind data.
	    /// </summary>
	    private bool _isBrowserInitialized;
	    /// <summary>
	    /// Also serves as the page's scripting object, so its events fire when the page script
	    /// calls into the host.
	    /// </summary>
	    private IParameterTypeSelectorEvents _webBrowserEventHandler;

		public ParameterTypeSelectorView(
            IParameterTypeSelectorPresenterFactory presenterFactory,
			ObjectProvider<IParameterTypeSelectorEvents> simulationEventHandlers)
		{
			// Builds the browser control before the presenter is created with this view.
			InitializeComponent();

			// Create presenter
			this._presenter = presenterFactory.Create(this);
            this._webBrowserEventHandler = simulationEventHandlers.GetInstance();

			_webBrowserEventHandler.ParametersTypeSelectorAcceptEvent += AcceptEvent;
            _webBrowserEventHandler.ParametersTypeSelectorCancelEvent += CancelEvent;
		}

        protected override void DisposeView()
		{
			base.DisposeView();
			// Unsubscribes so the event handler instance no longer holds on to this view after
			// disposal.
			_webBrowserEventHandler.ParametersTypeSelectorAcceptEvent -= AcceptEvent;
            _webBrowserEventHandler.ParametersTypeSelectorCancelEvent -= CancelEvent;
		}

		#region IViewInternal Members

		/// <summary>
		/// Update the view with presentation model values
		/// </summary>
		public void RefreshView()
		{
            // The page must be loaded before binding, because loadEditor is a function of that
            // page.
            InitializeWebBrowser();
			BindModelToEditor();
		}

		/// <summary>
		/// Get the updated model
		/// </summary>
		public void GetUpdatedModel()
		{
            var simulationPolicyString = this.webBrowser.Document.InvokeScript("getValueModel").ToString();
		    // The script returns a JSON-encoded string, so deserializing unwraps its quotes:
		    // "\"abc\"" becomes "abc".
		    var simulateFromEndDate = JsonConvert.DeserializeObject<String>(simulationPolicyString);

		    _presentationModel.ParameterTypeSelectorModel.SelectedParameterType = simulateFromEndDate;
		}

        #endregion

        #region Helper Methods

        /// <summary>
        /// Binds the data to editor.
        /// </summary>
        private void BindModelToEditor()
        {
            // Null members are left out of the JSON instead of being written as null.
            var jsonSerializerSettings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            };

            var simulationPolicyJsonString = JsonConvert.SerializeObject(
                this._presentationModel.ParameterTypeSelectorModel.ParameterTypes, 
                Formatting.None,
                jsonSerializerSettings);

            var singleValueJsonString = JsonConvert.SerializeObject(_presentationModel.ParameterTypeSelectorModel.SelectedParameterType,
                Formatting.None,
                jsonSerializerSettings);

            var templateTexts = JsonConvert.SerializeObject(_presentationModel.TemplateTexts,
                Formatting.None,
                jsonSerializerSettings);

            // Arguments go as selected type, parameter type list, texts; with no document loaded
            // nothing is sent.
            if (this.webBrowser.Document != null) this.webBrowser.Document.InvokeScript("loadEditor", 
                new object[] { singleValueJsonString, simulationPolicyJsonString, templateTexts });
        }

	    private void InitializeWebBrowser()
        {
	        if (!_isBrowserInitialized)
	        {
	            // The flag is set before the wait loops, so a refresh re-entered while messages
	            // are pumped does not navigate again.
	            _isBrowserInitialized = true;

	            string baseDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                var url = Path.Combine(baseDir, @"Web\parameterTypeSelectorView.htm");

	            webBrowser.Navigate(new Uri(url));
	            // Navigate returns before the page loads, so messages are pumped until a document
	            // exists or the browser reports Uninitialized.
	            while (webBrowser.Document == null && webBrowser.ReadyState != WebBrowserReadyState.Uninitialized)
	            {
	                Application.DoEvents();
	            }
	            if (webBrowser.Document != null)
	            {
	                // Then waits for the body as well, so the page's script functions can be
	                // invoked afterwards.
	                while (webBrowser.Document.Body == null)
	                {
	                    Application.DoEvents();
	                }
	            }

                // Lets the page script reach the accept and cancel events through window.external.
                webBrowser.ObjectForScripting = _webBrowserEventHandler;
	        }
	    }
        
        private void CancelEvent(object sender, EventArgs e)
        {
            // Setting DialogResult before Close makes the form report Cancel to the code that
            // showed it.
            FindForm().DialogResult = DialogResult.Cancel;
            FindForm().Close();
        }

        private void AcceptEvent(object sender, EventArgs e)
        {
            FindForm().DialogResult = DialogResult.OK;
            FindForm().Close();
        }

        #endregion

        /// <summary>
        /// The view never blocks cancelling.
        /// </summary>
        public bool CanCancel()
        {
            return true;
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
	    
        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.WebBrowser webBrowser;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser = new WebBrowser();
            this.SuspendLayout();

            // 
            // webBrowser
            // 
            this.webBrowser.Dock = DockStyle.Fill;

            // suppress right-click browser menu
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(150, 150);
            this.webBrowser.TabIndex = 0;

            // 
            // ParameterTypeSelectorView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser);
            this.Name = "ParameterTypeSelectorView";
            this.ResumeLayout(false);
        }

        #endregion

        #region IValidable Members

        bool PrireNor.PM.UI.Controls.Common.IValidable.Validate()
        {
            // Calls the control's own Validate method, not this explicit implementation, so it
            // does not recurse.
            return this.Validate();
        }

        #endregion
    }
}
