/*
 * Describes the TransitionCondition table: nine identically named columns holding a condition's
 * task, transition and rule links, with idTransitionCondition as the identity and no aliases.
 */
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    internal class TransitionConditionColumnsMapping : ITableColumnsMapping
    {
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>
        {
            {"idTransitionCondition", "idTransitionCondition"},
            {"idTask", "idTask"},
            {"idTransition", "idTransition"},
            {"tcName", "tcName"},
            {"tcDisplayName", "tcDisplayName"},
            {"isElse", "isElse"},
            {"guidTransitionCondition", "guidTransitionCondition"},
            {"dplyTransitionCondition", "dplyTransitionCondition"},
            {"guidRule", "guidRule"}
        };

        #region ITableColumnsMapping members

        public Dictionary<string, string> GetMapping() { return _columnsMapping; }

        public List<string> GetIdentityColumns()
        {
            // The identity is looked up through the dictionary, so that key must remain or
            // KeyNotFoundException is thrown.
            return new List<string> { _columnsMapping["idTransitionCondition"] };
        }

        public Dictionary<string, string> GetAliasColumns()
        {
            return new Dictionary<string, string>();
        }

        #endregion
    }
}
