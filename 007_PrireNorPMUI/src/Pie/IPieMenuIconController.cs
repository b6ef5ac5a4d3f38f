/*
 * Declares how a pie menu gets, for a given shape, its border color and its list of icons.
 */
using System.Collections.Generic;
using System.Drawing;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;

namespace PrireNor.PM.UI.Pie
{
    public interface IPieMenuIconController
    {
        Color GetBorderColor(Shape shape);

        List<PieMenuIcon> GetIcons(Shape shape);
    }
}
