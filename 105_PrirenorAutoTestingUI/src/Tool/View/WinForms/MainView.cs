/*
 * Main window that puts factory-built sub-views into its designer panels and passes button actions
 * on to the controller. Scenario files, picked one by one or found by folder search, are read into
 * a name-to-content dictionary and handed over through OnScenariosListChanged. The stored paths
 * are read again before each run-all, so the controller sees the files as they are on disk. While
 * a test runs, the command controls are disabled through the TestStarted and TestCompleted events.
 * Controller exceptions and OnError events are shown in message boxes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Prirenor.AutoTesting.UI.Properties;
using Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs;
using Prirenor.AutoTesting.UI.Tool.View.ViewFactory;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.MapFactory;

namespace Prirenor.AutoTesting.UI.Tool.View.WinForms
{
	public partial class MainView : Form
	{
		/// <summary>
		/// Lets EnableControls be called back through Invoke on the thread that owns the controls.
		/// </summary>
		private delegate void EnableControlCallback(bool enabled);
		private readonly ProcessFlowControl.IController _controller;
		private readonly Form _advancedOptionsForm;
		/// <summary>
		/// Paths of the last loaded scenarios. It stays null until a file or folder is loaded, and
		/// Run reads it again for run-all.
		/// </summary>
		private string[] _scenariosFileNames;
		/// <summary>
		/// These controls are switched off together while a test runs and back on when it
		/// completes.
		/// </summary>
		private readonly IList<Control> _controlsToDisable;
		public MainView(ProcessFlowControl.IController controller,
		                ISummaryViewFactory summaryViewFactory,
		                IScenarioListViewFactory scenarioListViewFactory,
		                ITasksViewFactory tasksViewFactory,
		                IDataAssertViewFactory dataAssertViewFactory,
		                IMessagesViewFactory messagesViewFactory,
		                AdvancedOptionsForm advancedOptionsForm)
		{
			// This must come first, because the designer fields used below are null until it runs.
			InitializeComponent();
			
			_controlsToDisable = new List<Control>{CommandPanel,DetailsTabControl, FileExplorerTabControl,btnSave};
			_advancedOptionsForm = advancedOptionsForm;
			_advancedOptionsForm.Location = BtnAdvancedOptions.Location;
			
			_controller = controller;
			_controller.OnError += ControllerError;
			_controller.TestStarted += ControllerOnTestStarted;
			_controller.TestCompleted += ControllerOnTestCompleted;
			
			// Each factory is cast to MapObjectProvider and asked for its Windows instance, which
			// is then cast to the concrete control. A factory of another type throws
			// InvalidCastException here.
			SummaryPanel.Controls.Add((SummaryView)((MapObjectProvider<ApplicationType, ISummaryView>)summaryViewFactory).GetInstance(ApplicationType.Windows));
			ScenarioListPanel.Controls.Add((ScenarioListView)((MapObjectProvider<ApplicationType, IScenarioListView>)scenarioListViewFactory).GetInstance(ApplicationType.Windows));
			TasksPanel.Controls.Add((TasksView)((MapObjectProvider<ApplicationType, ITasksView>)tasksViewFactory).GetInstance(ApplicationType.Windows));
			DataAssertsPanel.Controls.Add((DataAssertView)((MapObjectProvider<ApplicationType, IDataAssertView>)dataAssertViewFactory).GetInstance(ApplicationType.Windows));
			MessagesPanel.Controls.Add((MessagesView)((MapObjectProvider<ApplicationType, IMessagesView>)messagesViewFactory).GetInstance(ApplicationType.Windows));
		}

		private void ControllerOnTestCompleted(Object sender, EventArgs eventArgs)
		{
			EnableControls(true);
		}

		private void ControllerOnTestStarted(Object sender, EventArgs eventArgs)
		{
			EnableControls(false);
		}

		private void BtnOpenFileClick(object sender, EventArgs e)
		{
			try
			{
				if (OpenScenarioFileDialog.ShowDialog() == DialogResult.OK)
				{
					_scenariosFileNames = OpenScenarioFileDialog.FileNames;
					ScenariosChanged(GetScenariosContents(_scenariosFileNames));
				}
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void BtnOpenDirClick(object sender, EventArgs e)
		{
			try
			{
				if(FolderBrowserDialog.ShowDialog() == DialogResult.OK)
				{
					// Searches every subfolder for .test files. A folder with none gives an empty
					// array, so the controller gets an empty dictionary.
					_scenariosFileNames = System.IO.Directory.GetFiles(FolderBrowserDialog.SelectedPath, "*.test", System.IO.SearchOption.AllDirectories);
					ScenariosChanged(GetScenariosContents(_scenariosFileNames));
				}
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void BtnRunTestsClick(object sender, EventArgs e)
		{
			// The choice menu only appears with two or more files. With one file, or with null,
			// the button runs all directly. With null, GetScenariosContents throws, and Run shows
			// the error.
			if (_scenariosFileNames != null && _scenariosFileNames.Length > 1)
			{
				var cm = new ContextMenu(new []{new MenuItem("Run Selected Scenario", (o, args) => Run(true)), new MenuItem("Run All Scenarios", (o, args) => Run(false))});
				cm.Show(BtnRunTests, new System.Drawing.Point(0, 30));
			}
			else
			{
				Run(false);
			}
		}

		private void BtnRecordClick(object sender, EventArgs e)
		{
			try
			{
				_controller.LaunchRecorder();
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void BtnSaveClick(object sender, EventArgs e)
		{
			try
			{
				_controller.SaveScenario();
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void BtnAdvancedOptionsClick(object sender, EventArgs e)
		{
			// ShowDialog on a form that is already visible throws, so a second click is ignored.
			if (!_advancedOptionsForm.Visible)
			{
				_advancedOptionsForm.ShowDialog();
			}
		}

		private void Run(bool runSelected)
		{
			try
			{
				if (runSelected)
				{
					_controller.RunSelected();
				}
				else
				{
					// Reads the files again so that changes made since loading reach the
					// controller before RunScenarios.
					ScenariosChanged(GetScenariosContents(_scenariosFileNames));
					_controller.RunScenarios();
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Keys are file names without folders. Two paths that share a name overwrite each other,
		/// and the later one in the list wins.
		/// </summary>
		private Dictionary<string, string> GetScenariosContents(IEnumerable<string> scenariosFiles)
		{
			if (scenariosFiles == null)
			{
				throw new Exception("There isn't any file to read");
			}
			
			var dictionary = new Dictionary<string, string>();

			foreach (var scenarioFile in scenariosFiles)
			{
				dictionary[Utils.GetFileName(scenarioFile)] = Utils.ReadFile(scenarioFile);
			}
			return dictionary;
		}
		
		private void ScenariosChanged(Dictionary<string, string> scenarios)
		{
			try
			{
				_controller.OnScenariosListChanged(scenarios);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		

		private void ControllerError(object sender, ControllerErrorEventArgs e)
		{
			MessageBox.Show(e.ErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		/// <summary>
		/// Test events may arrive on another thread. The method then runs itself again through
		/// Invoke on the form's thread, where Enabled is set directly.
		/// </summary>
		private void EnableControls(bool enable)
		{
			foreach (var control in _controlsToDisable)
			{
				if (control.InvokeRequired)
				{
					var d = new EnableControlCallback(EnableControls);
					Invoke(d, new object[]{enable});
				}
				else
				{
					control.Enabled = enable;
				}
			}
			
		}
    
	}
}
