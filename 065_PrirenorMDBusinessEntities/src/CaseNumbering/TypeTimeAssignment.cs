/*
 * Two assignment timing options, stored as 0 and 1; CASECREATION is the zero value.
 */
namespace Prirenor.MD.BusinessEntities.CaseNumbering
{
    public enum TypeTimeAssignment
    {
        CASECREATION = 0,
        ENDOFRADICATIONPHASE = 1
    }
}
