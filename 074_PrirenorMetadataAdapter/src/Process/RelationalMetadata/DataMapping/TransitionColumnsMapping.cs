/*
 * Describes the Transition table: 18 names, each mapped to an identical column name, with
 * idTransition as the identity and no aliases.
 */
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    internal class TransitionColumnsMapping : ITableColumnsMapping
    {
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>
        {
            {"idTransition", "idTransition"},
            {"trName", "trName"},
            {"trDisplayName", "trDisplayName"},
            {"trDescription", "trDescription"},
            {"idTaskFrom", "idTaskFrom"},
            {"idTaskTo", "idTaskTo"},
            {"idWorkflow", "idWorkflow"},
            {"guidTransition", "guidTransition"},
            {"DiagramXPos", "DiagramXPos"},
            {"DiagramYPos", "DiagramYPos"},
            {"DiagramWidth", "DiagramWidth"},
            {"DiagramHeight", "DiagramHeight"},
            {"trDefaultOption", "trDefaultOption"},
            {"idTransitionType", "idTransitionType"},
            {"dplyTransition", "dplyTransition"},
            {"trStartPort", "trStartPort"},
            {"trEndPort", "trEndPort"},
            {"idErrorCode", "idErrorCode"}
        };

        #region ITableColumnsMapping members

        /// <summary>
        /// Hands out the shared field, so edits made by a caller persist on this instance.
        /// </summary>
        public Dictionary<string, string> GetMapping() { return _columnsMapping; }

        public List<string> GetIdentityColumns()
        {
            // The identity name is a literal rather than a dictionary lookup, so changing the
            // idTransition entry would not change this result.
            return new List<string> { "idTransition" };
        }

        public Dictionary<string, string> GetAliasColumns()
        {
            // Each call returns a new empty dictionary.
            return new Dictionary<string, string>();
        }

        #endregion
    }
}
