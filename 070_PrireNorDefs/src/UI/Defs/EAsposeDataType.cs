/*
 * Lists formats for a column whose cells share one data type. Values are explicit and run from 0
 * to 22, then from 37 to 49. Because of this gap, a member's number cannot be worked out from its
 * position in the list.
 */
namespace PrireNor.Defs.UI.Defs {
    /// <summary>
    /// The data type when a column have only one type 
    /// </summary>
    public enum EAsposeDataType {
        General = 0,
        Decimal_1 = 1,
        Decimal_2 = 2,
        Decimal_3 = 3,
        Decimal_4 = 4,
        Currency_1 = 5,
        Currency_2 = 6,
        Currency_3 = 7,
        Currency_4 = 8,
        Percentage_1 = 9,
        Percentage_2 = 10,
        Scientific_1 = 11,
        Fraction_1 = 12,
        Fraction_2 = 13,
        Date_1 = 14,
        Date_2 = 15,
        Date_3 = 16,
        Date_4 = 17,
        Time_1 = 18,
        Time_2 = 19,
        Time_3 = 20,
        Time_4 = 21,
        Time_5 = 22,
        /// <summary>
        /// Numbering jumps here from Time_5 = 22 to 37; no member has a value from 23 to 36, so
        /// casting one of those numbers gives an unnamed value.
        /// </summary>
        Currency_5 = 37,
        Currency_6 = 38,
        Currency_7 = 39,
        Currency_8 = 40,
        Accounting_1 = 41,
        Accounting_2 = 42,
        Accounting_3 = 43,
        Accounting_4 = 44,
        Time_6 = 45,
        Time_7 = 46,
        Time_8 = 47,
        Scientific_2 = 48,
        Text = 49
    }
}
