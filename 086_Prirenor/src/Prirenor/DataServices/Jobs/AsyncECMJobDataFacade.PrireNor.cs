namespace PrireNor.DataServices.Jobs
{
    using System.Collections.Generic;
    using Vision.Persistence;    
    using Vision.DA;
    using PrireNor.BusinessEntities.ECM;

    /// <summary>
    /// DataFacade for asynchronous ECM job related methods
    /// </summary>
    public class AsyncECMJobDataFacade : BaseDataFacade
    {
        internal AsyncECMJobDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {

        }

        /// <summary>
        /// Add a new AssyncECMJob
        /// </summary>
        /// <param name="job">Job</param>
        public void Create(AsyncECMJob job)
        {
            // The key comes from the "ASYNCECMJOB" generator and is assigned before Create. Any id
            // already set on the job is overwritten.
            job.IdAsyncECMJob = CKeyGenerator.GetKey("ASYNCECMJOB");
            _persistenceManager.Create(job);
        }

        /// <summary>
        /// Update a given job
        /// </summary>
        /// <param name="Job">Job</param>
        public void Update(AsyncECMJob Job)
        {
            _persistenceManager.Update(Job);
        }

        /// <summary>
        /// Delete a given job
        /// </summary>
        /// <param name="asyncECMJobId">Job identifier</param>
        public void Delete(int asyncECMJobId)
        {
            _persistenceManager.Delete<AsyncECMJob>(asyncECMJobId);
        }

        public AsyncECMJob GetAsyncECMJob(int asyncECMJobId)
        {
            return _persistenceManager.Load<AsyncECMJob>(asyncECMJobId);
        }

        /// <summary>
        /// Retrieves the job related to a given file upload
        /// </summary>
        /// <param name="idFileUpload">File upload identifier</param>
        /// <returns>The first matching job</returns>
        public AsyncECMJob GetAsyncECMJobByUploadId(int idFileUpload)
        {
            // Returns only the first match, even when several jobs share the same upload.
            return _persistenceManager.LoadFirst<AsyncECMJob>(string.Format(" idFileUpload = {0}", idFileUpload));
        }

        
        /// <summary>
        /// Retrieve jobs that have not been processed
        /// </summary>
        /// <returns>List of jobs</returns>
        public List<AsyncECMJob> GetPendingJobs()
        {
            // Pending is stored as 1 or 0. Pending jobs are those with 1.
            return _persistenceManager.Query<AsyncECMJob>(string.Format(" pending = {0}", 1));
        }

        /// <summary>
        /// Retrieve jobs that are no longer pending
        /// </summary>
        /// <returns>List of jobs</returns>
        public List<AsyncECMJob> GetFailedScheduledJobs()
        {
            // Any job with pending 0 is returned, so this list includes jobs that are no longer
            // pending whatever their outcome was.
            return _persistenceManager.Query<AsyncECMJob>(string.Format(" pending = {0}", 0));
        }

        /// <summary>
        /// Retrieves all the jobs stored, used for clean
        /// </summary>
        /// <returns>List of jobs</returns>
        public List<AsyncECMJob> GetAllJobs()
        {
            // Passing an empty filter returns every stored job.
            return _persistenceManager.Query<AsyncECMJob>("");
        }
    }
}
