/*
 * Hosts an HTML editor page in a WebBrowser and passes data between it and the presentation model
 * as JSON. RefreshView loads the page once and pumps the message loop until the document has
 * completed. It then calls the page's loadEditor script with the parameter definitions and values,
 * and exposes the shared events object to the page's scripts. GetUpdatedModel works the other way:
 * it calls getValueModel and parses the returned JSON into ParametersValues. Resize requests
 * raised on the events object are forwarded to the presenter; the handler is attached in
 * InitializeDependencies and detached in DisposeView.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.View
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using PrireNor.PM.BusinessEntities.EventArgs;
	using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter;
	using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.WebBrowserEventHandling;
	using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values;

	using Newtonsoft.Json;

	/// <summary>
	/// Element parameters editor: a page in a WebBrowser (Web\elementParametersView.htm beside the
	/// assembly; the page and its scripts are not in this tree) that gets the definitions and values
	/// as JSON and raises its events through the shared IElementParametersEvents.
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
	internal class ElementParametersEditorView : ElementParametersEditorViewAdapter, IElementParametersEditorViewInternal
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.WebBrowser webBrowser;

		/// <summary>
		/// Navigation happens only once per view. _isdocumentCompleted is set by DocumentCompleted
		/// and never reset, so later RefreshView calls do not wait again.
		/// </summary>
		private bool _isBrowserInitialized = false;
		private bool _isdocumentCompleted = false;

		/// <summary>
		/// A single object that is both the page's script bridge and the source of ResizingWindow.
		/// </summary>
		private IElementParametersEvents _elementParametersEventHandlers;

		/// <summary>
		/// Only the designer components are disposed here; the event handler is detached in
		/// DisposeView.
		/// </summary>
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
			// ElementParametersEditorView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.webBrowser);
			this.Name = "ElementParametersEditorView";
			this.Size = new System.Drawing.Size(302, 302);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The view as its factory (IElementParametersEditorViewFactory) builds it, with its dependencies from the injector.
		/// </summary>
		public ElementParametersEditorView(IElementParametersEditorPresenterFactory presenterFactory, ObjectProvider<IElementParametersEvents> elementParametersEventHandlers)
		{
			// InitializeComponent runs first, so the browser control exists before the presenter
			// is created with this view.
			this.InitializeComponent();
			this.InitializeDependencies(presenterFactory, elementParametersEventHandlers);
		}

		/// <summary>
		/// View dependencies, set on construction (or by the injector's IElementParametersEditorViewInitializer)
		/// </summary>
		[DependencyInjectionMethodAssisted]
		internal void InitializeDependencies(
			IElementParametersEditorPresenterFactory presenterFactory,
			ObjectProvider<IElementParametersEvents> elementParametersEventHandlers)
		{
			// The presenter is built around this view and stored in the base-class field that
			// ResizingWindowEventHandler uses.
			this._presenter = presenterFactory.Create(this);

			//Registering handlers
			this._elementParametersEventHandlers = elementParametersEventHandlers.GetInstance();
			// DisposeView removes the handler with a new delegate for the same target and method,
			// which works because delegates compare by target and method.
			this._elementParametersEventHandlers.ResizingWindow += new EventHandler<ItemEventArgs<Size>>(this.ResizingWindowEventHandler);
		}

		protected override void DisposeView()
		{
			//Deregistering handlers
			this._elementParametersEventHandlers.ResizingWindow -= new EventHandler<ItemEventArgs<Size>>(this.ResizingWindowEventHandler);

			base.DisposeView();
		}

		#region Events

		public void RefreshView()
		{
			this.InitializeWebBrowser();
			// A browser without an engine (Mono's) never leaves Uninitialized nor completes a document:
			// then the view stays empty instead of waiting.
			while (!this._isdocumentCompleted && this.webBrowser.ReadyState != WebBrowserReadyState.Uninitialized) { Application.DoEvents(); }
			// BindModelToEditor does nothing when the browser has no document, leaving the page
			// empty.
			this.BindModelToEditor();

			// Set on every refresh, after the editor has been loaded, to the same events object.
			this.webBrowser.ObjectForScripting = this._elementParametersEventHandlers;
		}

		public void GetUpdatedModel()
		{
			// With no document there is nothing to read, and ParametersValues is left unchanged.
			if (this.webBrowser.Document == null) return;
			// getValueModel must return the JSON text. Its string form is parsed, and the result
			// replaces ParametersValues as a whole.
			string value = this.webBrowser.Document.InvokeScript("getValueModel").ToString();

			this._presentationModel.ParametersValues = JsonConvert.DeserializeObject<ElementParameterValues>(value);
		}

		private void BindModelToEditor()
		{
			// Null properties are dropped from both JSON strings, so the page sees a missing key
			// instead of a null; for example {"a":1,"b":null} is sent as {"a":1}.
			var parameterDefinicionJSONomitNullsSettings = new JsonSerializerSettings
			{
				NullValueHandling = NullValueHandling.Ignore
			};

			if (this.webBrowser.Document == null) return;

			var parameterDefString = JsonConvert.SerializeObject(this._presentationModel.ParametersDefinition, Formatting.None, parameterDefinicionJSONomitNullsSettings);
			var parameterValueString = JsonConvert.SerializeObject(this._presentationModel.ParametersValues, Formatting.None, parameterDefinicionJSONomitNullsSettings);

			// loadEditor receives two arguments, definitions first and values second, both as
			// compact JSON strings.
			this.webBrowser.Document.InvokeScript("loadEditor", new object[] { parameterDefString, parameterValueString });
		}

		#region webBrowser element handling

		private void InitializeWebBrowser()
		{
			if (!this._isBrowserInitialized)
			{
				// The flag is set before Navigate, so a RefreshView re-entered from one of the
				// DoEvents loops does not navigate a second time.
				this._isBrowserInitialized = true;

				string path = Assembly.GetExecutingAssembly().Location;
				// The page is looked up beside the executing assembly: if the assembly sits in
				// folder D, the page is D\Web\elementParametersView.htm.
				path = Path.Combine(Path.GetDirectoryName(path), "Web\\elementParametersView.htm");

				this.webBrowser.Navigate(new Uri(path));

				// Document can still be null right after Navigate; the loop here is then skipped
				// and the ReadyState loop in RefreshView does the waiting.
				if (this.webBrowser.Document != null)
				{
					while (this.webBrowser.Document.Body == null)
					{
						Application.DoEvents();
					}
				}
			}
		}

		private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			// Only sets the flag; once true it stays true for the life of the view.
			this._isdocumentCompleted = true;
		}
		#endregion

		private void ResizingWindowEventHandler(object sender, ItemEventArgs<Size> e)
		{
			// The size carried by the event is passed to the presenter unchanged.
			this._presenter.OnResizingView(e.Item);
		}

		#endregion
	}
}
