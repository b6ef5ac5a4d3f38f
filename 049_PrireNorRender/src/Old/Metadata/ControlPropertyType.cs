/*
 * Enumerates four control property kinds, with default values from zero.
 */
namespace PrireNor.Render.Old.Metadata {
    public enum ControlPropertyType {
        CONST,
        XPATH,
        RULE,
        LIST
    }
}
