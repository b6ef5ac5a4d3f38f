using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Exceptions;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.UI.Common;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.Resources.UI;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Collaboration.Comments;
using PrireNor.PM.UI.Controls.Collaboration.Notifications;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Editing;
using PrireNor.PM.UI.Controls.Property.Controls;
using PrireNor.PM.UI.Logic;
using PrireNor.PM.UI.Properties;
using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;
using DevComponents.DotNetBar;
using PrireNor.PM.Persistence;
using PrireNor.PM.Persistence.Properties;
using Messages = PrireNor.PM.Resources.UI.Messages;
using EVisualStyle = PrireNor.PM.BusinessEntities.UI.Common.EVisualStyle;

namespace PrireNor.PM.UI {
	/// <summary>
	/// Main form for the modeler tool
	/// </summary>
	public partial class FrmModeler : FrmModelerBase, IView, IMainView, IMenuListener {
		#region Private and Protected Methods

		/// <summary>
		/// Release the diagram flowchart
		/// </summary>
		/// <param name="flowChart">Flow chart</param>
		protected virtual void DisposeFlowChart(DiagramFlowChart flowChart) {
			if(flowChart == null) {
				return;
			}

			// The view is removed and every handler detached before Dispose, so no event reaches a
			// disposed chart or keeps it alive.
			_viewManager.RemoveView(flowChart);

			// Unassign events
			flowChart.AddingToPalette -= new EventHandler<BpmnElementEventArgs<BaseElement>>(OnAddingToPalette);
			flowChart.CallingRedo -= new EventHandler(OnDiagramCallingRedo);
			flowChart.CallingUndo -= new EventHandler(OnDiagramCallingUndo);
			flowChart.ClosingFlowChart -= new EventHandler(OnDiagramClosingFlowChart);
			flowChart.DragEnter -= new DragEventHandler(FrmModeler_DragEnter);
			flowChart.DragDrop -= new DragEventHandler(FrmModeler_DragDrop);
			flowChart.GotFocus -= new System.EventHandler(OnDiagramGotFocus);
			flowChart.MouseUp -= new System.Windows.Forms.MouseEventHandler(OnDiagramMouseUp);
			flowChart.ShowElementComments -= new EventHandler<GraphicalElementEventArgs>(OnShowElementComments);
			flowChart.ShowingElementProperties -= new EventHandler<BpmnElementEventArgs<BaseElement>>(OnDiagramShowingElementProperties);
			flowChart.SubProcessEdit -= new ElementEventHandler(OnDiagramSubProcessEdit);
			flowChart.ZoomChanged -= new EventHandler(OnDiagramZoomChanged);
			flowChart.Dispose();
		}

		/// <summary>
		/// Process the importation of the diagram
		/// </summary>
		/// <param name="importDiagrams">Diagram</param>
		protected virtual bool ImportFromVisio(List<Collaboration> importDiagrams) {
			if(importDiagrams == null) {
				return false;
			}

			// Each diagram should be add to model
			foreach(var diagramCol in importDiagrams) {
				// Each imported diagram goes through the add-diagram command and is shown
				// selected; a null list returns false and adds nothing.
				DiagramEventArgs e = new DiagramEventArgs(BusinessLogic.Command.CommandType.AddDiagram.ToString(), diagramCol);
				e.ShowSelected = true;
				this.OnExecutingCommand(e);
			}

			return true;
		}

