using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrireNor.ContentManager;
using PrireNor.Defs;
using PrireNor.Log;
using PrireNor.PAL.Util;
using PrireNor.Scheduler.ECM;
using Prirenor.BusinessEntities.ECM;
using Prirenor.DA;
using Prirenor.DataServices;
using Prirenor.DataServices.Jobs;
using Prirenor.Injection;
using Prirenor.Interfaces.Scheduler;
using Prirenor.Metadata.ECM;
using Prirenor.Settings;
using PrireNor.EntityManager.Util;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using static PrireNor.Defs.CECMStatus;
using static PrireNor.Defs.CECMEditionState;

namespace PrireNor.EntityManager.Entities.DA
{
    /// <summary>
    /// ECM File upload
    /// </summary>
    public class FileUploadDAECM : FileUploadDACommon
    {
        /// <summary>
        /// The default retries in case of connection problems with ECM
        /// </summary>
        private const int DEFAULT_RETRIES = 3;

        /// <summary>
        /// The async jobs facade
        /// </summary>
        /// <value>The async jobs facade.</value>
        private readonly AsyncECMJobDataFacade asyncJobsFacade = Prirenor.DataServices.DataContext.GetCustomDataContext().AsyncECMJobDataFacade;

        /// <summary>
        /// The content manager
        /// </summary>
        private readonly IContentManagerFacade _contentManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service;

        /// <summary>
        /// The upload disk file da
        /// </summary>
        private readonly FileUploadDAFile uploadDiskFileDA = new FileUploadDAFile();

        /// <summary>
        /// File upload instance
        /// </summary>
        /// <returns>File record instance</returns>
        public override FileUploadRecord createFileUploadInstance()
        {
            // The record type carries the ECM id, status and edition state that the rest of this
            // class reads and casts to.
            return new ECMFileUploadRecord();
        }

        /// <summary>
        /// Gets upload file content
        /// </summary>
        /// <param name="fileRecord">Upload file record</param>
        /// <returns>Array of bytes with the file content</returns>
        public override sbyte[] getContents(FileUploadRecord fileRecord)
        {
            // Get content from file system or database, if associated ECM file exists...
            var ecmFileRecord = (ECMFileUploadRecord)fileRecord;
            BAFileUpload baFileUpload = null;
            // A pending record was saved to disk and queued, so its content is still only on disk
            // until the job runs.
            if (IsPendingForSync(ecmFileRecord, out baFileUpload))
            {
                // if still in disk   //upload temporal file in the disk, when ECM not available
                return uploadDiskFileDA.getContents(ecmFileRecord);
            }

            // The upload row already has an ECM id, so the in-memory record is brought up to date
            // before choosing a source below.
            if (baFileUpload != null)
            {
                // if was uploaded is necessary update on memory instance. Semi commit to file ECM, after it's update BAFileUpload
                ecmFileRecord.setEcmId(baFileUpload.getEcmFileId());
                ecmFileRecord.setEcmStatus(ECMStatus.Checkedin);
            }

            sbyte[] content;

            // A checked-out file is read from the WebDAV copy, which can hold edits not yet
            // checked in.
            if (ecmFileRecord.getEdited().Equals(ECMEditionState.Check_OUT)) 
            {
                var ectFileContext = ECMFileContextAssembler.getECMFileContext(ecmFileRecord);
                content = ECMUtil.getContentAsBytes(_contentManager.GetFileContentFromWebdav(fileRecord.getFileName(), ectFileContext));
            }
            else if (ecmFileRecord.getEcmStatus().Equals(ECMStatus.ToBeCreated) || ecmFileRecord.getEdited().Equals(ECMEditionState.Checked_OUT_MODIFIED))
            {
                // Files not yet created in ECM, or modified while checked out, are read from the
                // log first and then from disk; either may be null.
                content = this.getContentsFromLog(fileRecord);
                if (content == null)
                {
                    content = this.getContentsFromDisk(fileRecord);
                }                
            }
            else
            {
                // A missing content type is passed as Guid.Empty.
                content = ECMUtil.getContentAsBytes(_contentManager.GetFileContent(fileRecord.getIdContentType().GetValueOrDefault(), ecmFileRecord.getEcmId()));
            }
            
            return content;
        }

