using System;
using System.Drawing;
using System.IO;
using System.Security;
using System.Security.Permissions;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessLogic.Command;
using PrireNor.PM.BusinessLogic.CollaborationMode;
using PrireNor.PM.BusinessLogic.General;

namespace PrireNor.PM.BusinessLogic
{
    /// <summary>
    /// This class is controller for all diagrams elements.
    /// This is the only class to create, insert, modify, delete, move, or resize diagram elements.
    /// </summary>
    public class ElementManager : IElementManager,IDisposable
    {
        #region Constants
        /// <summary>
        /// The spaces between different preocesses in a multiprocess collaboration.
        /// </summary>
        public const float ProcessesSpace = 30f;
        #endregion

        #region Variables

        #region Private Variables

        private DiagramModel _diagramModel;
        private bool _haveChanged;
        private UndoCommandList _undoList;
        private ProjectMode _projectMode;
        private CollaborationManager _collaborationManager;
		private ICustomArtifactTypeManager _customArtifactTypeManager;

        #endregion

        #region Protected Variables

        // Offset to paste a copy or cut paste.
        static public PointF PasteOffset = new PointF(PasteOffsetDelta, PasteOffsetDelta);

        /// <summary>
        /// A const is fixed at compile time, so the PasteOffset initializer above can use it even
        /// though it is declared later. Each paste is shifted by (20, 20).
        /// </summary>
        public const float PasteOffsetDelta = 20f;

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of this <see cref="T:PrireNor.PM.BusinessLogic.ElementManager"/> class
        /// </summary>
        /// <param name="mainView">Reference to main applicatio form</param>
        /// <param name="persistenceManager">Reference to persistence manager</param>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
		public ElementManager(IMainView mainView, IPersistenceManager<DiagramModel, PrireNor.PM.BusinessEntities.BPMN20.ElementType> persistenceManager)
        {
            // The undo list must exist before Initialize runs, because Initialize ends by setting
            // HaveChanged to false, which clears the list.
            MainView = mainView;
            PersistenceManager = persistenceManager;
            _undoList = new UndoCommandList();

            // The model is still null here, so Initialize only resets the change flag and clears
            // the empty undo list.
            Initialize();
        }

        #endregion

        #region Methods

        #region Private Methods

        /// <summary>
        /// Initializes this instance
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        private void Initialize()
        {
            // Drops the manager built for the previous model. A new one is created below only when
            // a model is present, so assigning null leaves none.
            if (_collaborationManager != null)
            {
                _collaborationManager.IsEnabled = false;
                _collaborationManager.Dispose();
                _collaborationManager = null;
            }

            if (_diagramModel != null)
            {
                // An empty model gets one diagram through the normal command path. That command is
                // recorded and marks its diagram changed, but the HaveChanged reset at the end
                // undoes both.
                if (_diagramModel.Diagrams.Count == 0)
                {
                    var diagramArgs = new DiagramEventArgs(CommandType.AddDiagram.ToString());
                    ExecuteCommand(diagramArgs);
                }

                foreach (var collaboration in _diagramModel.Diagrams)
                {
                    // Only in ProjectManagement mode, and only for participants that are not the
                    // main one, are a default lane and milestone added.
                    if (_projectMode == ProjectMode.ProjectManagement)
                    {					    
                        foreach (var participant in collaboration.Participants)
                        {						    
                            if (!participant.IsMainParticipant)
                                CommandHelper.AddDefaultLaneAndMilestone(this, collaboration, participant);
                        }
                    }

                    // Every diagram ends with at least one simulation scenario, so code that reads
                    // scenarios can assume the list is not empty.
                    if (collaboration.BPSimData.Scenarios.Count == 0)
                    {
                        CommandHelper.AddDefaultSimulationScenario(collaboration.BPSimData);
                    }
                }
                
                // Create the collaboration manager.
                _collaborationManager = new CollaborationManager(this);
                // Created and enabled only after the defaults above are in place, so it is not yet
                // running while they are added.
                _collaborationManager.IsEnabled = true;
            }

            // Runs last so the defaults added above do not count as unsaved work and cannot be
            // undone.
            HaveChanged = false;
        }

