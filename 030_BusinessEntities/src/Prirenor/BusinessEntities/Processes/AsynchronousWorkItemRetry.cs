/*
 * Maps one row of the ASYNCHWIRETRY table, recording a retry of an asynchronous work item: which
 * item, a message that is mapped as not null, and when the retry took place.
 */
using System;
using System.Data.Linq.Mapping;
using Prirenor.BusinessEntities.Entities;

namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name = "ASYNCHWIRETRY")]
    public class AsynchronousWorkItemRetry
    {
        #region Variables

        private long _id;
        private long _idAsynchWorkItem;
        private string _message;
        private DateTime _retryDate;
        
        #endregion
        #region Properties
        [Column(Name = "idAsynchWIRetry", IsPrimaryKey = true)]
        public long Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Uses the same column name, idAsynchWorkitem, as AsynchronousWorkItem's primary key, but
        /// no association links the two here.
        /// </summary>
        [Column(Name = "idAsynchWorkitem")]
        public long IdAsynchWorkItem
        {
            get { return _idAsynchWorkItem; }
            set { _idAsynchWorkItem = value; }
        }

        [Column(Name = "awrMessage", CanBeNull = false)]
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        [Column(Name = "awrRetryDate")]
        public DateTime RetryDate
        {
            get { return _retryDate; }
            set { _retryDate = value; }
        }
        #endregion
    }
}
