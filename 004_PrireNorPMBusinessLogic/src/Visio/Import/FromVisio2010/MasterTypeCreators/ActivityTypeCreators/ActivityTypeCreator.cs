/*
 * Reads the activity's BpmnLoopType formula and takes its seventh character as a loop code. A 1
 * gives Standard, a 2 gives MultiInstance, and other digits leave LoopType unset. If the formula
 * is too short or that character isn't a digit, the unquoted formula becomes the Master and
 * processing stops. Otherwise a factory-chosen creator may refine the activity type further.
 */
using System;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;

namespace PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators.ActivityTypeCreators
{
	using Visio = Microsoft.Office.Interop.Visio;

	class ActivityTypeCreator : MasterTypeCreator
	{
		public override void CreateMasterType(Visio.Shape shape, ShapeVO shapeVO)
		{
			int exists = 0;
			string customProperty = string.Empty;
			int loop = 0;
			// Visio reports true as -1, so the property is read only when the cell exists.
			if (shape.get_CellExists("Prop.BpmnLoopType", (short)exists) == -1)
			{
				customProperty = shape.get_Cells("Prop.BpmnLoopType").FormulaU;
			}
			if (string.IsNullOrEmpty(customProperty))
			{
				return;
			}
			try
			{
				loop = Convert.ToInt16(customProperty.Substring(6, 1));
			}
			catch (ArgumentOutOfRangeException)
			{
				// Reached when the formula has fewer than seven characters.
				customProperty = customProperty.Trim('\"');
				shapeVO.Master = customProperty;
				return;
			}
			catch (FormatException)
			{
				customProperty = customProperty.Trim('\"');
				shapeVO.Master = customProperty;
				return;
			}
			if (loop == 1)
			{
				shapeVO.LoopType = "Standard";
			}
			else if (loop == 2)
			{
				shapeVO.LoopType = "MultiInstance";
			}
			IActivityTypeCreator activityTypeCreator = ActivityTypeCreatorFactory.Instance.CreateActivityTypeCreator(shape);
			if (activityTypeCreator != null)
			{
				activityTypeCreator.CreateActivityType(shape, shapeVO);
			}
		}
	}
}//PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators.ActivityTypeCreators
