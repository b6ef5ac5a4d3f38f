/*
 * Describes an uploaded file record: its id, file name, signed-byte data, parent entity,
 * getIdAttrib value, and the StorageSource that says where its data is stored.
 */
using PrireNor.PAL;

namespace PrireNor.PAL
{
    public interface IFileUploadRecord
    {
        long getId();

        string getFileName();

        void setFileName(string fileName);

        sbyte[] getData();

        void setData(sbyte[] data);

        IBaseEntity getParentEntity();

        void setParentEntity(IBaseEntity newParentEntity);

        int getIdAttrib();

        void setIdAttrib(int newIdAttrib);

        StorageSource DataSource { get; set; }
    }
}
