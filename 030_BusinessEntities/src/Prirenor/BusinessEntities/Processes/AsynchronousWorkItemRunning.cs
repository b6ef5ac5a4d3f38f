/*
 * Maps one row of the ASYNCHWORKITEMRUNNING table, tracking a running entry for an asynchronous
 * work item: its numeric running state, its creation time and an optional start time.
 */
using System;
using System.Data.Linq.Mapping;
using Prirenor.BusinessEntities.Entities;

namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name = "ASYNCHWORKITEMRUNNING")]
    public class AsynchronousWorkItemRunning
    {
        #region Variables

        private long _id;
        private long _idAsynchronousWorkItem;
        private DateTime _creationDate;
        private int _runningState;
        private DateTime? _startRunningTime;
        #endregion
        #region Properties
        /// <summary>
        /// Unlike AsynchronousWorkItem.Id, this key is IsDbGenerated, so the database assigns it on
        /// insert and LINQ to SQL writes it back.
        /// </summary>
        [Column(Name = "idAsynchWorkitemRunning", IsDbGenerated=true,IsPrimaryKey = true)]
        public long Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Column(Name = "idAsynchWorkitem")]
        public long IdAsynchronousWorkItem
        {
            get { return _idAsynchronousWorkItem; }
            set { _idAsynchronousWorkItem = value; }
        }

        [Column(Name = "awCreationDate")]
        public DateTime CreationDate
        {
            get { return _creationDate; }
            set { _creationDate = value; }
        }

        [Column(Name = "runningState")]
        public int RunningState
        {
            get { return _runningState; }
            set { _runningState = value; }
        }

        /// <summary>
        /// Nullable, so a row may have no start time. RunningState is a plain int that nothing here
        /// checks.
        /// </summary>
        [Column(Name = "awStartRunTime")]
        public DateTime? StartRunningTime
        {
            get { return _startRunningTime; }
            set { _startRunningTime = value; }
        }
        #endregion
    }
}
