/*
 * Orders lane shapes top to bottom by the Y coordinate of their lane's graphical properties.
 */
using System.Collections.Generic;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20
{
    public class LaneShapeComparer : Comparer<LaneShape>
    {
        public override int Compare(LaneShape x, LaneShape y)
        {
            Lane laneX = x.BpmnElement as Lane;
            Lane laneY = y.BpmnElement as Lane;
            // If either shape's element is not a Lane, the pair is reported as equal and keeps no
            // set order.
            if (laneX == null || laneY == null)
                return 0;
            if (laneX.GraphicalProperties.Y < laneY.GraphicalProperties.Y)
                return -1;
            if (laneX.GraphicalProperties.Y > laneY.GraphicalProperties.Y)
                return 1;
            return 0;
        }
    }
}
