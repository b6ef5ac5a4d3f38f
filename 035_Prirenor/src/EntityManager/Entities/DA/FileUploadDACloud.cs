using System;
using System.IO;

using Prirenor.Injection;
using PrireNor.Web.Interfaces.CloudStorage;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.Entities.DA
{
	/// <summary>
	/// Este componente contiene toda lógica de aceso a datos relacionada con el manejo de archivos
	/// sobre el repositorio de Cloud Storage.
	/// Este componente implementa el DA de FileUpload, delegando operaciones sobre archivos a Cloud Storage.
	/// </summary>
	class FileUploadDACloud : FileUploadDACommon
	{
		private Lazy<ICloudStorageAdapter> _blobStorage = new Lazy<ICloudStorageAdapter>(() =>
			ServiceLocator.GlobalLazyComponentForLegacyCode<ICloudStorageAdapterProvider>.Service.GetAdapter());

		#region CommonDAOperations
		/// <summary>
		/// Deletes the specified file from Cloud Storage.
		/// </summary>
		/// <param name="fileId">File's id</param>
		public override void DeleteFile(Guid fileId)
		{
			_blobStorage.Value.DeleteBlob(fileId.ToString(), getWorkaroundDeleteFunc(fileId));
		}

		/// <summary>
		/// Returns the result of reading the indicated file from Cloud Storage.
		/// </summary>
		/// <param name="fileId">File's id</param>
		/// <returns>File's bytes</returns>
		public override sbyte[] GetContentById(Guid fileId)
		{
			var result = _blobStorage.Value.DownloadBlob(fileId.ToString(), getWorkaroundDownloadFunc(fileId));
			// The byte array is reinterpreted as sbyte[] through object without copying; null
			// means neither store returned content.
			return result != null ? (sbyte[])(object)result.ToArray() : null;
		}

		/// <summary>
		/// Uploads the content to Cloud Storage.<br></br>
		/// NOTE: This method do not update the FILE_UPLOAD table, which has to be created by the business layer
		/// </summary>
		/// <param name="fileId">Unique file id</param>
		/// <param name="content">Bytes to be uploaded</param>
		/// <param name="isTemporal">Indicates if the file is temporal</param>
		public override void PersistContentFile(Guid fileId, sbyte[] content, bool isTemporal)
		{
			using (var contentStream = new System.IO.MemoryStream((byte[])(object)content))
			{
				// The file id is used both as the blob name and as the display name here, whereas
				// persistUploadRecord passes the real file name.
				_blobStorage.Value.UploadBlob(contentStream, fileId.ToString(), fileId.ToString());
			}
		}

		/// <summary>
		/// Retrieves the file content of a given file record.
		/// </summary>
		/// <param name="fileRecord">File's Metadata (FileUploadRecord)</param>
		/// <returns>File's bytes</returns>
		protected override sbyte[] GetContentsFromRepository(FileUploadRecord fileRecord)
		{
			sbyte[] content = null;
			//Download from Cloud Storage
			fileRecord.DataSource = PrireNor.PAL.StorageSource.Database;
			var result = _blobStorage.Value.DownloadBlob(fileRecord.getId().ToString(), getWorkaroundDownloadFunc(fileRecord));
			//Check whether it has been read from db or not
			if (fileRecord.DataSource == PrireNor.PAL.StorageSource.Database)
			{
				fileRecord.DataSource = PrireNor.PAL.StorageSource.BlobStorage;
			}
			if (result != null)
			{
				content = (sbyte[])(object)result.ToArray();
			}
			return content;
		}

		/// <summary>
		/// Updates, inserts or delete file depending on file's state
		/// </summary>
		/// <param name="fileRecord">File metadata</param>
		public override void persistUploadRecord(FileUploadRecord fileRecord)
		{
			//Check if file is deleted
			if (fileRecord.isDeleted())
			{
				//Doesn't make sense try to remove a file without name
				if (fileRecord.getFileName() == null)
				{
					return;
				}
				//Delete from Cloud Storage
				_blobStorage.Value.DeleteBlob(
					fileRecord.getId().ToString(),
					getWorkaroundDeleteFunc(fileRecord)
					);
				//Delete synchronous
				base.persistUploadRecord(fileRecord);
				return;
			}
			//Update metadata
			base.persistUploadRecord(fileRecord);

			//If file belongs to the datalayer, update the database
			if (
				fileRecord.getFileName() != null &&
				fileRecord.getFileName().Length > 0 &&
				fileRecord.getData() != null
				)
			{
				var content = fileRecord.getData();
				// This repeats the outer null checks but also stops on an empty array, so
				// zero-length content is never uploaded or marked loaded.
				if (fileRecord.getFileName() == null || content == null || content.Length <= 0)
					return;
				//update Cloud Storage only when the original source is not Cloud storage
				if (fileRecord.DataSource != PrireNor.PAL.StorageSource.BlobStorage)
				{
					using (Stream contentStream = new System.IO.MemoryStream((byte[])(object)content))
					{
						_blobStorage.Value.UploadBlob(contentStream, fileRecord.getId().ToString(),
													   fileRecord.getFileName());
					}
				}
				fileRecord.setLoaded(true);
				fileRecord.setModified(false);
			}
		}
		#endregion CommonDAOperations

		#region WorkaroundFuncs
		/// <summary>
		/// Returns a Func which when invoked will get the content from the FileUploadDASQL
		/// </summary>
		private Func<byte[]> getWorkaroundDownloadFunc(FileUploadRecord record)
		{
			Func<byte[]> workaroundGetCopy = () =>
			{
				var dataAccess = new FileUploadDASQL();
				// This runs only when the cloud download falls back, so the record ends up tagged
				// FileSystem rather than Cloud.
				record.DataSource = PrireNor.PAL.StorageSource.FileSystem;
				return ((byte[])(object)dataAccess.getContents(record));
			};
			return workaroundGetCopy;
		}

		private Func<byte[]> getWorkaroundDownloadFunc(Guid fileId)
		{
			Func<byte[]> workaroundGetCopy = () =>
			{
				var da = new FileUploadDASQL();
				return ((byte[])(object)da.GetContentById(fileId));
			};
			return workaroundGetCopy;
		}

		/// <summary>
		/// Returns a Func which when invoked will remove the file from the 
		/// FileUploadDASQL, returning false when the removal fails
		/// </summary>
		private Func<bool> getWorkaroundDeleteFunc(FileUploadRecord record)
		{
			Func<bool> workaroundGetCopy = () =>
			{
				var dataAccess = new FileUploadDASQL();
				try
				{
					dataAccess.removeUploadRecord(record);
					return true;
				}
				catch
				{
					// Any exception is swallowed and reported as false to the storage adapter.
					return false;//Cannot remove the file from DB
				}
			};
			return workaroundGetCopy;
		}

		private Func<bool> getWorkaroundDeleteFunc(Guid fileId)
		{
			Func<bool> workaroundGetCopy = () =>
			{
				var dataAccess = new FileUploadDASQL();
				try
				{
					dataAccess.DeleteFile(fileId);
					return true;
				}
				catch
				{
					return false;//Cannot remove the file from DB
				}
			};
			return workaroundGetCopy;
		}
		#endregion WorkaroundFuncs

	}
}
