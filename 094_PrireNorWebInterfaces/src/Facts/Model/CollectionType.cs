/*
 * Distinguishes fact collections from virtual ones: FACT is 0 and VIRTUAL is 1.
 */
namespace PrireNor.Web.Interfaces.Facts.Model
{
    public enum CollectionType
    {
        FACT,
        VIRTUAL
    }
}
