/*
 * Declares the content manager operations for one content type, most of them keyed by the content
 * type's Guid and an ECM object id string. Files move between the content manager and a web folder
 * copy described by an ECMFileContext. CheckinFile and CancelCheckOut take the same kind of
 * context that SaveFileForEdit and GetFileContentFromWebdav use. Metadata goes both ways:
 * definitions and values are read per content type, and a dictionary of upload metadata is written
 * on create or update.
 */
using System;
using System.Collections.Generic;
using PrireNor.Defs;
using Prirenor.Metadata.ECM;

namespace PrireNor.ContentManager {
	/// <summary>
	/// Content manager operations of a content type: configuration, files, check-out/check-in,
	/// metadata and the web folder copies used for editing.
	/// </summary>
	public interface IContentManagerFacade {
		EcmContentType GetEcmContentType(Guid idContentType);

		EcmContentType GetEcmContentTypeByTypeByParentByContent(EcmContentType ecmContentTypeNew);

		void SaveEcmContentType(EcmContentType ecmContentType);

		bool GetIsAsyncParamByAttribute(Guid idContentType);

		CECMConfiguration GetRepositoryFolderByIdContentType(Guid idContentType);

		ECMConfigurationParameters GetAttributeConfigurationParameters(Guid idContentType);

		/// <summary>
		/// Unlike the other configuration getters, this one is given the connection values directly
		/// instead of a content type id.
		/// </summary>
		CECMConfiguration GetBasicConfiguration(String Url, String User, String Password, String ECMExternalId);

		CECMStatus.ECMStatus GetFileStatus(Guid idContentType, String ecmId);

		List<CECMMetadataValue> GetObjectMetadataAttributeValues(Guid idContentType, String ecmFileId);

		List<CECMMetadataDefinition> GetMetadataDefinition(Guid idContentType);

		void UpdateMetadata(string objectId, Guid idContentType, Dictionary<string, ECMFileUploadMetadata> metadata);

		string CreateFile(ECMFileContext ecmFileUploadContext, string prireNorFileName, byte[] data, Dictionary<string, ECMFileUploadMetadata> metadata, int idCase, long idFileUpload);

		byte[] GetFileContent(Guid idContentType, string ecmId);

		string CheckoutFile(Guid idContentType, string ecmId);

		string CheckinFile(Guid idContentType, string ecmFileId, string fileName, ECMFileContext webdavDirectoryInfo, byte[] content);

		/// <summary>
		/// The two DeleteFile overloads reach the file in different ways: this one through a web
		/// folder context and file name, the other through the content type alone.
		/// </summary>
		void DeleteFile(string ecmId, string fileName, ECMFileContext webdavInfo);

		void DeleteFile(string ecmId, Guid idContentType);

		string CancelCheckOut(Guid idContentType, string ecmFileId, string fileName, ECMFileContext webdavDirectoryInfo);

		bool ExistFileInECM(Guid idContentType, string fileName);

		byte[] GetFileContentFromWebdav(String fileName, ECMFileContext webDavDirectoryInfo);

		string SaveFileForEdit(String fileName, byte[] content, ECMFileContext directoryInfo);

		List<BAECMMetadata> GetEcmMetadataByIdRender(int idRender);

		Boolean isWebDavEnabled();
	}
}