        /// <summary>
        /// Creates a new upload file record using DA.Data as source
        /// </summary>
        /// <param name="parentEntity">Parent entity</param>
        /// <param name="row">Data base row</param>
        /// <returns>A valid upload file record instance</returns>
        protected override FileUploadRecord createFileUploadRecord(BaseEntity parentEntity, DataRow row)
        {
            var recordUploadFile = new ECMFileUploadRecord();
            recordUploadFile.setFileName(row["fuFileName"].ToString());
            recordUploadFile.setId(Convert.ToInt64(row["IDFILEUPLOAD"]));
            recordUploadFile.setIdAttrib(Convert.ToInt32(row["IDATTRIB"]));
            recordUploadFile.setIdContentType(row["IDCONTENTTYPE"] != DBNull.Value ? Guid.Parse(row["IDCONTENTTYPE"].ToString()) : (Guid?)null);
            recordUploadFile.setParentEntity(parentEntity);

            string ecmId = null;
            if (row["ecmFileId"] != DBNull.Value)
            {
                ecmId = row["ecmFileId"].ToString();
            }

            recordUploadFile.setEcmId(ecmId);

            long? idWorkItem = null;
            if (row["idCheckoutWorkitem"] != DBNull.Value)
            {
                idWorkItem = Convert.ToInt64(row["idCheckoutWorkitem"]);
            }

            recordUploadFile.setIdCheckoutWorkitem(idWorkItem);
            // A row with no ECM id is treated as not yet created, so a later save will create the
            // file rather than check it in.
            recordUploadFile.setEcmStatus(recordUploadFile.getEcmId() == null ? ECMStatus.ToBeCreated : ECMStatus.Checkedin);
            recordUploadFile.setMetadataModified(false);
            recordUploadFile.setMetadata(null);
            // Marked as loaded so that persisting it again does not create a second ECM file.
            recordUploadFile.setLoaded(true);
            return recordUploadFile;
        }

        /// <summary>
        /// Persists the file-record change
        /// </summary>
        /// <param name="fileRecord">Upload file record</param>
        public override void persistUploadRecord(FileUploadRecord fileRecord)
        {
            // Records without a file name are never persisted.
            if (fileRecord.getFileName() == null)
                return;

            if (fileRecord.isDeleted())
            {
                base.persistUploadRecord(fileRecord);
                return;
            }

            // Get a clone of the record
            var fileRecordForECM = (ECMFileUploadRecord)fileRecord.clone();
            // The background path is taken only for a new, not-loaded record with async enabled;
            // every other case goes to ECM straight away.
            if (!fileRecord.isNew() || fileRecord.isLoaded() || !fileRecordForECM.IsAsyncEnabled())
            {
                // The clone is sent, so the ECM id set during the send is written to the clone and
                // not to the caller's record.
                SendUploadRecordToECM(fileRecordForECM);
            }
            else
            {
                // If is new and async is enabled, it persists to disk and schedule a asynchronous task.
                // First, it persists the file to disk
                uploadDiskFileDA.persistUploadRecord(fileRecord);

                // Now, it schedule the async task
                PersistNewUploadRecordAsync(fileRecordForECM);
            }
        }

