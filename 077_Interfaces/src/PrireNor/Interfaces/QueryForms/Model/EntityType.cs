/*
 * Entity kinds, with each member's integer value set explicitly.
 */
namespace Prirenor.Interfaces.QueryForms.Model
{
    //Entity type
    public enum EntityType
    {
        Application = 0,
        Master = 1,
        Parametric = 2
    }
}
