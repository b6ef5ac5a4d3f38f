/*
 * Base for classes that set a shape value object's master name from a Visio shape.
 */
using Microsoft.Office.Interop.Visio;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;

namespace PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators
{
    abstract class MasterTypeCreator
    {
        public abstract void CreateMasterType(Shape shape, ShapeVO shapeVO);
    }
}
