/*
 * Provides three IUploadHelper implementations that keep file-upload content in different places.
 * FileSystemUploadHelper reaches disk code in the PrireNor.EntityManager assembly through
 * reflection. CloudStorageUploadHelper uploads and downloads blobs through a service-located
 * adapter and hands DatabaseUploadHelper in as fallback delegates. DatabaseUploadHelper stores and
 * reads content through HistoryLogDA. The file-system and cloud GetUpload methods record in
 * DataSource where the content came from.
 */
using System;
using System.Reflection;
using PrireNor.PAL;
using PrireNor.Util;
using PrireNor.ContentManager;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.Util;
using Prirenor.DataServices;

namespace PrireNor.PAL.historylog
{
	/// <summary>
	/// Description of FileSystemUploadHelper.
	/// </summary>
	public class FileSystemUploadHelper : IUploadHelper
	{
		public FileSystemUploadHelper()
		{
		}

		/// <summary>
		/// The assembly is loaded once when the class is initialised, so a load failure shows up as
		/// a TypeInitializationException on first use.
		/// </summary>
		private static readonly Assembly assemblyEM = Assembly.Load( "PrireNor.EntityManager" );
		
		void IUploadHelper.PreProcessFile(IFileUploadRecord file, object value)
		{			
			// A new instance is made for each call. The method is looked up by name, so if it
			// cannot be found, GetMethod returns null and Invoke throws.
			object o = assemblyEM.CreateInstance("PrireNor.EntityManager.Entities.DA.FileUploadDAFile");
			MethodInfo m = o.GetType().GetMethod("saveFileUploadRecordToDisk");
			m.Invoke(o, new object[]{file});
		}
		
		/// <summary>
		/// Nothing is done here because PreProcessFile has already written the file to disk.
		/// </summary>
		void IUploadHelper.CreateUpload(long idScope, long idFileUpload, sbyte[] data)
		{
			// Ya esta hecho en preprocesar.
		}
		
		void IUploadHelper.DeleteUpload(int idAttrib, string sUploadPath, long entityPrimaryKey, string fileName, long id)
		{
			CustomDataContext objProvider = new CustomDataContext();
			Prirenor.BusinessEntities.Entities.Attribute objEntity = objProvider.Entities.GetAttribute(idAttrib);			
			// The upload path and the attribute's entity id are joined without a separator. Below
			// that come the key divided by 1000, the key, the attribute id and the file name; for
			// example, key 12345 goes under folder "12", then "12345".
			string hiddenPath = System.IO.Path.Combine(sUploadPath + objEntity.IdEntity, (entityPrimaryKey / 1000).ToString(),
													   entityPrimaryKey.ToString(),idAttrib.ToString(), fileName);
			// A file that does not exist is ignored.
			if (System.IO.File.Exists(hiddenPath))
			{
				System.IO.File.Delete(hiddenPath);
			}
		}
		
		sbyte[] IUploadHelper.GetUpload(IFileUploadRecord fileRecord)
		{
			object o = assemblyEM.CreateInstance("PrireNor.EntityManager.Entities.DA.FileUploadDAFile");
			MethodInfo m = o.GetType().GetMethod("getContentsFromDisk");
			var result = ((sbyte[]) m.Invoke(o, new object[]{fileRecord}));

			if (result != null)
			{
				// DataSource is set only when content was found; a null result leaves it
				// unchanged.
				fileRecord.DataSource = StorageSource.FileSystem;
			}
			return result;
		}
		
		
	}
	
	/// <summary>
	/// This class is in charge of decoupling the storage of files
	/// from the actual creation of a file upload on the scopes, 
	/// becouse, uploads can be delayed untill the actual commit of 
	/// a change, and we cannot lock the database for that enough time
	/// </summary>
	public class CloudStorageUploadHelper : IUploadHelper
	{
		void IUploadHelper.PreProcessFile(IFileUploadRecord fileRecord, object value)
		{
			string filename = fileRecord.getFileName();
			sbyte[] data = fileRecord.getData();
			
			// The upload is skipped when the name is blank or the data is null. The blob is keyed
			// by the record id and carries the file name.
			if (!string.IsNullOrWhiteSpace(filename) && data != null)
			{
				// The cast through object lets the runtime treat the sbyte array as a byte[].
				System.IO.MemoryStream memStream = new System.IO.MemoryStream((byte[])(object)data);
				Web.Interfaces.CloudStorage.ICloudStorageAdapter adp = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode
				                                                       <Web.Interfaces.CloudStorage.ICloudStorageAdapterProvider>.Service.GetAdapter();
				adp.UploadBlob(memStream, fileRecord.getId().ToString(), filename.ToString());
			}
		}
		
