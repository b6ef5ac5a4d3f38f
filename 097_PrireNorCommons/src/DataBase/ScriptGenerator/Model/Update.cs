/*
 * Describes one UPDATE statement: the target table, the columns to set and the Where condition.
 * Both of these start null and must be assigned before GeneratorScript renders the statement.
 */
using System.Collections.Generic;

namespace PrireNor.Commons.DataBase.ScriptGenerator.Model
{
    public class Update
    {
        public string TableName { get; set; }

        public List<Column> FieldsToUpdate { get; set; }
        public Where Condition { get; set; }

        public Update(string tableName)
        {
            this.TableName = tableName;
        }

        public Update()
        {

        }
    }
}
