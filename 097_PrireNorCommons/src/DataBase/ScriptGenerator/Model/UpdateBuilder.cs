/*
 * Shortcuts for a single column. BuildWhereFromOneCondition returns a Where that matches one
 * column to a value. BuildFieldsFromOne returns a one-item list for Update.FieldsToUpdate,
 * optionally with a conversion function. Each call creates new objects.
 */
using System.Collections.Generic;

namespace PrireNor.Commons.DataBase.ScriptGenerator.Model
{
    public static class UpdateBuilder
    {
        public static Where BuildWhereFromOneCondition(string columnName, object value)
        {
            Where where = new Where();
            where.AndConditions = new List<Column>
            {
                new Column
                {
                    Name=columnName,
                    Value = value,
                }
            };

            return where;
        }

        public static List<Column> BuildFieldsFromOne(string columnName, object value, string convertFunction = null)
        {
            return new List<Column>
            {
                new Column
                {
                    Name = columnName,
                    Value = value,
                    ConvertFunction = convertFunction
                }
            };
        }
    }
}
