using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Manages comparision between Milestone Shapes
    /// </summary>
    public class MilestoneShapeComparer : Comparer<MilestoneShape>
    {
        /// <summary>
        /// Compares a shape with another
        /// </summary>
        /// <param name="x">First shape to be compare</param>
        /// <param name="y">Second shape to be compared</param>
        /// <returns>Integer that represent if first shape is greater, less or equals to the second one</returns>
        public override int Compare(MilestoneShape x, MilestoneShape y)
        {
            // A null x or y throws here, since BpmnElement is read without a check.
            Milestone milestoneOne = x.BpmnElement as Milestone;
            Milestone milestoneTwo = y.BpmnElement as Milestone;

            // Shapes whose element is not a Milestone compare as equal to anything, so their
            // position in a sorted list is not defined by X.
            if (milestoneOne == null || milestoneTwo == null)
                return 0;            

            // Orders left to right by X; equal X returns 0, so ties keep no guaranteed order in an
            // unstable sort such as List.Sort.
            if (milestoneOne.GraphicalProperties.X < milestoneTwo.GraphicalProperties.X)
                return -1;
            else if (milestoneOne.GraphicalProperties.X > milestoneTwo.GraphicalProperties.X)
                return 1;
            else return 0;
        }
    }
}
