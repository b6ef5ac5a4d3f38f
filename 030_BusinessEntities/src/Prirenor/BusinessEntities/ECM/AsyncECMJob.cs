using System;
using Prirenor.UtilCommon.Scheduler.VOs;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.ECM
{
	/// <summary>
	/// Async ECM job VO for a file upload to be save using the ECM
	/// </summary>
	[Table(Name = "ASYNCECMJOB")]
	public class AsyncECMJob : BaseJob
	{
		#region Private properties

		/// <summary>
		/// Stores the async ecm job identifier
		/// </summary>
		private long _idAsyncECMJob;

		/// <summary>
		/// Stores the running state
		/// </summary>
		private AsyncECMJobStatus _runningState;

		/// <summary>
		/// Stores the current retries
		/// </summary>
		private int _currentRetries;

		/// <summary>
		/// Stores the creation date
		/// </summary>
		private DateTime _creationDate;

		/// <summary>
		/// Stores the last processing date. Can be null
		/// </summary>
		private DateTime? _lastProcessingDate;

		/// <summary>
		/// Stores the failure message. Can be null
		/// </summary>
		private string _failureMessage;

		/// <summary>
		/// Stores the ID file upload
		/// </summary>
		private long _idFileUpload;

		/// <summary>
		/// Stores the parent entity name, can be a global form or dynamic table
		/// </summary>
		private string _parentEntityName;

		/// <summary>
		/// Stores the parent entity id
		/// </summary>
		private long _parentEntityId;

		/// <summary>
		/// Stores the filename
		/// </summary>
		private string _filename;

		/// <summary>
		/// Stores the content metadata
		/// </summary>
		private byte[] _contentMetadata;

		/// <summary>
		/// Gets or set if the job is in pending state
		/// </summary>
		private bool _pending;
		#endregion Private properties

		#region Public properties

		/// <summary>
		/// Gets or sets the id of the async Job to be monitored and updated.
		/// </summary>
		[Column(Name = "idAsyncECMJob", IsDbGenerated = false, IsPrimaryKey = true)]
		public long IdAsyncECMJob
		{
			// The key is not database generated, so the caller must assign a unique value before
			// insert. Two jobs with the same value collide on the primary key.
			get
			{
				return _idAsyncECMJob;
			}

			set
			{
				_idAsyncECMJob = value;
			}
		}

		/// <summary>
		/// Gets or sets the running state of the job.
		/// </summary>
		[Column(Name = "runningState", CanBeNull = false)]
		public AsyncECMJobStatus RunningState
		{
			// The state is stored as the enum's underlying number. SetRunningState and
			// GetRunningState read and write the same field.
			get
			{
				return _runningState;
			}

			set
			{
				_runningState = value;
			}
		}

		/// <summary>
		/// Gets or sets the current retry or attempt number.
		/// </summary>
		[Column(Name = "currentRetries", CanBeNull = false)]
		public int CurrentRetries
		{
			// The retry counter is only stored here. Nothing in this class increments it or
			// compares it with a limit.
			get
			{
				return _currentRetries;
			}

			set
			{
				_currentRetries = value;
			}
		}

		/// <summary>
		/// Gets or sets the creation date of this asyncJob.
		/// </summary>
		[Column(Name = "creationDate", CanBeNull = false)]
		public DateTime CreationDate
		{
			get
			{
				return _creationDate;
			}

			set
			{
				_creationDate = value;
			}
		}

		/// <summary>
		/// Gets or sets the last date when this job was run.
		/// </summary>
		[Column(Name = "lastProcessingDate")]
		public DateTime? LastProcessingDate
		{
			get
			{
				return _lastProcessingDate;
			}

			set
			{
				_lastProcessingDate = value;
			}
		}

		/// <summary>
		/// Gets or sets the failure message. It has the reason of why this job did not finish
		/// successfully. Typically this property or message will have the last exception's message thrown.
		/// </summary>
		[Column(Name = "failureMessage")]
		public string FailureMessage
		{
			// This may be null when the job has not failed. The column is not marked as
			// non-nullable.
			get
			{
				return _failureMessage;
			}

			set
			{
				_failureMessage = value;
			}
		}

		/// <summary>
		/// Gets or sets the parent entity name, can be a global form or dynamic table.
		/// </summary>
		[Column(Name = "parentEntityName", CanBeNull = false)]
		public string ParentEntityName
		{
			get
			{
				return _parentEntityName;
			}

			set
			{
				_parentEntityName = value;
			}
		}

		/// <summary>
		/// Gets or sets the id of the idParent of the attribute entity.
		/// </summary>
		[Column(Name = "parentEntityId", CanBeNull = false)]
		public long ParentEntityId
		{
			// The parent id is a long, so it can hold identifiers larger than an int.
			get
			{
				return _parentEntityId;
			}

			set
			{
				_parentEntityId = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the metadata file to be uploaded.
		/// </summary>
		[Column(Name = "filename")]
		public string Filename
		{
			get
			{
				return _filename;
			}

			set
			{
				_filename = value;
			}
		}

		/// <summary>
		/// Gets or sets the id of the file upload record that contains the physical content.
		/// </summary>
		[Column(Name = "idFileUpload", CanBeNull = false)]
		public long IdFileUpload
		{
			get
			{
				return _idFileUpload;
			}

			set
			{
				_idFileUpload = value;
			}
		}

		/// <summary>
		/// Gets or sets the serialized object for contentMetadataProperties.
		/// </summary>
		[Column(Name = "contentMetadata")]
		public byte[] ContentMetadata
		{
			// This holds serialized bytes and is stored as they are. Serializing and deserializing
			// happen outside this class.
			get
			{
				return _contentMetadata;
			}

			set
			{
				_contentMetadata = value;
			}
		}

		/// <summary>
		/// Gets or sets if the job is pending.
		/// </summary>
		[Column(Name = "pending", CanBeNull = false)]
		public bool Pending
		{
			get
			{
				return _pending;
			}

			set
			{
				_pending = value;
			}
		}
		#endregion Public properties

		#region Extended Attribute Properties

		/// <summary>
		/// Sets the running state of the job as specified
		/// </summary>
		/// <param name="state">running state specified</param>
		public void SetRunningState(AsyncECMJobStatus state)
		{
			// This writes the same field as the RunningState setter. It is an alternative to the
			// property, not a separate state.
			_runningState = state;
		}

		/// <summary>
		/// Returns the current running state of this job
		/// </summary>
		/// <returns>running state of the job</returns>
		public AsyncECMJobStatus GetRunningState()
		{
			return _runningState;
		}

		#endregion Extended Attribute Properties
	}
}