        /// <summary>
        /// Sends an upload record to ecm as new/modified/deleted.
        /// </summary>
        /// <param name="ecmFileRecord">The ecm file record.</param>
        /// <param name="forceSend">if set to <c>true</c> force create the file in ECM.</param>
        internal void SendUploadRecordToECM(ECMFileUploadRecord ecmFileRecord, bool forceSend = false)
        {
            if (ecmFileRecord.getFileName() == null)
            {
                return;
            }

            var isAssociatedToFileOnECM = ecmFileRecord.getEcmId() != null;

            // If is not loaded and no previous associated file on ECM (from data), it must create a new file
            if (forceSend || (!ecmFileRecord.isLoaded() && !isAssociatedToFileOnECM))
            {
                // Create file
                string ecmId = null;
                var ectFileContext = ECMFileContextAssembler.getECMFileContext(ecmFileRecord);
                ecmId = _contentManager.CreateFile(ectFileContext, ecmFileRecord.getFileName(), ECMUtil.getContentAsUBytes(ecmFileRecord.getData()), ecmFileRecord.getMetadata(), ecmFileRecord.IdCase, ecmFileRecord.getId());               
                ecmFileRecord.setEcmId(ecmId);
            }
            else if (isAssociatedToFileOnECM)
            {
                if (ecmFileRecord.getEcmStatus().Equals(ECMStatus.ToBeEdited))
                {
                    // Edit file
                    sbyte[] data = null;
                    // Content is sent only when the file was checked out; otherwise null data is
                    // checked in and only a new version id is taken.
                    if (ecmFileRecord.getEdited().Equals(ECMEditionState.Check_OUT) ||
                        ecmFileRecord.getEdited().Equals(ECMEditionState.Checked_OUT_MODIFIED))
                    {
                        data = ecmFileRecord.getData();
                    }

                    string ecmId = null;

                    var ectFileContext = ECMFileContextAssembler.getECMFileContext(ecmFileRecord);
                    ecmId = _contentManager.CheckinFile(ecmFileRecord.getIdContentType().GetValueOrDefault(), ecmFileRecord.getEcmId(), ecmFileRecord.getFileName(), ectFileContext, ECMUtil.getContentAsUBytes(data));
                    ecmFileRecord.setEcmId(ecmId);
                    // Stores the new ECM id at once, before the metadata update below can fail.
                    updateUploadRecord(ecmFileRecord.getId(), ecmId, -1);
                }

                if (ecmFileRecord.isMetadataModified())
                {
                    _contentManager.UpdateMetadata(ecmFileRecord.getEcmId(), ecmFileRecord.getIdContentType().GetValueOrDefault(), ecmFileRecord.getMetadata());
                }
            }

            // Persist in DB
            base.persistUploadRecord(ecmFileRecord);
        }

        /// <summary>
        /// Updates the ECM upload record.
        /// </summary>
        /// <param name="idFileUpload">The id file upload.</param>
        /// <param name="ecmId">The ecm id.</param>
        /// <param name="idWorkitem">The idWorkitem.</param>
        public void UpdateECMUploadRecord(long idFileUpload, string ecmId, long idWorkitem)
        {
            updateUploadRecord(idFileUpload, ecmId, idWorkitem);
        }

        /// <summary>
        /// Removes the specified file.
        /// </summary>
        /// <param name="fileRecord">The file record.</param>
        public override void removeUploadRecord(FileUploadRecord fileRecord)
        {
            // The lock is keyed by upload id so that a removal and the background job for the same
            // file do not run at the same time; the wait is 10000.
            using (AppLockManager.GetAppLockManager(CConfiguration.DefaultConfiguration.ProviderType)
                .GetLock($"ECMFILE{fileRecord.getId()}", 10000))
            {
                var ecmFileRecord = (ECMFileUploadRecord)fileRecord;
                BAFileUpload baFileUpload = null;
                if (IsPendingForSync(ecmFileRecord, out baFileUpload))
                {
                    // Remove job
                    var asyncJob = GetScheduledJobByUploadId(fileRecord.getId());
                    // Assumes a job exists for a pending record; a null job throws here.
                    DeleteScheduledJob(asyncJob.IdAsyncECMJob);
                    removeTempUploadFile(fileRecord);
                }
                else
                {
                    baFileUpload = findBAFileUpload(fileRecord.getId());
                    if (baFileUpload != null &&
                        baFileUpload.getEcmFileId() != null)
                    {
                        ECMFileContext ecmFileContext = ECMFileContextAssembler.getECMFileContext(baFileUpload);
                        _contentManager.DeleteFile(baFileUpload.getEcmFileId(), baFileUpload.getFileName(), ecmFileContext);
                    }
                }

                // The database row is removed last, after the job, the temporary file or the ECM
                // file is gone.
                base.removeUploadRecord(fileRecord);
            }
        }

