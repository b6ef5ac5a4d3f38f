/*
 * Maps WORKITEM rows through LINQ to SQL attributes, one object per row, with a Task association
 * resolved from IdTask. Nullable members map columns that may hold no value, such as the solution
 * dates, IdParentWorkItem, IdDeferredByWorkItem and the sub-process counters. Non-nullable members
 * hold their type's default until set. The key is not database-generated, so the caller assigns Id
 * before insert.
 */
using System.Data.Linq.Mapping;
using System;

namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name = "WORKITEM")]
    public class WorkItem
    {
        #region Members

        private long _id;
        private int _idCase;
        private int _idTask;
        private int _idWorkItemState;
        private DateTime _entryDate;
        private int _duration;
        private DateTime? _estimatedSolutionDate;
        private long? _idParentWorkItem;
        private int? _subProcessMICurrentCount;
        private int? _subProcessMICountToWaitFor;
        private long? _idDeferredByWorkItem;
        private int _extDuration;
        private DateTime? _extEstimatedSolutionDate;
        private int? _closed;
        private DateTime? _solutionDate;
        private long? _idWorkItemScope;
        /// <summary>
        /// Each new instance gets a fresh Guid at construction; LINQ to SQL overwrites it with the
        /// guidWorkitem column when loading a row, so only objects built in code keep the generated
        /// value.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        private Task _task;

        #endregion

        #region Nucleus

        public WorkItem()
        {
        }

        /// <summary>
        /// No IsDbGenerated flag, so the value set here is the one sent on insert; two new items
        /// left at 0 would carry the same key.
        /// </summary>
        [Column(Name = "idWorkItem", IsPrimaryKey = true)]
        public long Id
        {
            get { return _id; }
            set { _id = value; }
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

        [Column(Name = "idWorkItemState")]
        public int IdWorkItemState
        {
            get { return _idWorkItemState; }
            set { _idWorkItemState = value; }
        }

        /// <summary>
        /// Unlike the other dates here, EntryDate is a non-nullable DateTime, so an unset value
        /// reads as DateTime.MinValue.
        /// </summary>
        [Column(Name = "wiEntryDate")]
        public DateTime EntryDate
        {
            get { return _entryDate; }
            set { _entryDate = value; }
        }

        [Column(Name = "wiDuration")]
        public int Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        [Column(Name = "wiEstimatedSolutionDate")]
        public DateTime? EstimatedSolutionDate
        {
            get { return _estimatedSolutionDate; }
            set { _estimatedSolutionDate = value; }
        }

        [Column(Name = "idParentWorkItem")]
        public long? IdParentWorkItem
        {
            get { return _idParentWorkItem; }
            set { _idParentWorkItem = value; }
        }

        [Column(Name = "wiSubProcMICurrCount")]
        public int? SubProcessMICurrentCount
        {
            get { return _subProcessMICurrentCount; }
            set { _subProcessMICurrentCount = value; }
        }

        [Column(Name = "wiSubProcMICountToWaitFor")]
        public int? SubProcMICountToWaitFor
        {
            get { return _subProcessMICountToWaitFor; }
            set { _subProcessMICountToWaitFor = value; }
        }

        [Column(Name = "idDeferredByWorkItem")]
        public long? IdDeferredByWorkItem
        {
            get { return _idDeferredByWorkItem; }
            set { _idDeferredByWorkItem = value; }
        }

        [Column(Name = "wiExtDuration")]
        public int ExtDuration
        {
            get { return _extDuration; }
            set { _extDuration = value; }
        }

        [Column(Name = "wiExtEstimatedSolutionDate")]
        public DateTime? ExtEstimatedSolutionDate
        {
            get { return _extEstimatedSolutionDate; }
            set { _extEstimatedSolutionDate = value; }
        }

        /// <summary>
        /// Closed is a nullable int, not a bool, so it can hold null or any integer the column
        /// stores.
        /// </summary>
        [Column(Name = "wiClosed")]
        public int? Closed
        {
            get { return _closed; }
            set { _closed = value; }
        }

        [Column(Name = "wiSolutionDate")]
        public DateTime? SolutionDate
        {
            get { return _solutionDate; }
            set { _solutionDate = value; }
        }

        [Column(Name = "idWorkItemScope")]
        public long? IdWorkItemScope
        {
            get { return _idWorkItemScope; }
            set { _idWorkItemScope = value; }
        }

        [Column(Name = "guidWorkitem")]
        public Guid Guid { get { return _guid; } set { _guid = value; } }

        #endregion

        #region Associations

        /// <summary>
        /// Links to the Task whose Id equals IdTask; the setter changes only this field, so IdTask
        /// and Task have to be kept pointing at the same task by whoever sets them.
        /// </summary>
        [Association(ThisKey = "IdTask", OtherKey = "Id")]
        public Task Task
        {
            get { return _task; }
            set { _task = value; }
        }

        #endregion	
    }
}
