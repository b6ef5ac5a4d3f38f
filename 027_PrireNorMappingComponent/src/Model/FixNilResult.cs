/*
 * Two possible results, NoAction and Remove; an unset value is NoAction.
 */
namespace PrireNor.MappingComponent.Model
{
    public enum FixNilResult
    {
        NoAction,
        Remove
    }
}
