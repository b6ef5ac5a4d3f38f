/*
 * Metadata scope: AllProperties is 0, the default; SelectablePropertiesOnly is 1.
 */
namespace PrireNor.Defs
{
    public enum MetadataRequest
    {
        AllProperties,
        SelectablePropertiesOnly
    }
}
