/*
 * Declares the pie menu icon mouse callback and its two hover states.
 */
using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;

namespace PrireNor.PM.UI.Pie
{
    public delegate void PieMenuIconMouseEvent(PieMenuIcon icon);

    public enum PieMenuIconState
    {
        Normal,
        Over
    }
}
