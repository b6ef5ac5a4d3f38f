/*
 * Shows simulation results in an HTML page hosted in a WebBrowser. RefreshView loads the page
 * once, waits for the document, sends the results as JSON to the page's loadResults script, and
 * then sets a SimulationResultsEvents instance as the page's script object. When the page calls
 * ExportToExcel on that object, it raises ExportToExcelEvent. This view handles the event by
 * asking for a file name and writing ResultsTableList with ExcelWriter. The bridge object belongs
 * to this view alone and is created with it.
 */
using Prirenor.Injection.Attributes;
namespace PrireNor.PM.UI.Controls.Simulation.Results.View
{
	using System;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using PrireNor.PM.UI.Controls.Simulation.Results.Presenter;
	using PrireNor.PM.UI.Controls.Simulation.Results.Presenter.Excel;

	using Newtonsoft.Json;

	/// <summary>
	/// Simulation results: a page in a WebBrowser (Web\simulationResultsView.htm beside the
	/// assembly; the page and its scripts are not in this tree) that gets the results as JSON; its
	/// export button calls ExportToExcel, which writes the result tables to an Excel file.
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
	internal class SimulationResultsView : SimulationResultsViewAdapter, ISimulationResultsViewInternal
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.WebBrowser webBrowser;

		private bool _isBrowserInitialized = false;
		private bool _isdocumentCompleted = false;

		/// <summary>
		/// Created in the constructor; its handler is removed in DisposeView.
		/// </summary>
		private SimulationResultsEvents _excelEventHandler;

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
			// SimulationResultsView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.webBrowser);
			this.Name = "SimulationResultsView";
			this.Size = new System.Drawing.Size(302, 302);
			this.ResumeLayout(false);
		}

		internal SimulationResultsView(ISimulationResultPresenterFactory presenterFactory)
		{
			this.InitializeComponent();

			// The presenter is created after InitializeComponent, so it receives a view whose
			// browser already exists.
			this._presenter = presenterFactory.Create(this);

			//Registering handlers
			this._excelEventHandler = new SimulationResultsEvents();
			this._excelEventHandler.ExportToExcelEvent += new EventHandler(this.ExportToExcelEventHandler);
		}

		protected override void DisposeView()
		{
			//Deregistering handlers
			this._excelEventHandler.ExportToExcelEvent -= new EventHandler(this.ExportToExcelEventHandler);

			base.DisposeView();
		}

		#region Events

		public void RefreshView()
		{
			this.InitializeWebBrowser();
			// A browser without an engine (Mono's) never leaves Uninitialized nor completes a document:
			// then the view stays empty instead of waiting.
			while (!this._isdocumentCompleted && this.webBrowser.ReadyState != WebBrowserReadyState.Uninitialized) { Application.DoEvents(); }

			// Null properties are left out of the JSON. The results are serialized even when there
			// is no document to send them to.
			var results = JsonConvert.SerializeObject(this._presentationModel.Results, Formatting.None,
				new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
			// Without a document, loadResults is skipped and the page stays empty, but the script
			// object is still set below.
			if (this.webBrowser.Document != null) this.webBrowser.Document.InvokeScript("loadResults", new object[] { results });

			// The page can only reach ExportToExcel once this is set, which happens after the
			// results are loaded.
			this.webBrowser.ObjectForScripting = this._excelEventHandler;
		}

		#region webBrowser element handling

		private void InitializeWebBrowser()
		{
			if (!this._isBrowserInitialized)
			{
				this._isBrowserInitialized = true;

				string path = Assembly.GetExecutingAssembly().Location;
				path = Path.Combine(Path.GetDirectoryName(path), "Web\\simulationResultsView.htm");

				this.webBrowser.Navigate(new Uri(path));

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
			this._isdocumentCompleted = true;
		}
		#endregion

		private void ExportToExcelEventHandler(object sender, EventArgs e)
		{
			// The dialog is disposed by the using block whatever the user chooses.
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				// The scenario name is the suggested file name, and the filter offers .xlsx only.
				dialog.FileName = this._presentationModel.Results.ScenarioName;
				dialog.Filter = "Excel (*.xlsx)|*.xlsx";
				// Cancelling writes nothing; only OK leads to ExcelWriter writing the tables to
				// the chosen path.
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					new ExcelWriter().WriteToFile(this._presentationModel.Results.ResultsTableList, dialog.FileName);
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Script bridge of the results page: its export button calls ExportToExcel.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class SimulationResultsEvents : IExcelEventHandler
	{
		public event EventHandler ExportToExcelEvent;

		/// <summary>
		/// Public members of a ComVisible class can be called by the page's scripts through
		/// window.external once the object is set as ObjectForScripting.
		/// </summary>
		public void ExportToExcel()
		{
			// With no subscriber, for example after DisposeView, a call from the page is ignored
			// instead of throwing.
			if (ExportToExcelEvent != null)
			{
				ExportToExcelEvent(this, EventArgs.Empty);
			}
		}
	}
}
