/*
 * Defines the shared base for diagram-editing commands, where each command holds the DiagramModel
 * and ElementManager it acts on, exposes typed event args, and implements Execute and Undo.
 * ElementManager runs a command through ICommand. Only when Execute returns true does it add the
 * command to its undo list (if AddToUndoList is set) and mark the affected diagram as changed. A
 * byte buffer lets a command keep a serialized copy of an object and rebuild it later through
 * CommonUtil. GraphicalElementCommand fixes the args type to GraphicalElementEventArgs, and
 * ElementManager reads that DiagramId to find which collaboration changed.
 */
using System;
using System.Security.Permissions;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Command
{
    /// <summary>
    /// T ties CommandArgs to one BaseCommandEventArgs subtype, so each subclass exposes its own
    /// typed args.
    /// </summary>
    public abstract class BaseCommand<T> : ICommand, IDisposable where T : BaseCommandEventArgs
    {
        private ElementManager _elementManager;
        private DiagramModel _model;
        private byte[] _serializedData;

        #region Properties

        public abstract T CommandArgs { get; }

        public abstract CommandType CommandType { get; }

        public abstract string Description { get; }

        #endregion

        #region Constructors

        protected BaseCommand(DiagramModel model, ElementManager elementManager)
        {
            // Both references are required, and a null one raises ArgumentException (not
            // ArgumentNullException) naming the parameter.
            if (model == null)
                throw new ArgumentException("The model value can´t be null", "model");

            if (elementManager == null)
                throw new ArgumentException("The elementManager value can´t be null", "elementManager");

            // Commands are recorded for undo by default, and setting AddToUndoList to false lets a
            // command run without entering the undo list.
            AddToUndoList = true;
            _model = model;
            _elementManager = elementManager;
        }

        #endregion

        #region Properties

        public ElementManager ElementManager
        {
            get { return _elementManager; }
            set { _elementManager = value; }
        }

        public DiagramModel DiagramModel
        {
            get { return _model; }
            set { _model = value; }
        }

        #endregion

        #region Methods

        protected byte[] GetSerializedData()
        {
            return _serializedData;
        }

        protected void SetSerializedData(byte[] data)
        {
            _serializedData = data;
        }

        /// <summary>
        /// Replaces any earlier buffer, so only the most recently stored data can be read back.
        /// </summary>
        public virtual void SerializeData(Object data)
        {
            _serializedData = CommonUtil.SerializeData(data);
        }

        /// <summary>
        /// Until SerializeData or SetSerializedData is called the buffer is null, and the result
        /// then depends on how CommonUtil.DeserializeData handles null.
        /// </summary>
        public virtual object DeserializeData()
        {
            return CommonUtil.DeserializeData(_serializedData);
        }

        #endregion

        #region Properties

        public abstract bool Execute();

        public virtual bool AddToUndoList { get; set; }

        public virtual string Name
        {
            // The name follows CommandType, so a command of type AddDiagram is named "AddDiagram".
            get { return this.CommandType.ToString(); }
        }

        public abstract bool Undo();

        #endregion

        #region Idisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit Dispose path clears the references, because the finalizer passes false
        /// and touches nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _elementManager = null;
                _model = null;
                _serializedData = null;
            }
        }

        ~BaseCommand()
        {
            Dispose(false);
        }
        #endregion
    }

    public abstract class GraphicalElementCommand : BaseCommand<PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs>
    {
        private PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs _commandArgs;

        #region Constructors

        protected GraphicalElementCommand(PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs commandArgs, DiagramModel model, ElementManager elementManager)
            : base(model, elementManager)
        {
            _commandArgs = commandArgs;
        }

        #endregion

        #region Properties
            
        public override PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs CommandArgs
        {
            get { return _commandArgs; }
        }
 
        #endregion

        #region Idisposable
        /// <summary>
        /// Base references are dropped first, and then the owned args are disposed and set to null
        /// so a second Dispose skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (_commandArgs != null)
                {
                    _commandArgs.Dispose();
                    _commandArgs = null;
                }
            }
        }
        #endregion
    }
}