        /// <summary>
        /// Determines whether this instance is pending for synchronize the specified async attacher.
        /// </summary>
        /// <param name="ecmFileRecord">The async attacher.</param>
        /// <returns>
        ///   <c>true</c> if this instance is pending for synchronize the specified async attacher; otherwise, <c>false</c>.
        /// </returns>
        public bool IsPendingForSync(ECMFileUploadRecord ecmFileRecord, out BAFileUpload fileUpload)
        {
            fileUpload = null;
            if (!ecmFileRecord.IsAsyncEnabled())
            {
                return false;
            }

            // Check uploaded file to know if it is pending for sync in ECM
            fileUpload = findBAFileUpload(ecmFileRecord.getId());
            if (fileUpload == null)
            {
                return false;
            }

            // Pending means the record exists in the database but ECM has not yet returned an id;
            // empty and null ids are treated the same.
            return ecmFileRecord.isLoaded() && string.IsNullOrEmpty(fileUpload.getEcmFileId());
        }

        /// <summary>
        /// Schedules the asynchronous upload of the record to ECM.
        /// </summary>
        /// <param name="fileRecordForECM">The attacher for ECM.</param>
        private void PersistNewUploadRecordAsync(FileUploadRecord fileRecordForECM)
        {
            AsyncECMJob task = new AsyncECMJob();
            task.IdFileUpload = fileRecordForECM.getId();
            task.ParentEntityId = fileRecordForECM.getParentEntity().getId();
            task.ParentEntityName = fileRecordForECM.getParentEntity().getEntityName();
            task.CreationDate = DateTime.Now;
            task.Filename = fileRecordForECM.getFileName();
            task.CurrentRetries = 0;
            var ecmFileRecord = fileRecordForECM as ECMFileUploadRecord;
            var defaultContentMetadata = new Dictionary<string, ECMFileUploadMetadata>();
            if (ecmFileRecord.getMetadata() != null)
            {
                // The metadata travels inside the job, because the record itself is not in ECM yet
                // to hold it.
                task.ContentMetadata = SerializeMetadata(ecmFileRecord.getMetadata(), ecmFileRecord.IdCase);
            }
            else
            {
                task.ContentMetadata = SerializeMetadata(defaultContentMetadata, ecmFileRecord.IdCase);
            }

            // The retry count is set before Create, so the stored job already carries its limit.
            task.NumberOfRetries = CalculateNumberOfRetries(fileRecordForECM);
            task.SetRunningState(AsyncECMJobStatus.NOT_RUNNED);
            task.Pending = true;
            // The job is stored before scheduling, so a scheduler that loads it by id can find it.
            asyncJobsFacade.Create(task);

            var asyncSchedulerFactory = ServiceLocator.GlobalLazyComponentForLegacyCode<IAsynchECMSchedulerFactory>.Service;
            var scheduler = asyncSchedulerFactory.GetInstance();
            scheduler.Schedule(task);
        }

        private int CalculateNumberOfRetries(FileUploadRecord fileRecordForECM)
        {
            // By default
            var numOfRetries = DEFAULT_RETRIES;

            // If contents type is specified, the metadata is loaded
            var idContentType = fileRecordForECM.getIdContentType();
            // Without a content type the default of 3 is used.
            if (idContentType != null)
            {
                // To load metadata, it should get content type from database
                var contentMetadata = _contentManager.GetAttributeConfigurationParameters(idContentType.GetValueOrDefault());
                if (contentMetadata != null)
                {
                    // Retries are +1, first time it always tries
                    numOfRetries = contentMetadata.Retries + 1;
                }
            }

            return numOfRetries;
        }

        /// <summary>
        /// Runs the ECM upload file record job.
        /// </summary>
        /// <param name="job">Async ECM job data</param>
        internal void RunECMUploadRecordJob(AsyncECMJob job)
        {
            // Jobs in any other state are ignored, so the scheduler must set Running first.
            if (job.GetRunningState() == AsyncECMJobStatus.RUNNING)
            {
                var ecmFileRecord = (ECMFileUploadRecord)GetFileUploadRecord(job.IdFileUpload, job.ParentEntityId, job.ParentEntityName);
                // This also restores IdCase from the serialized BizIdCase entry before the file is
                // created.
                ecmFileRecord.setMetadata(DeserializeMetadata(job.ContentMetadata, ecmFileRecord));

                // Now, it sends the ECM record
                SendUploadRecordToECM(ecmFileRecord, true);
                // The job and the temporary file are removed only after the send returns; if it
                // throws, both stay for a retry.
                DeleteScheduledJob(job.IdAsyncECMJob);
                removeTempUploadFile(ecmFileRecord);
            }
        }
        
