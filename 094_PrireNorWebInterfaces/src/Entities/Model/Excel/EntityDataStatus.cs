/*
 * Marks entity data as Update (1), Create (2) or None (3).
 */
namespace PrireNor.Web.Interfaces.Entities.Model.Excel
{
    public enum EntityDataStatus
    {
        Update = 1,
        Create,
        None
    }
}
