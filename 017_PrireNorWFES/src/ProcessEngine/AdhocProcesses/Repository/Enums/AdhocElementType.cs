/*
 * Covers input widgets, layout containers such as tabs, panels and sections, and Column-prefixed
 * counterparts of several input kinds. Values are implicit from zero, so inserting a member
 * mid-list renumbers every later one.
 */
namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Repository.Enums
{
    /// <summary>Indicates the widget type</summary>
    public enum AdhocElementType
    {
        Boolean,
        Text,
        Date,
        Upload,
        Image,
        Money,
        Number,
        Label,
        Group,
        Tab,
        TabItem,
        ContentPanel,
        Horizontal,
        Panel,
        Combo,
        Suggest,
        Grid,
        ColumnLabel,
        ColumnCombo,
        ColumnText,
        ColumnBoolean,
        ColumnNumber,
        ColumnMoney,
        ColumnDate,
        Section,
        Link,
        ColumnLink
    }
}
