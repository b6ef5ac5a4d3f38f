/*
 * Describes the TransitionDiagram table: seven identically named columns, with idTransitionDiagram
 * as the identity. It is the only mapping among these that defines alias pairs.
 */
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    internal class TransitionDiagramColumnsMapping : ITableColumnsMapping
    {
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>
        {
            {"idTransitionDiagram", "idTransitionDiagram"},
            {"idTransition", "idTransition"},
            {"DiagramXPos", "DiagramXPos"},
            {"DiagramYPos", "DiagramYPos"},
            {"DiagramOrder", "DiagramOrder"},
            {"guidTransitionDiagram", "guidTransitionDiagram"},
            {"dplyTransitionDiagram", "dplyTransitionDiagram"}
        };

        /// <summary>
        /// Pairs DiagramXPos with PointX and DiagramYPos with PointY; both keys also appear in
        /// _columnsMapping.
        /// </summary>
        private readonly Dictionary<string, string> _aliasColumnsMapping = new Dictionary<string, string>
        {
            {"DiagramXPos", "PointX"},
            {"DiagramYPos", "PointY"}
        };

        #region ITableColumnsMapping members

        public Dictionary<string, string> GetMapping() { return _columnsMapping; }

        public List<string> GetIdentityColumns()
        {
            return new List<string> { "idTransitionDiagram" };
        }

        public Dictionary<string, string> GetAliasColumns()
        {
            // Returns the field itself, so changes made by a caller persist on this instance.
            return _aliasColumnsMapping;
        }

        #endregion
    }
}
