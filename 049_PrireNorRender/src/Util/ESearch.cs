/*
 * Two enums numbered from 1: date period kinds and HTML list kinds.
 */
namespace PrireNor.Render.Util{
    public enum EASPDatePeriod{
        DP_YEAR = 1,
        DP_MONTHYEAR, 
        DP_ALL
    }
    public enum EHTMLListType{
        LB_DAY = 1, 
        LB_MONTH, 
        LB_YEAR
    }
}
