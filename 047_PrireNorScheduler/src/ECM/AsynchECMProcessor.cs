/*
 * Runs a single asynchronous ECM upload job. It reads the job's file upload to find its
 * content-type attribute, loads that attribute's ECM configuration and sends the upload record
 * through SendToECMProcess, honouring the configured retry limit. A job can be given by id, in
 * which case it is loaded through the async ECM job data facade, or passed as a BaseJob that must
 * be an AsyncECMJob.
 */
using PrireNor.EntityManager.Entities.DA;
using Prirenor.BusinessEntities.ECM;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.ContentManager;
using Prirenor.DataServices.Jobs;

namespace PrireNor.Scheduler.ECM {
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class AsynchECMProcessor : Prirenor.UtilCommon.Scheduler.Interfaces.IAsynchECMProcessor {

        private FileUploadDAECM da;
        private readonly IContentManagerFacade _contentManager;
        private readonly AsyncECMJobDataFacade asyncJobsFacade = Prirenor.DataServices.DataContext.GetCustomDataContext().AsyncECMJobDataFacade;
        public AsynchECMProcessor(ISchedulerConfigurationService configuration, IContentManagerFacade contentManager) {
            da = new FileUploadDAECM();
            _contentManager = contentManager;
        }

        public void RunJob(long idAsyncECMJob, bool throwException) {
            var job = asyncJobsFacade.GetAsyncECMJob(idAsyncECMJob);

            RunJob(job, throwException);
        }

        public void RunJob(BaseJob job, bool throwException) {
            // This is a direct cast, so a BaseJob of any other type throws InvalidCastException
            // here.
            RunJob((AsyncECMJob)job, throwException);
        }

        private void RunJob(AsyncECMJob job, bool throwException) {

            var attributeId = da.findBAFileUpload(job.IdFileUpload).getIdContentType();

            // An upload without a content type, or an attribute without ECM configuration, ends
            // the job silently with nothing saved.
            if (!attributeId.HasValue) return;

            var parameters = _contentManager.GetAttributeConfigurationParameters(attributeId.Value);

            if (parameters == null) return;

            var process = new SendToECMProcess(da);

            Run(process, job, parameters, throwException);
        }

        private void Run(SendToECMProcess process, AsyncECMJob job, Prirenor.Metadata.ECM.ECMConfigurationParameters parameters, bool throwException) {
            // A job whose retry count already exceeds Retries is left as it is: with Retries 3, a
            // job at CurrentRetries 4 returns here.
            if (job.CurrentRetries > parameters.Retries) return;
            
            process.SendUploadRecordToECM(job)
                .Match((e) =>
                    {
                        if (job.CurrentRetries > parameters.Retries) {
                            process.SaveAsDone(job);
                            return;
                        }
                        if (throwException) {
                            throw e;
                        }
                    }
                , b => { });
        }

    }
}