		protected virtual void LoadPreferences() {
			// The palette was modified
			_modelerRuntime.Preferences.UserPrefs.Palette = (IBpmnStencil)bpmnStencil;
			_modelerRuntime.Preferences.UserPrefs.StyleManager = StyleManager;

			// Preferences Visual style
			if(_modelerRuntime.ApplicationType == ApplicationType.Slim) {
				// Visual style is applied from preferences only in the Slim application; stencil
				// mode always is.
				EVisualStyle visualStyle = _modelerRuntime.Preferences.UserPrefs.VisualStyle;
				ShowSytle(visualStyle);
			}

			UserMode userMode = _modelerRuntime.Preferences.UserPrefs.UserMode;
			ShowStencilMode(userMode);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Form.Activated"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnActivated(EventArgs e) {
			base.OnActivated(e);

			// Check if the element properties are visible
			if(IsElementPropertiesVisible()) {
				Bar containerBar = this.GetContainerBar(this.pdcElementProperties);
				// Properties are applied only while their bar is expanded, so a collapsed or
				// hidden panel writes nothing.
				if(containerBar != null && _elementProperties != null && containerBar.BarState == eBarState.Expanded) {
					_elementProperties.ApplyProperties();
				}
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
			if(e == null)
				return;

			// Start from "close" and set Cancel only when the user backs out or the save does not
			// succeed.
			e.Cancel = false;

			// If there are changes to save, ask the user for it
			if(_elementManager.DiagramModel != null && _elementManager.HaveChanged) {
				
				string message = "";
				if(_elementManager.DiagramModel.ModelInfo.IsInCollaboration) {
				  message = string.Format(Messages.SaveBeforeCloseConfirmCollaboration, Messages.PrireNor_Project);
				} else {
				  message = string.Format(Messages.SaveBeforeCloseConfirm, Messages.PrireNor_Project);
				}

			    DialogResult dialogResult = MessageBoxPrireNor.Show(
					this,
					message,
					string.Format(Messages.SaveProjectCaption, Messages.PrireNor_Project),
					MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.Question);

				if(dialogResult == DialogResult.Yes) {
					DialogResult result = Save(_persistenceManager);
					// Closing goes ahead only when the save returns OK; Cancel (dialog closed,
					// errors refused) and No (save failed) both keep the form open.
					if(result == DialogResult.Cancel || result == DialogResult.No) {
						e.Cancel = true;
					}
				} else if(dialogResult == DialogResult.Cancel) {
					e.Cancel = true;
				}
			}

			// Simulation is turned off, temp files deleted and layout stored only when the form
			// really closes, so a cancelled close leaves all of them untouched.
			if(!e.Cancel) {
				if(_simulationModeUIManager.SimulationModeOn) {
					_simulationModeUIManager.SimulationModeOn = e.Cancel;
				}

				DiagramBrowser.StopLoad();

				if(_elementManager.DiagramModel != null) {
					_persistenceManager.DeleteTempFiles(_elementManager.DiagramModel);
				}

				// Saves QAT Layout and Docking layout
			  _modelerRuntime.Preferences.AppPrefs.QATLayout =
			    mainRibbon.QatLayout;
			  // The docking layout is stored only while the documents bar is visible and the
			  // stencil bar is visible or auto-hidden; otherwise the previous stored layout is
			  // kept.
			  if (!barDocuments.Visible ||
			    (!barStencil.Visible && !barStencil.AutoHide)) {
			    // In case there is something wrong en barDocuments or barStencil,
			    // the docking layout must not be exported.
			    if (System.Diagnostics.Debugger.IsAttached) {
			      System.Diagnostics.Debugger.Break();
			    }
			  } else {
			    _modelerRuntime.Preferences.AppPrefs.DockingLayout =
			      barManager.LayoutDefinition;
			  }
			}

			base.OnClosing(e);
		}

		/// <summary>
		/// Raises the <see cref="E:ClosingDockTab"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:ClosingDockTabArgs"/> that contains the event data.</param>
		protected override void OnClosingDockTab(DevComponents.DotNetBar.DockTabClosingEventArgs e) {
			if(e == null) {
				return;
			}

			base.OnClosingDockTab(e);

			// Check if the element properties must close
			if(e.DockContainerItem.Control == this.pdcElementProperties) {
				// Only change the properties if the window is really open
				Bar barContainer = this.GetContainerBar(this.pdcElementProperties);
				// Only a panel that is really open applies its values before being disabled.
				if(barContainer.BarState == eBarState.Expanded) {
					_elementProperties.ApplyProperties();
					_elementProperties.DisableBasicPropertiesControl();
				}
			}
		}

		protected virtual void OnDiagramSubProcessEdit(object sender, ElementEventArgs e) {
			if(e == null) {
				return;
			}

			DiagramFlowChart flowchart = sender as DiagramFlowChart;

			if(flowchart != null) {
				// Find the expanded subprocess
				SubProcessShape activeElement = e.Value as SubProcessShape;

				if(activeElement != null) {
                    var aux = (ISubProcessElement)activeElement.BpmnElement;
					// A collapsed subprocess opens inside the same diagram; _isNavigating is set
					// around the jump because the history entry was already added.
					if(aux.SubProcessType == SubProcessElementType.SubProcess) {
						AddToHistory(flowchart);

						this._isNavigating = true;
						this.ShowDiagram(flowchart.EditedDiagram, activeElement.BpmnElement as SubProcess);
						this._isNavigating = false;
					} else if(aux.SubProcessType == SubProcessElementType.CallActivity) {
						{
							CallActivity ca = (CallActivity)activeElement.BpmnElement;
							// A call activity without a target first gets a new diagram and is
							// pointed at its second participant's process through a command, so
							// the change goes through the command path.
							if(ca.CalledElementRef == null) {
								// Id and parent subprocess are read before OnAddDiagram, which
								// changes ActiveDiagram.
								Guid id = ActiveDiagram.EditedDiagram.Id;
								SubProcess parent = null;
								if(ActiveDiagram.EditedSubProcess != null) {
									parent = ActiveDiagram.EditedSubProcess;
								}

								OnAddDiagram(true);
								// The assignment needs at least two participants in the new
								// diagram; with fewer the call activity stays without a target and
								// no navigation follows.
								if(ActiveDiagram.EditedDiagram.Participants != null && ActiveDiagram.EditedDiagram.Participants.Count > 1) {
									Process p = ActiveDiagram.EditedDiagram.Participants[1].Process;
									GraphicalElementEventArgs ge = new GraphicalElementEventArgs(BusinessLogic.Command.CommandType.ChangeElementProperties.ToString(), id);
									// A clone carries the new reference, so the original element
									// is changed only by the command.
									CallActivity cc = (CallActivity)ca.Clone();
									cc.CalledElementRef = p;
									if(parent != null) {
										ge.SubProcessId = parent.Id;
									}
									ge.GraphicalElement = cc;
									OnExecutingCommand(ge);
								}
							}

							if(ca.CalledElementRef != null) {
								Collaboration diag = BPMN20ModelUtil.GetDiagram(_elementManager.DiagramModel, ca.CalledElementRef.Id);

								if(diag != null) {
									AddToHistory(flowchart);

									this._isNavigating = true;
									this.ShowDiagram(diag);
									this._isNavigating = false;

									DiagramFlowChart containerFlowChart = GetFlowChart(diag);
									if(containerFlowChart != null && ca.CalledElementRef != null) {
										// After opening the called diagram, the pool whose id
										// equals the called element's id is selected.
										Participant part = diag.Participants.Find(pool => pool.Id.CompareTo(ca.CalledElementRef.Id) == 0);
										if(part != null) {
											containerFlowChart.SelectElement(part);
										}
									}
								}
							}
						}
					}
				}

				// In audit simulation every subprocess navigation ends with the diagram fitted to
				// the view.
				if(this._mode == ViewMode.AuditSimulation) {
					// Fit
					this.ActiveDiagram.DoZoom("Fit");
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Form.Load"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			//Initialize the modeler between different platforms
			_modelerRuntime.IsModelerActivated = this.ModelerProduct_Activated;

			// Load Customed QAT layout.
			if(!string.IsNullOrEmpty(_modelerRuntime.Preferences.AppPrefs.QATLayout)) {
				// Fixed icons are set again after a stored layout is applied.
				mainRibbon.QatLayout = _modelerRuntime.Preferences.AppPrefs.QATLayout;
				SetQATFixedIcons();
			}

			//Shows the recent projects.
			ShowRecentProjects(CreateRecentProjectsListFromSettings());
			// A failure here is shown to the user but does not stop loading.
			try {
				LoadCustomArtifactTypes();
			} catch(Exception ex) {
				MessageBoxPrireNor.Show(this, String.Format("Error loading Custom Artifact Types : {0}", ex.Message), Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			//Updates user controls.
			LoadPreferences();

			// A failure leaves the user info unloaded and loading goes on.
			try {
				_modelerRuntime.User.LoadUserInfo();
			} catch {
				//it is not cached... 
			}

			System.IO.FileInfo file = new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
			System.IO.DirectoryInfo srcFolder = file.Directory;
			DirectoryInfo destinationFolder = new DirectoryInfo(Path.Combine(DiagramModel.TEMP_PATH, "Web"));
			srcFolder = new DirectoryInfo(Path.Combine(srcFolder.FullName, "Web"));

      // Access or IO failures while copying are ignored; the localizing below runs only if the
      // page exists.
      try {
				//Copy HTML Files to temp web folder.
				PersistenceUtil.CopyFolder(srcFolder.FullName, destinationFolder.FullName);

      } catch (UnauthorizedAccessException) {
      } catch (IOException) {}

			string htmlCommentPath = Path.Combine(destinationFolder.FullName, "Comments.htm");
			if(File.Exists(htmlCommentPath)) {
				//Localize Comments File
				string htmlComment = File.ReadAllText(htmlCommentPath);
				htmlComment = htmlComment.Replace("|#bpm_lang#|", PrireNor.PM.Persistence.Properties.Settings.Default.Language);
				htmlComment = htmlComment.Replace("#load_older_string#", PrireNor.PM.Resources.UI.Controls.Messages.Comments_LoadOlder);
				htmlComment = htmlComment.Replace("#Clear#", CaptionStrings.NoFilter);
				htmlComment = htmlComment.Replace("#Refresh#", CaptionStrings.CommentsControl_Refresh);
				htmlComment = htmlComment.Replace("#Filter by:#", CaptionStrings.CommentsControl_FilterBy);
				// The bare word CurrentUser is replaced with the quoted user name, so the page
				// gets a string literal.
				htmlComment = htmlComment.Replace("CurrentUser", "\"" + _modelerRuntime.User.CurrentUser.Name + "\"");

				// Save file in UTF-8
				using (StreamWriter sw = new StreamWriter(htmlCommentPath)) {
					sw.Write(htmlComment);
				}
			}

			_modelerRuntime.Speller.InitializeDictionaries();
			_modelerRuntime.Speller.Load(_modelerRuntime.Preferences.AppPrefs.DictionaryLanguage);
			startButton.Pulse(5);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Form.Shown"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnShown(EventArgs e) {
			//Suspends the layout logic for the control.
			this.SuspendLayout();

			base.OnShown(e);

			SetFormattingInfo(new Formatting());

			// Load last layout
      LoadLayout();
      
			Version version = new Version("2.5.1.1");

			// Verify installation version			
			Version installedVersion = new Version(String.IsNullOrEmpty(_modelerRuntime.Preferences.AppPrefs.CurrentVersion) ? "0.0.0.0" : _modelerRuntime.Preferences.AppPrefs.CurrentVersion);
			if(installedVersion < version) {
				_modelerRuntime.Preferences.AppPrefs.CurrentVersion = "2.5.1.1";
				ShowRegisterForm(true, false);
			} else {
				// Verify version actualization
				ShowRegisterForm(false, false);
			}

			if(_modelerRuntime.ApplicationType == ApplicationType.Slim) {
				// Open a file if it is requested in a command line, otherwise create one
				string[] commandLineArgs = System.Environment.GetCommandLineArgs();

				// In the Slim application the first command line argument is opened as a project;
				// if it fails to open, or none is given, a new model is created.
				if(commandLineArgs.Length > 1) {
					if(!OpenProject(commandLineArgs[1])) {
						OnCreateModel();
					}
				} else {
					this.OnCreateModel();
				}
			} else if(_modelerRuntime.Preferences.UserPrefs.ShowWelcomeScreen) {
				// The welcome screen (its Show at start) creates or opens a model, or a new one when closed
				ShowWelcomeScreen();
			} else {
				this.OnCreateModel();
			}

			//Resumes usual layout logic.
			this.ResumeLayout();

			ShowSuiteBanner();
		}
		#endregion

		/// <summary>
		/// Saves the diagram model
		/// </summary>
		/// <param name="persistenceManager">PersistenceManager use to save the model</param>
		/// <returns>
		/// DialogResult - OK when the model save succesfully, Cancel otherwise
		/// </returns>
		protected virtual DialogResult Save(IPersistenceManager<DiagramModel, PrireNor.PM.BusinessEntities.BPMN20.ElementType> persistenceManager) {
			return this.Save(persistenceManager, true, SaveModelFilterOptions.ModelFile);
		}

		/// <summary>
		/// Saves the diagram model.
		/// </summary>
		/// <param name="persistenceManager">The persistence manager.</param>
		/// <param name="saveAll">if set to <c>true</c> [save all].</param>
		/// <param name="saveModelFilterOption">The save model filter option.</param>
		protected virtual DialogResult Save(IPersistenceManager<DiagramModel, PrireNor.PM.BusinessEntities.BPMN20.ElementType> persistenceManager,
				bool saveAll, SaveModelFilterOptions saveModelFilterOption) {
			// Stays true when the path dialog is shown; set to false only when the model already
			// has a path, which selects the per-diagram save for shared projects.
			bool isFirstTimeSaved = true;
			try {
				if(ActiveDiagram != null) {
					ActiveDiagram.Focus();
				} else {
					TabControlDocuments.Focus();
				}
				//to make sure the diagram images are updated
				DiagramBrowser.UpdateImages();
				//If this is the first time the model is saved, then I show the SaveFileDialog
				if(String.IsNullOrEmpty(this._elementManager.DiagramModel.Path)) {
					//I show the SaveFileDialog
					using(SaveFileDialog dialog = new SaveFileDialog()) {
						dialog.Title = string.Format(Messages.SaveProjectAsCaption, Messages.PrireNor_Project);
						dialog.Filter = string.Format(Messages.PrireNorProjectFileDialogFilter, Messages.PrireNor_Project);
						dialog.FileName = this._elementManager.DiagramModel.Name;
						dialog.FilterIndex = (int)saveModelFilterOption;

						//If everything was correct, it call the command Persist the model.
						if(dialog.ShowDialog() == DialogResult.OK) {
							//If the file name does not have the proper extension, it adds it.
							string path = dialog.FileName;
							// Keeps either project extension; any other name gets ".bpm", so
							// "Sales" becomes "Sales.bpm" and "Sales.bpmc" stays as is.
							if(!path.EndsWith(".bpm") && !path.EndsWith(".bpmc")) {
								path += ".bpm";
							}
							// Reset first so a Save As into filter 1 turns a shared project back
							// into a standalone one.
							_elementManager.DiagramModel.ModelInfo.IsInCollaboration = false;

							// Filter index 2 marks the project as shared with other users.
							if(dialog.FilterIndex == 2) {
								_elementManager.DiagramModel.ModelInfo.IsInCollaboration = true;
							}
							_simulationModeUIManager.ColaborationModeOn = _elementManager.DiagramModel.ModelInfo.IsInCollaboration;


							_elementManager.DiagramModel.Name = Path.GetFileNameWithoutExtension(path);
							this._elementManager.DiagramModel.Path = path;

							//If SaveFilterIndex = ArchitectFileComments, only persist comments
							if(dialog.FilterIndex == 3) {
								//New!: Update user preferences
								this.UpdateModelUserPreferences();
								_persistenceManager.Persist(this._elementManager.DiagramModel, (int)PersistenceFileFormat.ArchitectComments);
								MessageBoxPrireNor.Show(this, string.Format(Messages.ModelExportedToVersion16, _elementManager.DiagramModel.Path),
										Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
								return System.Windows.Forms.DialogResult.Cancel;
							}
						} else {
							// Closing the dialog without a name aborts the save as Cancel.
							return System.Windows.Forms.DialogResult.Cancel;
						}
					}
				} else {
					isFirstTimeSaved = false;
				}

				//Persists the diagram.
				return Save(persistenceManager, saveAll, _elementManager.DiagramModel.ModelInfo.IsInCollaboration, isFirstTimeSaved);
			} catch(Exception ex) {
				string elementText = Messages.PrireNor_Project;

				// The error text names diagrams or a single diagram only for a shared project
				// saved before; otherwise it names the project.
				if(_elementManager.DiagramModel.ModelInfo.IsInCollaboration && !isFirstTimeSaved) {
					elementText = saveAll ? PrireNor.PM.Resources.General.EnumerationStrings.ElementType_Diagrams : Messages.Diagram;
				}

				_modelerRuntime.Log.LogException(ex);
				MessageBoxPrireNor.Show(this, string.Format(Messages.ErrorSavingProject, elementText, ex.Message), Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				// No reports a failed save, as distinct from Cancel for a user refusal.
				return System.Windows.Forms.DialogResult.No;
			}
		}

		/// <summary>
		/// Saves the diagram model
		/// </summary>
		/// <param name="persistenceManager">PersistenceManager use to save the model</param>
		/// <param name="saveAll">if set to <c>true</c> [save all].</param>
		/// <param name="saveAsCollaboration">if set to <c>true</c> [save as collaboration].</param>
		/// <param name="isFirstTimeSaved">if set to <c>true</c> is first time saved.</param>
		/// <returns>
		/// DialogResult - OK when the model save succesfully, Cancel otherwise
		/// </returns>
		protected virtual DialogResult Save(
				IPersistenceManager<DiagramModel, PrireNor.PM.BusinessEntities.BPMN20.ElementType> persistenceManager,
				bool saveAll,
				bool saveAsCollaboration,
				bool isFirstTimeSaved) {

			//I run Diagram Validator
			if(_elementManager.DiagramModel.ModelInfo.IsInCollaboration) {
				// In a shared project, saveAll validates every diagram this user may write,
				// otherwise only the active one; a standalone project is always validated as a
				// whole.
				if(saveAll) {
					//validate all diagrams
					DiagramValidator.Clear();
					foreach(Collaboration diagram in _elementManager.DiagramModel.Diagrams) {
						// Validation is limited to the diagrams this save will write: changed,
						// locked, and locked to this user.
						if(diagram.HasChanged && diagram.LockInfo.IsLocked && diagram.LockInfo.IsLockedToMe()) {
							DiagramValidator.Validate(diagram, true);
						}
					}
				} else {
					if(ActiveDiagram == null) {
						return System.Windows.Forms.DialogResult.Cancel;
					}
					//validate current diagram 
					if(ActiveDiagram.EditedDiagram.HasChanged && ActiveDiagram.EditedDiagram.LockInfo.IsLocked && ActiveDiagram.EditedDiagram.LockInfo.IsLockedToMe()) {
						DiagramValidator.Validate(ActiveDiagram.EditedDiagram);
					}
				}
			} else {
				DiagramValidator.Validate(_elementManager.DiagramModel);
			}

			//If there is at least one error, it shows the notification control 
			//and ask the user if he wants to continue saving the file.
			if(DiagramValidator.TotalMessages > 0) {
				//Shows the diagram validator. If the user chososes not to continue, it finishes.
				ShowDiagramValidatorControl();

				// Warnings alone only show the validator; just errors ask the user, and answering
				// No cancels the save before anything is written.
				if(DiagramValidator.ErrorsCount > 0) {
					DialogResult result = MessageBoxPrireNor.Show(this,
							string.Format(Messages.SaveProjectWithErrors, Messages.PrireNor_Project),
							string.Format(Messages.SaveProjectCaption, Messages.PrireNor_Project),
							MessageBoxButtons.YesNo,
							MessageBoxIcon.Question);

					if(result == DialogResult.No) {
						return System.Windows.Forms.DialogResult.Cancel;
					}
				}
			}

			string elementText = Messages.PrireNor_Project;

			if(_elementManager.DiagramModel.ModelInfo.IsInCollaboration && !isFirstTimeSaved) {
				elementText = saveAll ? PrireNor.PM.Resources.General.EnumerationStrings.ElementType_Diagrams : Messages.Diagram;
			}

			try {
				// Save user preferences in the model.
				UpdateModelUserPreferences();

				//Persists the diagram.
				if(isFirstTimeSaved || !_elementManager.DiagramModel.ModelInfo.IsInCollaboration) {
					// A first save, or a project not shared with other users, writes the whole
					// model at once; only after that are the changed flag cleared and the recent
					// list and title refreshed.
					persistenceManager.Persist(_elementManager.DiagramModel);

					_elementManager.DiagramModel = this._elementManager.DiagramModel;
					_elementManager.HaveChanged = false;
					AddRecentProject();
					UpdateFormText();
				} else {
					//Persist user preferences
					_persistenceManager.PersistUserPreferences(_elementManager.DiagramModel);
					//If the diagram is a collaboration, it persists contained diagrams
					String userName = UserInfo.CurrentUserName;
					if(saveAll) {
						foreach(Collaboration diag in _elementManager.DiagramModel.Diagrams) {
							// In a shared project only diagrams that changed and are locked by the
							// current user name are written, so edits to diagrams held by someone
							// else are never persisted from here.
							if(diag.HasChanged && diag.LockInfo.IsLocked && string.Compare(diag.LockInfo.UserName, userName) == 0) {
								this._persistenceManager.PersistDiagram(_elementManager.DiagramModel, diag);
							}
						}
					} else {
						if(ActiveDiagram != null && ActiveDiagram.EditedDiagram.HasChanged) {
							Collaboration currentDiagram = ActiveDiagram.EditedDiagram;
							if(currentDiagram.LockInfo.IsLocked && string.Compare(currentDiagram.LockInfo.UserName, userName) == 0) {
								_persistenceManager.PersistDiagram(_elementManager.DiagramModel, currentDiagram);
							}
						}
					}
				}
				// Undo history is cleared only after a successful write, so a failed save keeps
				// it.
				this._elementManager.UndoList.Clear();

				// Show - Hide collab stuff
				ShowHideCollaborationControls(isFirstTimeSaved);
				// Update the read only state of each diagram
				foreach(Collaboration diag in _elementManager.DiagramModel.Diagrams) {
					UpdateIsReadOnlyProperty(diag);
				}

				//Updates the element properties.
				if(this.ActiveDiagram != null && this.ActiveDiagram.Focused) {
					UpdateElementPropertiesControl(false);
				}

				return System.Windows.Forms.DialogResult.OK;
			} catch(OpenedAttachFileException ex) {
				_modelerRuntime.Log.LogException(ex);
				MessageBoxPrireNor.Show(this, string.Format(Messages.ErrorSavingProject, elementText, Messages.OpenedAttachment), Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return System.Windows.Forms.DialogResult.No;
			} catch(Exception ex) {
				_modelerRuntime.Log.LogException(ex);
				MessageBoxPrireNor.Show(this, string.Format(Messages.ErrorSavingProject, elementText, ex.Message), Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return System.Windows.Forms.DialogResult.No;
			}
		}



		/// <summary>
		/// Shows the diagram asociated
		/// </summary>
		/// <param name="diagram">The diagram</param>
		protected virtual void ShowDiagram(Collaboration diagram) {
			this.ShowDiagram(diagram, true);
		}

		/// <summary>
		/// Shows a diagram asociated
		/// </summary>
		/// <param name="diagram">The diagram</param>
		/// <param name="showSelected">Show current diagram</param>
		protected virtual void ShowDiagram(Collaboration diagram, bool showSelected) {
			// The passed diagram is replaced by the model's own instance with the same id; nothing
			// is shown if the model no longer holds it.
			diagram = _elementManager.DiagramModel.Diagrams[diagram.Id];
			if(diagram == null) {
				return;
			}

			//Creates flow chart.
			_flowchartManager.DiagramModel = this._elementManager.DiagramModel;
			DiagramFlowChart flowchart = this.GetFlowChart(diagram);
			flowchart.ProjectMode = this._elementManager.ProjectMode;

			// Create/Get tab item
			EditableTabItem tabItemDiagram = this.GetDocumentTabItem(diagram.Id.ToString());
			// A tab is reused per diagram id, so showing a diagram twice never opens a second tab.
			if(tabItemDiagram == null) {
				// Create subprocess tab item
				tabItemDiagram = this.GetDiagramTab(
						flowchart,
						diagram.Id.ToString(),
						this.GetDocumentTabText(diagram.DisplayName, Messages.Diagram));
			}

			// Show diagram
			if(showSelected) {
				//Disable basic properties control to avoid changing the current diagram collaboration
				this._elementProperties.DisableBasicPropertiesControl();
				this.TabControlDocuments.SelectedTab = tabItemDiagram;
				this.OnDiagramShown(flowchart);
			}
		}

		protected override void ShowHideToolBar(bool show) {

			base.ShowHideToolBar(show);

			bool showWarning = false;

			if(_elementManager.DiagramModel.ModelInfo.IsInCollaboration) {
				if(show && ActiveDiagram != null) {
					Collaboration currDiag = ActiveDiagram.EditedDiagram;
					// In a shared project the warning shows when the active diagram is unlocked or
					// locked to another user; in a standalone project it is always hidden.
					if(!currDiag.LockInfo.IsLocked || !currDiag.LockInfo.IsLockedToMe()) {
						showWarning = true;
					}
				}
			}

			this.WarningControl.Visible = showWarning;
		}

		/// <summary>
		/// Shows the loaded model.
		/// </summary>
		/// <param name="model">The model.</param>
		protected virtual void ShowLoadedModel(DiagramModel model) {

			//Suspends the layout logic for the control.
			this.SuspendLayout();

			// ¡IMPORTANT! Update document tabs order bug. Delete unnecessary tabs when loads a new diagram model to Modeler.
			Clear();

			// Update myDiag model in the factory.
			_elementManager.DiagramModel = model;
			_flowchartManager.DiagramModel = model;

			//Re-load react comments.
			_commentController.DiagramModel = model;
			_commentController.InitializeCategories();

			//Clears all notifications form view
			_notificationManager.Notifications.Clear();
			this.notificationsControl.InnerHTML = "";
			this.btnNotifications.Text = string.Empty;


			this.DiagramBrowser.SetModel(model);

			// Update recent project
			this.AddRecentProject();

			// Update form title
			UpdateFormText();
			//show hide collaboration tools
			ShowHideCollaborationControls(true);

			// Comments are shown by default only for shared projects.
			this.chkComments.Checked = _elementManager.DiagramModel.ModelInfo.IsInCollaboration;
			OnShowHideElementsWithComments(this.chkComments.Checked);

			// Show the Browser try
			this.TabControlDocuments.SelectedTab = this.TabItemDiagramBrowser;

			LoadOpenedElements();

			// An open find and replace window is pointed at the new model so it does not search
			// the old one.
			if(this._findReplace != null && this._findReplace.Visible) {
				_findReplace.DiagramModel = this._elementManager.DiagramModel;
			}

			//Resumes usual layout logic.
			this.ResumeLayout();
		}
	}
}
