using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN;

namespace PrireNor.PM.BusinessLogic
{
    /// <summary>
    /// Comparer to sort a list of GraphicalElements
    /// - Non connecting elements go before ConnectingObjects with the default type
    /// - ConnectingObjects with the default type go before other ConnectingObjects
    /// </summary>
    public class GraphicalElementComparer : IComparer<GraphicalElement>
    {
        /// <summary>
        /// The result depends only on each element's kind, so elements of the same kind compare as
        /// equal and a list sort may reorder them among themselves.
        /// </summary>
        public int Compare(GraphicalElement x, GraphicalElement y)
        {
            if (x is ConnectingObject)
            {
                ConnectingObject con1 = (ConnectingObject)x;
                
                // Sequence flows are the default kind of connector.
                if (con1.ConnectingObjectType == ConnectingObjectType.SequenceFlow)
                {
                    if (y is ConnectingObject)
                    {
                        ConnectingObject con2 = (ConnectingObject)y;

                        if (con2.ConnectingObjectType == ConnectingObjectType.SequenceFlow)
                        {
                            return 0;
                        }
                        else
                        {
                            // A default connector sorts before any other connector.
                            return -1;
                        }
                    }
                    else
                    {
                        // A default connector sorts after a plain shape.
                        return 1;
                    }
                }
                else
                {
                    if (y is ConnectingObject)
                    {
                        ConnectingObject con2 = (ConnectingObject)y;

                        if (con2.ConnectingObjectType == ConnectingObjectType.SequenceFlow)
                        {
                            // Any other connector sorts after a default connector.
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    else
                    {
                        // Any other connector sorts after a plain shape.
                        return 1;
                    }
                }
            }
            else
            {
                if (y is ConnectingObject)
                {
                    // A plain shape sorts before any connector.
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
