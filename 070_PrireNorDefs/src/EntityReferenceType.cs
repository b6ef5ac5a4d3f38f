/*
 * Kinds of entity reference, numbered 1 to 4; zero names none.
 */
namespace PrireNor.Defs
{
    public enum EntityReferenceType
    {
        PRIRENOR = 1,
        ADHOC = 2,
        PREDEFINED = 3,
        FILEUPLOAD = 4
    }
}
