/*
 * Runs one asynchronous ECM upload job under an application lock named after its file upload id,
 * recording running state, retries and last processing date on the job and saving it through the
 * injected data access object.
 */
namespace PrireNor.EntityManager.Entities.DA
{
	using System;
	using System.Linq;

	using Prirenor.DA;
	using Prirenor.BusinessEntities.ECM;

	/// <summary>
	/// This file contains the class that handles the actual execution of files synchronization.
	/// </summary>
	public class SendToECMProcess
	{
		private const int MAX_ERROR_SIZE = 4000;
		private FileUploadDAECM _dataAccess;

		public SendToECMProcess(FileUploadDAECM dataAccess)
		{
			this._dataAccess = dataAccess;
		}
		/// <summary>
		/// Returns true after a successful upload, false when the job was already RUNNING, and the
		/// caught exception when the upload fails.
		/// </summary>
		public LanguageExt.Either<bool, Exception> SendUploadRecordToECM(Prirenor.BusinessEntities.ECM.AsyncECMJob _job)
		{
			var locker = Prirenor.DA.AppLockManager.GetAppLockManager(Prirenor.DA.CConfiguration.DefaultConfiguration.ProviderType);
			var lockObject = locker.GetLock("ECMFILE" + _job.IdFileUpload, 60000);
			try
			{
				// A job already RUNNING is not started again, yet its retry count and date are
				// still updated.
				if (_job.GetRunningState() != AsyncECMJobStatus.RUNNING)
				{
					try
					{
						// RUNNING is saved before the upload starts, so the stored state shows the
						// job in progress.
						_job.SetRunningState(AsyncECMJobStatus.RUNNING);
						SaveJob(_job);

						_dataAccess.RunECMUploadRecordJob(_job);

						_job.SetRunningState(AsyncECMJobStatus.RUN_FINNISHED_OK);
						IncrementRetries_SetProcessingDate_And_Update(_job);
						return true;
					}
					catch (Exception ex)
					{
						_job.SetRunningState(AsyncECMJobStatus.RUN_FINNISHED_WITH_ERROR);
						try
						{
							string temp = ex.ToString();
							// A 5000-character trace keeps only its first 4000 characters.
							_job.FailureMessage = temp.Substring(0, Math.Min(temp.Length, MAX_ERROR_SIZE));
						}
						catch (Exception)
						{
							_job.FailureMessage = "Job failed.";
						}
						IncrementRetries_SetProcessingDate_And_Update(_job);
						return ex;
					}
				}
				else
				{
					IncrementRetries_SetProcessingDate_And_Update(_job);
					return false;
				}
			}
			finally
			{
				if (lockObject != null)
				{
					lockObject.Dispose();
				}
			}
		}

		private void IncrementRetries_SetProcessingDate_And_Update(Prirenor.BusinessEntities.ECM.AsyncECMJob _job)
		{
			_job.CurrentRetries++;
			_job.LastProcessingDate = DateTime.Now;
			SaveJob(_job);
		}

		public void SaveAsDone(Prirenor.BusinessEntities.ECM.AsyncECMJob _job)
		{
			_job.Pending = false;
			SaveJob(_job);
		}

		private void SaveJob(Prirenor.BusinessEntities.ECM.AsyncECMJob _job)
		{
			// Saving is skipped once the state is RUN_FINNISHED_OK, including calls from the retry
			// update and SaveAsDone.
			if (_job.GetRunningState() != AsyncECMJobStatus.RUN_FINNISHED_OK)
			{
				_dataAccess.SaveScheduledJob(_job);
			}
		}
	}
}
