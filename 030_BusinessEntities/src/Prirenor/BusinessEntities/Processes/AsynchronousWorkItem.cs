/*
 * Maps one row of the ASYNCHWORKITEM table through LINQ to SQL. The row keeps the bookkeeping for
 * a work item handled asynchronously: retry count, enabled and processing flags, a numeric state,
 * dates, the case and task it belongs to, and an optional sub-process context held as bytes. Every
 * member reads or writes its field, and the class changes none of these values itself, so callers
 * own all updates.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name="ASYNCHWORKITEM")]
    public class AsynchronousWorkItem
    {
        #region Legacy
        /// <summary>
        /// This property sits above its backing field _idWorkItem. Member order inside a C# class
        /// does not matter, so it uses the field declared further down.
        /// </summary>
        [Column(Name = "idWorkitem")]
        public long IdWorkItem
        {
            get { return _idWorkItem; }
            set { _idWorkItem = value; }
        }
        #endregion

        #region Variables
        private long _id;
        private long _idWorkItem;
        private int _currentRetries;
        private bool _enabled;
        private DateTime _creationDate;
        private DateTime? _lastProcessDate;
        private int _state;
        private bool _isProcessing;
        private int _idCase;
        private int _idTask;
        private long? _idWorkItemScope;
        private bool _isAsynchrounousSubProcess;
        private byte[] _subProcessContext;        

        #endregion

        #region Properties
        /// <summary>
        /// Not marked IsDbGenerated, so the caller must set this id before the row is inserted; the
        /// database does not supply it.
        /// </summary>
        [Column(Name = "idAsynchWorkitem", IsPrimaryKey = true)]
        public long Id
        {
            get { return _id; }
            set { _id = value; }
        }
        
        [Column(Name = "awCurrentRetries")]
        public int CurrentRetries
        {
            get { return _currentRetries; }
            set { _currentRetries = value; }
        }

        [Column(Name = "awEnabled")]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        [Column(Name = "awCreationDate")]
        public DateTime CreationDate
        {
            get { return _creationDate; }
            set { _creationDate = value; }
        }

        /// <summary>
        /// This is nullable, so a row may have no last-process date. CreationDate, by contrast, is
        /// non-nullable and needs a value in every row.
        /// </summary>
        [Column(Name = "awLastProcessDate")]
        public DateTime? LastProcessDate
        {
            get { return _lastProcessDate; }
            set { _lastProcessDate = value; }
        }

        [Column(Name = "awState")]
        public int State
        {
            get { return _state; }
            set { _state = value; }
        }

        [Column(Name = "awProcessing")]
        public bool IsProcessing
        {
            get { return _isProcessing; }
            set { _isProcessing = value; }
        }

        [Column(Name = "idCase")]
        public int IdCase
        {
            get { return _idCase; }
            set { _idCase = value; }
        }

        [Column(Name = "idTask")]
        public int IdTask
        {
            get { return _idTask; }
            set { _idTask = value; }
        }
        [Column(Name = "idWorkItemScope")]
        public long? IdWorkItemScope
        {
            get { return _idWorkItemScope; }
            set { _idWorkItemScope = value; }
        }
        [Column(Name = "bAsynchSubProcess")]
        public bool IsAsynchrounousSubProcess
        {
            get { return _isAsynchrounousSubProcess; }
            set { _isAsynchrounousSubProcess = value; }
        }

        /// <summary>
        /// The byte array is kept exactly as assigned or loaded. The getter returns the stored
        /// array itself rather than a copy, and this class never reads its contents.
        /// </summary>
        [Column(Name = "awSubProcessContext")]
        public byte[] SubProcessContext
        {
            get { return _subProcessContext; }
            set { _subProcessContext = value; }
        } 
        #endregion    
    }
}
