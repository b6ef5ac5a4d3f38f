/*
 * Declares a property definition identified by a settable name.
 */
namespace PrireNor.Defs.Metadata {
    public interface IPropertyDefinition {
        string Name { get; set; }
    }
}
