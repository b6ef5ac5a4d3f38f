/*
 * Reverses the GraphicalElementComparer order, so other connectors sort first, then sequence
 * flows, then plain shapes.
 */
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN;

namespace PrireNor.PM.BusinessLogic
{
    public class InvertedGraphicalElementComparer : IComparer<GraphicalElement>
    {
        GraphicalElementComparer comparer = new GraphicalElementComparer();
        public int Compare(GraphicalElement x, GraphicalElement y)
        {
            // Swapping the arguments flips each sign: a shape against a connector gives 1 here,
            // not -1.
            return comparer.Compare(y, x);
        }
    }
}