        /// <summary>
        /// Remove temp upload file.
        /// </summary>
        /// <param name="fileRecord">File record.</param>
        private void removeTempUploadFile(FileUploadRecord fileRecord)
        {
            // The record is marked deleted only so the disk writer removes the file.
            var fileOpen = findBAFileUpload(fileRecord.getId());
            if (fileOpen != null)
            {
                // remove from the disk uploaded file
                fileRecord.delete();
                uploadDiskFileDA.saveFileUploadRecordToDisk(fileRecord);
            }
        }

        /// <summary>
        /// Saves the scheduled job.
        /// </summary>
        /// <param name="job">The job.</param>
        public void SaveScheduledJob(AsyncECMJob job)
        {
            asyncJobsFacade.Update(job);
        }

        /// <summary>
        /// Deletes the scheduled job.
        /// </summary>
        /// <param name="asyncECMJobId">The task id.</param>
        public void DeleteScheduledJob(long asyncECMJobId)
        {
            // Ids are cast to int, so values above int.MaxValue wrap.
            asyncJobsFacade.Delete((int)asyncECMJobId);
        }

        /// <summary>
        /// Gets the ECM async job.
        /// </summary>
        /// <param name="asyncECMJobId">The async ECM job id.</param>
        /// <returns>Async ECM job</returns>
        public AsyncECMJob GetScheduledJob(long asyncECMJobId)
        {
            return asyncJobsFacade.GetAsyncECMJob((int)asyncECMJobId);
        }

        /// <summary>
        /// Gets the ECM async job.
        /// </summary>
        /// <param name="idUpload">The id upload.</param>
        /// <returns>The async job</returns>
        public AsyncECMJob GetScheduledJobByUploadId(long idUpload)
        {
            return asyncJobsFacade.GetAsyncECMJobByUploadId((int)idUpload);
        }

        /// <summary>
        ///     Gets a list of failed jobs
        /// </summary>
        /// <returns>List of jobs</returns>
        public List<AsyncECMJob> GetFailedScheduledJobs()
        {
            return asyncJobsFacade.GetFailedScheduledJobs();
        }

        /// <summary>
        ///     Gets a list of pending jobs to run each specified amount of time
        /// </summary>
        /// <returns>List of jobs</returns>
        public List<AsyncECMJob> GetPendingScheduledJobs()
        {
            return asyncJobsFacade.GetPendingJobs();
        }

        /// <summary>
        /// Gets the scheduled jobs executing.
        /// </summary>
        /// <returns>The jobs</returns>
        public List<AsyncECMJob> GetAllScheduledJobs()
        {
            return asyncJobsFacade.GetAllJobs();
        }

        /// <summary>
        /// Determines whether the uploaded file exists and is already on ECM.
        /// </summary>
        /// <param name="idUpload">The id upload.</param>
        /// <returns>Null if the upload does not exist; true if the file is on ECM; otherwise false</returns>
        public bool? IsFileOnECMAndExists(long idUpload)
        {
            var fileRecord = findBAFileUpload(idUpload);
            if (fileRecord == null)
            {
                // Null means there is no upload row, which differs from false in IsFileOnECM.
                return null;
            }

            return !string.IsNullOrEmpty(fileRecord.getEcmFileId());
        }

        /// <summary>
        /// Determines whether the uploaded file is already on ECM.
        /// </summary>
        /// <param name="idUpload">The id upload.</param>
        /// <returns>
        ///   <c>true</c> if the file is on ECM; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFileOnECM(long idUpload)
        {
            var fileRecord = findBAFileUpload(idUpload);
            if (fileRecord == null)
            {
                return false;
            }

            return !string.IsNullOrEmpty(fileRecord.getEcmFileId());
        }

        /// <summary>
        /// Gets the pending document metadata.
        /// </summary>
        /// <param name="uploadId">The upload id.</param>
        /// <returns></returns>
        public Dictionary<string, ECMFileUploadMetadata> GetPendingDocumentMetadata(long uploadId)
        {
            var asyncECMJob = this.GetScheduledJobByUploadId(uploadId);
            if (asyncECMJob != null)
            {
                // A null record is passed, so BizIdCase is dropped and not copied anywhere.
                return this.DeserializeMetadata(asyncECMJob.ContentMetadata, null);
            }

            return null;
        }