		void IUploadHelper.CreateUpload(long idScope, long idFileUpload, sbyte[] data)
		{
			// Not implemented
		}
		
		void IUploadHelper.DeleteUpload(int idAttrib, string sUploadPath, long entityPrimaryKey, string fileName, long id)
		{
			CustomDataContext objProvider = new CustomDataContext();
			// The blob is keyed by id. The fallback delegate calls
			// DatabaseUploadHelper.DeleteUpload, which does nothing, and returns false only if it
			// throws.
			Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode
				<Web.Interfaces.CloudStorage.ICloudStorageAdapterProvider>.Service.GetAdapter()
				.DeleteBlob(id.ToString(), getWorkaroundDeleteFunc(idAttrib, sUploadPath, entityPrimaryKey, fileName, id));
		}
		
		sbyte[] IUploadHelper.GetUpload(IFileUploadRecord fileRecord)
		{
			sbyte[] result = null;
			Web.Interfaces.CloudStorage.ICloudStorageAdapter adp = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode
			                                                       <Web.Interfaces.CloudStorage.ICloudStorageAdapterProvider>.Service.GetAdapter();
			// DataSource is reset to Unknown so that afterwards it shows whether the database
			// fallback ran during DownloadBlob. The fallback sets Database; otherwise the record
			// is marked BlobStorage.
			fileRecord.DataSource = StorageSource.Unknown;
			System.IO.MemoryStream memStream = adp.DownloadBlob(fileRecord.getId().ToString(), getWorkaroundDownloadFunc(fileRecord));
				
			
			// If workaround wasn't used
			if (fileRecord.DataSource == StorageSource.Unknown)
			{
				fileRecord.DataSource = StorageSource.BlobStorage;
			}
			
			if (memStream != null)
			{
				result = (sbyte[])(object)memStream.ToArray();
			}
			
			return result;
		}
		
		/// <summary>
		/// If a test system configuration wasn't done, it could lead to a dataextraction error
		/// when trying to download file uploads, meaning that, dataextractions inside persistanceproviders
		/// on callbacks (importHelper), should never be done.
		/// </summary>
		/// <param name="fileRecord"></param>
		/// <returns></returns>
		private Func<byte[]> getWorkaroundDownloadFunc(IFileUploadRecord fileRecord)
		{
			return (Func<byte[]>)delegate {
				// The fallback reads the content from the history-log database and marks the
				// record's source before returning it.
				IUploadHelper dbHelper = new DatabaseUploadHelper();
				fileRecord.DataSource = StorageSource.Database;
				return (byte[])(object)dbHelper.GetUpload(fileRecord);
				};
		}
		
		private Func<bool> getWorkaroundDeleteFunc(int idAttrib, string sUploadPath, long entityPrimaryKey, string fileName, long id)
		{
			return (Func<bool>)delegate {
				try{
					// Any exception from the fallback delete is swallowed and reported as false.
					IUploadHelper dbHelper = new DatabaseUploadHelper();
					dbHelper.DeleteUpload(idAttrib, sUploadPath, entityPrimaryKey, fileName, id);
					return true;
				}catch{
					return false;
				}	};
		}
		
	}
	
	public class DatabaseUploadHelper: IUploadHelper
	{

		
		void IUploadHelper.PreProcessFile(IFileUploadRecord file, object value)
		{
			
		}
		
		void IUploadHelper.CreateUpload(long idScope, long idFileUpload, sbyte[] data)
		{
			// Content is stored by HistoryLogDA, keyed by scope and upload id. PreProcessFile and
			// DeleteUpload do nothing for this storage.
			HistoryLogDA.createFileUploadLog(idScope, idFileUpload, data);
		}
		
		void IUploadHelper.DeleteUpload(int idAttrib, string sUploadPath, long entityPrimaryKey, string fileName, long id)
		{
			
		}
		
		sbyte[] IUploadHelper.GetUpload(IFileUploadRecord fileRecord)
		{
			// Unlike the other helpers, this one leaves DataSource unchanged.
			return HistoryLogDA.findFileUploadLog(fileRecord);
		}
		
		
	}
}
