using System;
using System.Collections.Generic;
using System.Collections;

using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;

namespace PrireNor.PM.UI.Logic
{
    /// <summary>
    /// Object comparer implementation for Elements
    /// Allows order control for ZOrder policy.
    /// 
    /// Each class evaluates and classifies to force
    /// order.
    /// </summary>
    public class RenderListComparer : IComparer, IComparer<Element>
    {
        private static RenderListComparer _instance;

        /// <summary>
        /// Comparer singleton instance
        /// </summary>
        public static RenderListComparer Instance
        {
            get
            {
                // The shared instance is created on first access.
                if (_instance == null)
                {
                    _instance = new RenderListComparer();
                }
                return _instance;
            }
        }

        public Int32 Compare(Object x, Object y)
        {
            Element xElem = x as Element;
            Element yElem = y as Element;

            // Anything that is not an Element, null included, compares as equal.
            if (xElem == null || yElem == null)
            {
                return 0;
            }

            return Compare(xElem, yElem);
        }

        public Int32 Compare(Element x, Element y)
        {
            // Text shapes are shown upper
            if (x is TextShape && !(y is TextShape))
                return 1;
            // The order of these type checks sets priority. A TextShape sorts after a
            // ConnectingShape, and a ParticipantShape sorts before a GroupShape.
            if (y is TextShape && !(x is TextShape))
                return -1;

            // Connections become shown upper
            if (x is ConnectingShape && !(y is ConnectingShape)) return 1;
            if (y is ConnectingShape && !(x is ConnectingShape)) return -1;

            // Participants are shown at bottom
            if (x is ParticipantShape && !(y is ParticipantShape))
                return -1;
            if (y is ParticipantShape && !(x is ParticipantShape))
                return 1;

            if (x is GroupShape && !(y is GroupShape))
                return -1;
            if (y is GroupShape && !(x is GroupShape))
                return 1;

            // Selectable objects should be shown upper
            if (x is ISelectable && y is ISelectable)
            {
                ISelectable selectedY = (ISelectable)y;
                ISelectable selectedX = (ISelectable)x;
                // If zOrder are the same
                if (y.ZOrder == x.ZOrder)
                {
                    // If X not selected and Y not selected
                    if (!selectedX.Selected && !selectedY.Selected)
                    {
                        return 0;
                    }

                    // If X selected and Y not selected
                    if (selectedX.Selected && !selectedY.Selected)
                    {
                        return 1;
                    }

                    // If Y selected and X not selected
                    if (selectedY.Selected && !selectedX.Selected)
                    {
                        // A negative result puts x first, so the selected y is drawn after it, on
                        // top.
                        return -1;
                    }

                    // If X and Y selected
                    if (selectedX.Selected && selectedX.Selected)
                    {
                        return 0;
                    }
                }
            }

            // Higher ZOrder sorts first and is drawn beneath. For example, x=5 and y=2 give -3, so
            // x comes before y.
            return y.ZOrder - x.ZOrder;
        }
    }
}