        #endregion

        #region Public Methods
		
		/// <summary>
		/// Custom Artifact Type Manager
		/// </summary>
		public ICustomArtifactTypeManager CustomArtifactTypeManager
		{
			get { return _customArtifactTypeManager; }
			set { _customArtifactTypeManager = value; }
		}

        /// <summary>
        /// Gets or sets a value indicating whether this instance has changed.
        /// If you set it to false the undo list will be claered.
        /// </summary>
        public bool HaveChanged
        {
            // Reads _diagramModel.ModelInfo, so a model must be set before this is read. In
            // collaboration mode the stored flag is recomputed from the diagrams on every read,
            // overwriting the value set by OnCommandExecuted.
            get
            {
                // Reviso si el proyecto es de negocio electronico para ver 
                // si en alguno de los diagramas hay cambios.
                if (_diagramModel.ModelInfo.IsInCollaboration)
                {
                    _haveChanged = false;
                    foreach (var diagram in _diagramModel.Diagrams)
                    {
                        if (diagram.HasChanged)
                        {
                            _haveChanged = true;
                            break;
                        }
                    }
                }

                return _haveChanged;
            }
            set
            {
                // Setting true only sets the flag and touches neither the undo list nor the
                // diagrams.
                _haveChanged = value;

                // If it is false then clear the undo list.
                if (_haveChanged == false)
                {
                    // Setting false discards all undo history and clears every diagram's
                    // HasChanged flag.
                    _undoList.Clear();
                    if (_diagramModel != null)
                    {
                        foreach (var diagram in _diagramModel.Diagrams)
                        {
                            diagram.HasChanged = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the diagram model.
        /// </summary>
        /// <value>The diagram model.</value>
        public DiagramModel DiagramModel
        {
            get { return _diagramModel; }

            [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
            set
            {
                // Any assignment rebuilds derived state: default content, a new collaboration
                // manager, an empty undo list and a cleared change flag.
                _diagramModel = value;
                Initialize();
            }
        }

        /// <summary>
        /// Gets a reference to main applicatio form
        /// </summary>
        public IMainView MainView { get; private set; }

        /// <summary>
        /// Gets a reference to persistence manager
        /// </summary>
        public IPersistenceManager<DiagramModel, PrireNor.PM.BusinessEntities.BPMN20.ElementType> PersistenceManager { get; private set; }

        /// <summary>
        /// Gets or sets the project mode.
        /// </summary>
        public ProjectMode ProjectMode
        {
            get { return _projectMode; }
            set { _projectMode = value; }
        }

        /// <summary>
        /// Gets an undo/redo list
        /// </summary>
        public UndoCommandList UndoList
        {
            get { return _undoList; }
        }

        /// <summary>
        /// Gets the user manager.
        /// </summary>
        public IUserManager UserManager { get; set; }

        /// <summary>
        /// Gets or sets the element configuration manager.
        /// </summary>
        public IElementConfigurationManager ElementConfigurationManager { get; set; }
		
        /// <summary>
        /// Creates a new diagram mofel
        /// and deletes all data existing
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public void CreateDiagramModel()
        {
            // Replaces the model without disposing the old one. Initialize then adds the default
            // diagram if the new model has none.
            _diagramModel = new DiagramModel();
            _diagramModel.Name = Resources.BusinessLogic.Messages.NewProject;
            _diagramModel.Path = string.Empty;

            Initialize();

            // Set change flag to false
            HaveChanged = false;
        }

        /// <summary>
        /// Executes and add to undo list if it is necesary.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        private void ExecuteCommand(ICommand command)
        {
            // Only a command whose Execute returns true is recorded or marks its diagram. A
            // command with AddToUndoList false still marks its diagram as changed.
            if (command.Execute())
            {
                if (command.AddToUndoList)
                {
                    _undoList.Add(command);
                }
                // The manager's own _haveChanged flag is not set here; only OnCommandExecuted sets
                // it.
                MarkDiagramAsChanged(command);
            }
        }

        /// <summary>
        /// Marks the diagram as changed.
        /// </summary>
        /// <param name="command">The command.</param>
        private void MarkDiagramAsChanged(ICommand command)
        {
            // Maps the command to the diagram it touched by its concrete type. The checks run in
            // this order and the first match wins. An unlisted command type marks nothing.
            Collaboration collaboration = null;

            GraphicalElementCommand graphicalCommand = command as GraphicalElementCommand;
            if (graphicalCommand != null)
                collaboration = DiagramModel.Diagrams[graphicalCommand.CommandArgs.DiagramId];
            else
            {
                CollectionCommand collectionCommand = command as CollectionCommand;
                if (collectionCommand != null)
                    collaboration = DiagramModel.Diagrams[collectionCommand.CommandArgs.DiagramId];
                else
                {
                    ElementCollectionCommand elementCollectionCommand = command as ElementCollectionCommand;
                    if (elementCollectionCommand != null)
                        collaboration = DiagramModel.Diagrams[elementCollectionCommand.CommandArgs.DiagramId];
                    else
                    {
                        // Matches only DiagramEventArgs as the type argument, because generic
                        // classes are not covariant. This branch takes the id from the diagram
                        // object rather than from a DiagramId field.
                        DiagramCommand<DiagramEventArgs> diagramCommand = command as DiagramCommand<DiagramEventArgs>;
                        if (diagramCommand != null)
                            collaboration = DiagramModel.Diagrams[diagramCommand.CommandArgs.Diagram.Id];
                        else
                        {
                            AttachEventCommand attachEventCommand = command as AttachEventCommand;
                            if (attachEventCommand != null)
                                collaboration = DiagramModel.Diagrams[attachEventCommand.CommandArgs.DiagramId];
                            else 
                            {
                                ChangeConnectorCommand changeConnectorCommand = command as ChangeConnectorCommand;
                                if (changeConnectorCommand != null)
                                    collaboration = DiagramModel.Diagrams[changeConnectorCommand.CommandArgs.DiagramId];
                                else
                                {
                                    RefactorElementsCommand refactorElementsCommand = command as RefactorElementsCommand;
                                    if (refactorElementsCommand != null)
                                        collaboration = DiagramModel.Diagrams[refactorElementsCommand.CommandArgs.DiagramId];
                                }
                            }
                        }
                    }
                }
            }

            // Stays null for command types not listed above.
            if (collaboration != null)
                collaboration.HasChanged = true;				
        }
        #endregion

        #endregion

        #region EventHandlers

        /// <summary>
        /// Raised when element manager executes a command.
        /// </summary>
        public event EventHandler<BaseCommandEventArgs> CommandExecuted;

        /// <summary>
        /// Raises the <see cref="E:CommandExecuted"/> event.
        /// </summary>
        /// <param name="args">The <see cref="T:PrireNor.PM.BusinessEntities.EventArgs.BaseCommandEventArgs"/> instance containing the event data.</param>
        protected internal virtual void OnCommandExecuted(BaseCommandEventArgs args)
        {
            // Sets the field rather than the property so the undo list is not cleared. In
            // collaboration mode the getter ignores this value.
            _haveChanged = true;
            if (CommandExecuted != null)
                CommandExecuted(this, args);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="args">The args.</param>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public void ExecuteCommand(BaseCommandEventArgs args)
        {
            // With no model loaded, including after Dispose, commands are silently ignored.
            if (_diagramModel == null)
                return;

            ICommand command = CommandFactory.Instance.Create(args, _diagramModel, this);
            ExecuteCommand(command);
        }

        protected virtual void Dispose(bool disposing)
        {
			if (disposing)
			{
                // After this, ExecuteCommand returns at once because the model is null.
                _diagramModel = null;
				_customArtifactTypeManager = null;
                if (_undoList != null)
                {
                    _undoList.Dispose();
                    _undoList = null;
                }

                if (_collaborationManager != null)
                {
                    _collaborationManager.IsEnabled = false;
                    _collaborationManager.Dispose();
                    _collaborationManager = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
