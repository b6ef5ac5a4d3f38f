using System;
using System.Collections.Generic;

using Prirenor.Persistence;

namespace Prirenor.DataServices.Jobs
{
    /// <summary>
    /// Persistence for asynchronous ECM jobs. Job ids come from a key generator rather than from
    /// the database.
    /// </summary>
    public class AsyncECMJobDataFacade : BaseDataFacade
    {
        #region Fields

        /// <summary>
        /// Key Generator instance
        /// </summary>
        private Interfaces.Persistence.IKeyGenerator _keyGenerator;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialized a new instance of the <see cref="AsyncECMJobDataFacade"/> class.
        /// </summary>
        internal AsyncECMJobDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext, 
                                        Interfaces.Persistence.IKeyGenerator keyGenerator)
            : base(persistenceManager, parentDataContext)
        {
            // May be null; the KeyGenerator property then falls back to the service locator.
            _keyGenerator = keyGenerator;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the key generator
        /// </summary>
        private Interfaces.Persistence.IKeyGenerator KeyGenerator
        {
            get
            {
                // Resolved on each access when no generator was injected.
                return _keyGenerator ?? Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Interfaces.Persistence.IKeyGenerator>.Service;
            }
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Create a new AsyncECMJob
        /// </summary>
        /// <param name="job">Job instance</param>
        public void Create(BusinessEntities.ECM.AsyncECMJob job)
        {
            // The id is assigned before Create, under the "ASYNCECMJOB" key sequence, so any id
            // already set on the job is overwritten.
            job.IdAsyncECMJob = Convert.ToInt64( KeyGenerator.GetKey("ASYNCECMJOB"));
            _persistenceManager.Create(job);
        }

        /// <summary>
        /// Update a given AsyncECMJob
        /// </summary>
        /// <param name="Job">Job instance</param>
        public void Update(BusinessEntities.ECM.AsyncECMJob Job)
        {
            _persistenceManager.Update(Job);
        }

        /// <summary>
        /// Delete a given AsyncECMJob
        /// </summary>
        /// <param name="asyncECMJobId">Job identifier</param>
        public void Delete(long asyncECMJobId)
        {
            _persistenceManager.Delete<BusinessEntities.ECM.AsyncECMJob>(asyncECMJobId);
        }

        /// <summary>
        /// Get a given AsyncECMJob.
        /// </summary>
        /// <param name="asyncECMJobId">Job identifier</param>
        /// <returns>Job instance</returns>
        public BusinessEntities.ECM.AsyncECMJob GetAsyncECMJob(long asyncECMJobId)
        {
            return _persistenceManager.Load<BusinessEntities.ECM.AsyncECMJob>(asyncECMJobId);
        }

        /// <summary>
        /// Get the AsyncECMJob of a given file upload.
        /// </summary>
        /// <param name="idFileUpload">File upload identifier</param>
        /// <returns>Job instance</returns>
        public BusinessEntities.ECM.AsyncECMJob GetAsyncECMJobByUploadId(long idFileUpload)
        {
            // LoadFirst returns the first job for the upload.
            return _persistenceManager.LoadFirst<BusinessEntities.ECM.AsyncECMJob>(string.Format(" idFileUpload = {0}", idFileUpload));
        }

        /// <summary>
        /// Get the pending AsyncECMJobs.
        /// </summary>
        /// <returns>List of jobs</returns>
        public List<BusinessEntities.ECM.AsyncECMJob> GetPendingJobs()
        {
            // The "pending" column stores the JobState value, not a flag, so the failed query
            // below filters on the same column.
            return _persistenceManager.Query<BusinessEntities.ECM.AsyncECMJob>(string.Format(" pending = {0}", (int)BusinessEntities.ECM.JobState.PENDING));
        }

        /// <summary>
        /// Get the failed AsyncECMJobs.
        /// </summary>
        /// <returns>List of jobs</returns>
        public List<BusinessEntities.ECM.AsyncECMJob> GetFailedScheduledJobs()
        {
            return _persistenceManager.Query<BusinessEntities.ECM.AsyncECMJob>(string.Format(" pending = {0}", (int)BusinessEntities.ECM.JobState.FAILED));
        }

        /// <summary>
        /// Get all AsyncECMJob.
        /// </summary>
        /// <returns>List of jobs</returns>
        public List<BusinessEntities.ECM.AsyncECMJob> GetAllJobs()
        {
            // An empty filter returns every job in any state.
            return _persistenceManager.Query<BusinessEntities.ECM.AsyncECMJob>("");
        }

        #endregion
    }


}
