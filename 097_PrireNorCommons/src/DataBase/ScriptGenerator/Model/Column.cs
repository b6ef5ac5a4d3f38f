/*
 * One column name with the value and the optional conversion function used to render it in SQL.
 */
namespace PrireNor.Commons.DataBase.ScriptGenerator.Model
{
    public class Column
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public string ConvertFunction { get; set; }
    }
}
