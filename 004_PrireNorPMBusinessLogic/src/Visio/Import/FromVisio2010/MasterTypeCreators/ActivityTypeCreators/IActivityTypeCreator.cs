using PrireNor.PM.BusinessEntities.Visio.ValueObjects;

using Microsoft.Office.Interop.Visio;

namespace PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators.ActivityTypeCreators
{
    /// <summary>
    /// Creates activity types based on Visio master
    /// </summary>
    public interface IActivityTypeCreator
    {
        /// <summary>
        /// Builds the activity type for one Visio shape into its ShapeVO.
        /// </summary>
        void CreateActivityType(Shape shape, ShapeVO shapeVO);
    }
}
