/*
 * Lists where uploaded file content is kept, with explicit codes 0, 1 and 2.
 */
namespace PrireNor.EntityManager.Entities.DA
{
    public enum FileUploadDAType
    {
        DATABASE = 0,
        CLOUD = 1,
        FILESYSTEM = 2
    }
}
