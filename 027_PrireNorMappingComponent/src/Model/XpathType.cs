/*
 * Three xpath kinds, Model, Literal or None; the default value is Model.
 */
namespace PrireNor.MappingComponent.Model
{
    public enum XpathType
    {
        Model,
        Literal,
        None
    }
}
