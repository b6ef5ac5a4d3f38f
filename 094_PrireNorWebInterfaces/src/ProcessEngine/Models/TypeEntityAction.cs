/*
 * Enumerates three entity actions with fixed numeric values zero through two.
 */
namespace Prirenor.Web.Interfaces.ProcessEngine.Models
{
    public enum TypeEntityAction
    {
        CreateCase = 0,
        ExecuteRule = 1,
        ExecuteForm = 2
    }
}
