/*
 * Three configuration kinds, stored as 0 to 2; DEFAULT is the zero value.
 */
namespace Prirenor.MD.BusinessEntities.CaseNumbering
{
    public enum TypeConfiguration
    {
        DEFAULT = 0,
        SEQUENCE = 1,
        RULE = 2
    }
}
