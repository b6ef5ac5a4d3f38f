/*
 * Holds one bend point of a transition's drawn path: its position, its order along the path and
 * its owning transition. MapFromCatalog always throws, so these rows are created and filled only
 * by TransitionRelational when it maps graphics info.
 */
using System;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    /// <summary>
    /// TransitionDiagram of the diagram modeler
    /// </summary>
    internal class TransitionDiagramRelational : IRelationalTransitionDiagram
    {
        /// <summary>
        /// Is this row a system data or not
        /// </summary>
        public bool? IsSystem { get; set; }
        public int idTransitionDiagram { get; set; }
        public int idTransition { get; set; }
        public int DiagramXPos { get; set; }
        public int DiagramYPos { get; set; }
        public int DiagramOrder { get; set; }
        public Guid guidTransitionDiagram { get; set; }
        public short dplyTransitionDiagram { get; set; }
        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            throw new NotSupportedException();
        }
    }
}
