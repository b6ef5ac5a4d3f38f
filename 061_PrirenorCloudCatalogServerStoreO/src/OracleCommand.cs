/*
 * Holds what's needed to run one Oracle statement: its command type, its text and its parameter
 * list.
 */
using System.Collections.Generic;
using System.Data;

namespace Prirenor.Cloud.Catalog.Server.Store.Oracle
{
    public class OracleCommand
    {
        public CommandType Type { get; set; }

        public string Text { get; set; }

        public List<OracleQueryParameter> Parameters { get; set; }
    }
}
