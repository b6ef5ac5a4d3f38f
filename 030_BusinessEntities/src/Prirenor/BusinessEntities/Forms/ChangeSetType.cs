/*
 * Change set kinds, numbered explicitly from 1 to 3.
 */
namespace Prirenor.BusinessEntities.Forms
{
    public enum ChangeSetType
    {
        form = 1,
        grantAccess = 2,
        removeAccess = 3,
    }    
}
