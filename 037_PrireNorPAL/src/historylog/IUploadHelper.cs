// Class Imports
using System;
namespace PrireNor.PAL.historylog
{
	/* Create IUploadHelper for history log upload attributrs susbtitution*/
	
	public interface IUploadHelper
	{
		/// <summary>
		/// Deletes the upload using the file record information and the removed value
		/// </summary>
        void DeleteUpload(int idAttrib, string sUploadPath, long entityPrimaryKey, String fileName, long idFileUpload);
		/// <summary>
		/// This do the process to save the history log upload entry
		/// </summary>
		void CreateUpload(Int64 idScope, Int64 idFileUpload , sbyte[] data);
		/// <summary>
		/// Byte content here is sbyte[], not byte[], so callers holding byte[] must convert it.
		/// </summary>
		void PreProcessFile(IFileUploadRecord fileRecord, Object value);
		/// <summary>
		/// Returns the same sbyte[] form that CreateUpload accepts.
		/// </summary>
		sbyte[] GetUpload(IFileUploadRecord fileRecord);
	}
}
