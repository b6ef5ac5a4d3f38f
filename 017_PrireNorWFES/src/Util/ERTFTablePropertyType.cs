/*
 * Table property kinds, with fixed values running from 0 to 4.
 */
namespace PrireNor.WFES.Util
{
    public enum ERTFTablePropertyType
    {
        Color = 0,
        Bool = 1,
        Font = 2,
        FontSize = 3,
        Align = 4
    }
}
