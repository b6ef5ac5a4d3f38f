using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.EventArgs;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using SimulationLevel = Prirenor.PM.BusinessEntities.Simulation.BPSim.SimulationLevel;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter.WebBrowserEventHandling;
using Newtonsoft.Json;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.View
{
	public class LevelsCrumbView : LevelsCrumbViewAdapter, ILevelsCrumbViewInternal
	{

		/// <summary>
		/// View Dependencies creation
		/// </summary>
		/// <param name="presenterFactory">original presenter factory</param>
		[DependencyInjectionMethodAssisted]
		internal void InitializeDependencies(ILevelsCrumbPresenterFactory presenterFactory)
		{
			//Initialize Presenter
			this._presenter = presenterFactory.Create(this);
			this._presenter.Initialize();
			// Handlers are attached before the browser is given its scripting object, so a click
			// raised by the page always finds a subscriber.
			_webBrowserEventHandler.LevelButtonClicked += LevelButtonClicked;
			webBrowser.ObjectForScripting = _webBrowserEventHandler;
		}

		#region Constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public LevelsCrumbView()
		{
			InitializeComponent();
			// Created here rather than in InitializeDependencies because that method subscribes to
			// it.
			this._webBrowserEventHandler = new LevelsCrumbEvents();
		}
		#endregion


		#region IEditorView members

		/// <summary>
		/// Refresh the vista with the state of the Presentation Model
		/// </summary>
		public void RefreshView()
		{
			// Visibility comes from the presentation model, so hiding the crumb is done through
			// the model, not the control.
			this.Visible = this._presentationModel.IsVisible;
			this.InitializeWebBrowser();
			this.BindModelToEditor();
		}

		private void BindModelToEditor()
		{
			// Null properties are left out of the JSON, so the page must treat a missing key as
			// unset.
			JsonSerializerSettings settings = new JsonSerializerSettings
			{
				NullValueHandling = NullValueHandling.Ignore
			};
			string json = JsonConvert.SerializeObject(_presentationModel, Formatting.None, settings);

			// Calls the page's loadEditor script function with the whole model as a single JSON
			// string argument.
			// A browser without an engine (Mono's) has no document: the crumb stays empty.
			if (this.webBrowser.Document != null) this.webBrowser.Document.InvokeScript("loadEditor", new object[] { json });
		}

		private void InitializeWebBrowser()
		{
			if (!_isBrowserInitialized)
			{
				_isBrowserInitialized = true;
				// The page is loaded once per view; later refreshes only push new JSON into the
				// already loaded page.
				string webViewFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Web\\levelsCrumbView.htm");
				webBrowser.Navigate(new Uri(webViewFilePath));

				if (webBrowser.Document != null)
				{
					// Pumps the message loop until the page body exists, so the loadEditor script
					// is available before BindModelToEditor calls it.
					while (webBrowser.Document.Body == null)
					{
						Application.DoEvents();
					}
				}
			}
		}

		/// <summary>
		/// Dispose View resources
		/// Custom dispose actions can be subscribed to the Disposing event
		/// </summary>
		protected override void DisposeView()
		{
			base.DisposeView();
		}
		#endregion

		#region Protected members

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
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
            this.webBrowser.Size = new System.Drawing.Size(531, 54);
            this.webBrowser.TabIndex = 0;
            // 
            // LevelsCrumbView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser);
            this.Name = "LevelsCrumbView";
            this.Size = new System.Drawing.Size(531, 54);
            this.ResumeLayout(false);

        }

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.WebBrowser webBrowser;
		private bool _isBrowserInitialized;

		#endregion


        private LevelsCrumbEvents _webBrowserEventHandler;
		public  event EventHandler<ItemEventArgs<SimulationLevel>> LevelButtonClicked;

		/// <summary>
		/// Wraps the picked level in ItemEventArgs; raises nothing when there are no subscribers.
		/// </summary>
		protected virtual void OnLeveButtonClicked(SimulationLevel level)
		{
			if (LevelButtonClicked != null)
			{
				LevelButtonClicked(this, new ItemEventArgs<SimulationLevel>(level));
			}
		}
	}
}
