using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessLogic.Runtime
{
    /// <summary>
    /// This class represents the BPMN 2.0 graphical element comparer for runtime
    /// </summary>
    public class GraphicalElementComparer<T> : IComparer<T> where T : GraphicalElementBase
    {
        #region Methods
        /// <summary>
        /// The method inside this class that really implements the comparison 
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(T x, T y)
        {
            // Orders non-connecting elements first, then sequence flows, then other connecting
            // objects. Elements in the same group compare equal, so a List.Sort may reorder them.
            if (x is IConnectingObject)
            {
                IConnectingObject connectingObject = (IConnectingObject)x;
                if (connectingObject.ConnectingObjectType == ConnectingObjectType.SequenceFlow)
                {
                    if (y is IConnectingObject)
                    {
                        IConnectingObject yConnectingObject = (IConnectingObject)y;
                        if (yConnectingObject.ConnectingObjectType == ConnectingObjectType.SequenceFlow)
                        {
                            return 0;
                        }
                        // A sequence flow sorts before any other connecting object.
                        return -1;
                    }
                    // A sequence flow sorts after any non-connecting element.
                    return 1;
                }

                if (y is IConnectingObject)
                {
                    IConnectingObject yConnectingObject = (IConnectingObject)y;
                    if (yConnectingObject.ConnectingObjectType == ConnectingObjectType.SequenceFlow)
                    {
                        return 1;
                    }
                    // Two non-sequence connecting objects are treated as equal.
                    return 0;
                }
                return 1;
            }
            else
            {
                if (y is IConnectingObject)
                {
                    // A non-connecting element always sorts before a connecting object.
                    return -1;
                }
                return 0;
            }
        }
        #endregion
    }

    /// <summary>
    /// This class represents the BPMN 2.0 inverted graphical comparer for runtime
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class InvertedGraphicalElementComparer<T> : IComparer<T> where T : GraphicalElementBase
    {
        #region Properties

        private GraphicalElementComparer<T> comparer = new GraphicalElementComparer<T>();
        #endregion

        #region Methods
        /// <summary>
        /// The method inside this class that really implements the comparison 
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(T x, T y)
        {
            // Swapping the arguments reverses the order: other connecting objects come first and
            // plain elements come last.
            return this.comparer.Compare(y, x);
        }
        #endregion
    }
}
