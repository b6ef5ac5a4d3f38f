/*
 * Subprocess mapping modes coded 1 to 3, with None as 1, not 0.
 */
namespace Prirenor.Metadata.Adapter.Process
{
    internal enum SubProcessMappingType
    {
        None = 1,
        Automatic = 2,
        Manual = 3
    }
}
