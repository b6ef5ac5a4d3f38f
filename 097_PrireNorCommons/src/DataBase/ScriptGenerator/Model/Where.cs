/*
 * Holds the conditions that GeneratorScript joins with AND into a WHERE clause.
 */
using System.Collections.Generic;

namespace PrireNor.Commons.DataBase.ScriptGenerator.Model
{
    public class Where
    {
        public List<Column> AndConditions { get; set; }
    }
}
