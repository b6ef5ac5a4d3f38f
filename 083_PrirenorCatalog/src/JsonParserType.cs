/*
 * Reference, Index and MultiLanguage parser kinds, explicitly numbered 0 to 2.
 */
namespace Prirenor.Catalog
{
    public enum JsonParserType
    {
        Reference = 0,
        Index = 1,
        MultiLanguage = 2,
    }
}