        /// <summary>
        /// Updates the pending document metadata.
        /// </summary>
        /// <param name="uploadId">The upload id.</param>
        /// <param name="metadata">The metadata.</param>
        /// <returns>
        /// completed successfully
        /// </returns>
        public bool UpdatePendingDocumentMetadata(long uploadId, Dictionary<string, ECMFileUploadMetadata> metadata)
        {
            var asyncECMJob = this.GetScheduledJobByUploadId(uploadId);
            if (asyncECMJob != null)
            {
                // -1 means no BizIdCase is added, so any case id already stored in the old
                // metadata is lost.
                asyncECMJob.ContentMetadata = this.SerializeMetadata(metadata, -1);
                this.SaveScheduledJob(asyncECMJob);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the attribute id.
        /// </summary>
        /// <param name="idUpload">The id upload.</param>
        /// <returns>The attribute id</returns>
        public int? GetAttribId(long idUpload)
        {
            var fileRecord = findBAFileUpload(idUpload);
            if (fileRecord == null)
            {
                return null;
            }

            return fileRecord.getIdAttrib();
        }

        /// <summary>
        /// Serializes the metadata.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        /// <param name="idCase">The BizIdCase.</param>
        /// <returns>List of binaries</returns>
        private byte[] SerializeMetadata(Dictionary<string, ECMFileUploadMetadata> metadata, int idCase)
        {            
            // The case id is kept as a reserved key inside the metadata dictionary; -1 means no
            // case id. The caller's dictionary is changed.
            if (idCase != -1 && !metadata.ContainsKey("BizIdCase"))
            {
                var idCaseMetadata = new ECMFileUploadPrirenorMetadata();
                idCaseMetadata.setValue(idCase);
                metadata.Add("BizIdCase", idCaseMetadata);
            }

            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binFormat = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            binFormat.Serialize(stream, metadata);
            stream.Close();
            // GetBuffer returns the whole internal buffer, which can be longer than the written
            // data; Deserialize stops at the end of the object graph.
            return stream.GetBuffer();
        }

        /// <summary>
        /// Deserializes the metadata.
        /// </summary>
        /// <param name="metadataBytes">Content metadata</param>
        /// <param name="ecmFileUploadRecord">ECMFileUploadRecord where Id Case is saved.</param>
        /// <returns>ECM object metadata</returns>
        private Dictionary<string, ECMFileUploadMetadata> DeserializeMetadata(
            byte[] metadataBytes,
            ECMFileUploadRecord ecmFileUploadRecord)
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binFormat = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            System.IO.MemoryStream stream = new System.IO.MemoryStream(metadataBytes);
            var metadata = (Dictionary<string, ECMFileUploadMetadata>)binFormat.Deserialize(stream);
            stream.Close();

            // A null value leaves IdCase unchanged.
            if (metadata.ContainsKey("BizIdCase"))
            {
                if (ecmFileUploadRecord != null && metadata["BizIdCase"] != null)
                {
                    ecmFileUploadRecord.IdCase = Convert.ToInt32(metadata["BizIdCase"].getValue());
                }
            }

            // Remove from ECM custom metadata
            if (metadata.ContainsKey("BizIdCase"))
            {
                metadata.Remove("BizIdCase");
            }

            return metadata;
        }

        /// <summary>
        /// ECM records read their content through getContents, which this class overrides.
        /// </summary>
        protected override sbyte[] GetContentsFromRepository(FileUploadRecord fileRecord)
        {
            return getContents(fileRecord);
        }

        /// <summary>
        /// Live process files are never stored in ECM (FileUploadDAFactory.getFileUploadDAForLiveProcess
        /// gives the database or file system storage only).
        /// </summary>
        public override sbyte[] GetContentById(Guid fileId)
        {
            throw new NotSupportedException();
        }

        public override void PersistContentFile(Guid fileId, sbyte[] content, bool isTemporal)
        {
            throw new NotSupportedException();
        }

        public override void DeleteFile(Guid fileId)
        {
            throw new NotSupportedException();
        }
    }
}
