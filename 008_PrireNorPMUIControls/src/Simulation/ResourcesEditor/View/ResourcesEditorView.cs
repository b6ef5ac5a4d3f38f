/*
 * Hosts a WebBrowser that shows an HTML editor page from a Web folder beside the executing
 * assembly, and exchanges simulation resource parameters with that page as JSON. RefreshView runs
 * the steps in order: navigate once, wait for the document, pass the serialized definition and
 * values to the page's loadEditor script, then expose the injected events object to page script.
 * GetCurrentParameterValues reads the edited values back through the page's getValueModel script.
 * Events raised on the shared events object are forwarded to the presenter, which the constructor
 * creates with this view.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.View
{
	using System;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using PrireNor.Commons.DependencyInjection;
	using PrireNor.Commons.DependencyInjection.DependencyInjector;
	using PrireNor.PM.UI.Controls.Common.MVP;
	using PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.View;
	using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.Presenter;
	using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.Presenter.WebBrowserEventHandling;

	using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Values;
	using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel;

	using Newtonsoft.Json;

	/// <summary>
	/// Closes the generic view base over this editor's presentation model, presenter and view
	/// interface types, and adds no members.
	/// </summary>
	internal class ResourcesEditorViewAdapter :
	AbstractUserControlView<ResourcesEditorPresentationModel, ResourcesEditorPresentationModelInternal, IResourcesEditorPresenter, ResourcesEditorPresenter, IResourcesEditorViewInternal>
	{
	}

	/// <summary>
	/// Registered as the default implementation with a transient lifetime, so each resolution
	/// yields its own view, browser and presenter.
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
	internal class ResourcesEditorView : ResourcesEditorViewAdapter, IResourcesEditorViewInternal
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.WebBrowser webBrowser;

		/// <summary>
		/// Makes navigation happen once per view, however often RefreshView runs.
		/// </summary>
		private bool _isBrowserInitialized = false;
		private bool _isdocumentCompleted = false;

		/// <summary>
		/// The same object is the source of the events handled below and the ObjectForScripting
		/// handed to the page.
		/// </summary>
		private IResourcesEvents _calendarsEventHandlers;
		private IParameterTypeSelectorViewFactory _parameterTypeSelectorViewFactory;


		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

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
			this.webBrowser.Size = new System.Drawing.Size(302, 302);
			this.webBrowser.TabIndex = 0;
			this.webBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted);
			// 
			// ResourcesEditorView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.webBrowser);
			this.Name = "ResourcesEditorView";
			this.Size = new System.Drawing.Size(302, 302);
			this.ResumeLayout(false);
		}

		internal ResourcesEditorView(
			IResourcesEditorPresenterFactory presenterFactory,
			ObjectProvider<IResourcesEvents> simulationEventHandlers,
			IParameterTypeSelectorViewFactory parameterTypeSelectorViewFactory)
		{
			this.InitializeComponent();

			this._presenter = presenterFactory.Create(this);

			//Registering handlers
			this._calendarsEventHandlers = simulationEventHandlers.GetInstance();

			this._calendarsEventHandlers.OpenCalendarsEditorEvent += new EventHandler(this.OpenCalendarsEditor);
			this._calendarsEventHandlers.UpdateModelResourcesEvent += new EventHandler(this.UpdateModelResourcesEventHandler);

			this._parameterTypeSelectorViewFactory = parameterTypeSelectorViewFactory;
		}

		protected override void DisposeView()
		{
			//Deregistering handlers
			this._calendarsEventHandlers.UpdateModelResourcesEvent -= new EventHandler(this.UpdateModelResourcesEventHandler);

			base.DisposeView();
		}

		#region Events

		public void Clean()
		{

		}

		public void RefreshView()
		{
			this.InitializeWebBrowser();
			// Spins the message loop until DocumentCompleted fires, so the script functions exist
			// before loadEditor is invoked. The flag is never reset, so later refreshes skip the wait.
			// A browser without an engine (Mono's) never leaves Uninitialized nor completes a document:
			// then the view stays empty instead of waiting.
			while (!this._isdocumentCompleted && this.webBrowser.ReadyState != WebBrowserReadyState.Uninitialized) { Application.DoEvents(); }
			this.BindModelToEditor();
			
			// This is set after loadEditor, so the page can reach the events object only from
			// script calls made after binding.
			this.webBrowser.ObjectForScripting = this._calendarsEventHandlers;
		}

		public ResourcesSimulationParametersValue GetCurrentParameterValues()
		{
			// Without a document (Mono's engine-less browser) the values stay as they were.
			if (this.webBrowser.Document == null) return this._presentationModel.ParametersValues;
			// The script result is turned into a string and parsed as a
			// ResourcesSimulationParametersValue, with Json.NET matching properties by name.
			string value = this.webBrowser.Document.InvokeScript("getValueModel").ToString();

			var parameterValuesObject = JsonConvert.DeserializeObject<ResourcesSimulationParametersValue>(value);

			return parameterValuesObject;
		}

		private void BindModelToEditor()
		{
			// Null properties are left out of the JSON, so the page finds such a key missing
			// rather than set to null.
			var parameterDefinicionJSONomitNullsSettings = new JsonSerializerSettings
			{
				NullValueHandling = NullValueHandling.Ignore
			};

			var parameterDefString = JsonConvert.SerializeObject(this._presentationModel.ParametersDefinition, Formatting.None, parameterDefinicionJSONomitNullsSettings);
			var parameterValueString = JsonConvert.SerializeObject(this._presentationModel.ParametersValues, Formatting.None, parameterDefinicionJSONomitNullsSettings);

			// The two JSON strings go to loadEditor as two separate arguments. Without a document,
			// the editor is left unbound.
			if (this.webBrowser.Document != null) this.webBrowser.Document.InvokeScript("loadEditor", new object[] { parameterDefString, parameterValueString });
		}

		#region webBrowser element handling

		private void InitializeWebBrowser()
		{
			if (!this._isBrowserInitialized)
			{ 
				// The flag is set before navigating, so a failed navigation is not tried again on
				// a later refresh.
				this._isBrowserInitialized = true;

				string path = Assembly.GetExecutingAssembly().Location;
				// With the assembly at C:\app\X.dll, this gives
				// C:\app\Web\resourcesSimulationParametersView.htm. The backslash separator
				// assumes Windows paths.
				path = Path.Combine(Path.GetDirectoryName(path), "Web\\resourcesSimulationParametersView.htm");

				this.webBrowser.Navigate(new Uri(path));

				if (this.webBrowser.Document != null)
				{
					// Pumps messages until the page has a body element. This only runs when
					// Document is already non-null right after Navigate.
					while (this.webBrowser.Document.Body == null)
					{
						Application.DoEvents();
					}
				}
			}
		}

		private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			// Set once and never cleared. RefreshView's wait loop checks it.
			this._isdocumentCompleted = true;
		}
		#endregion


		private void OpenCalendarsEditor(object sender, EventArgs e)
		{
			this._presenter.ShowCalendarsEditor();
		}

		private void UpdateModelResourcesEventHandler(object sender, EventArgs e)
		{
			this._presenter.PerformEditModelResources();
		}

		#endregion
	}
}
