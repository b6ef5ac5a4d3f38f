/*
 * Data types a metadata value can have, numbered 1 to 5.
 */
namespace PrireNor.Defs
{
    public class CECMMetadataType
    {
        public enum ECMMetadataType
        {
            STRING = 1,
            INTEGER = 2,
            DATETIME = 3,
            DECIMAL = 4,
            BOOL = 5
        }
    }
}
