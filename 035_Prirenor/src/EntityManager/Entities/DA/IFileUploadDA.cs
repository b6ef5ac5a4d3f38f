/*
 * Defines storage for upload records attached to an entity attribute, and for their content.
 * Records are found by parent entity and attribute id, or by record id. Content is read as sbyte
 * arrays by record or by file Guid, and written by Guid with an isTemporal flag.
 */
using System;
using System.Collections;

namespace PrireNor.EntityManager.Entities.DA
{
    public interface IFileUploadDA
    {
        void persistUploadRecord(FileUploadRecord fileRecord);
        ArrayList recoverUploadRecord(BaseEntity parentEntity, int idAttrib);
        int getLetterUploadIdTemplate(BaseEntity parentEntity, int idAttrib);
        sbyte[] getContents(FileUploadRecord fileRecord);
        BAFileUpload findBAFileUpload(long idFileUpload);
        FileUploadRecord createFileUploadInstance();
        void removeUploadRecord(FileUploadRecord fileRecord);
        FileUploadRecord recoverUploadRecordById(BaseEntity parentEntity, long idFileUploadRecord);
        sbyte[] GetContentById(Guid fileId);
        void PersistContentFile(Guid fileId, sbyte[] content, bool isTemporal);
        void DeleteFile(Guid fileId);
        void ChangeFileNameOnDisk(FileUploadRecord fileRecord, string newFileName);
    }
}
