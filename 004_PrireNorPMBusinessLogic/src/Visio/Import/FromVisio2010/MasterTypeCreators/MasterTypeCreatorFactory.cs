/*
 * Picks the creator for an imported Visio shape by checking which BPMN type property cell the
 * shape has. It returns a new creator on each call from a single factory instance created on first
 * use.
 */
using PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators.ActivityTypeCreators;
using PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators.EventTypeCreators;
using Microsoft.Office.Interop.Visio;

namespace PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators
{
	internal class MasterTypeCreatorFactory
	{
		private static MasterTypeCreatorFactory _instance;

		internal static MasterTypeCreatorFactory Instance
		{
			get
			{
				if (_instance == null)
					_instance = new MasterTypeCreatorFactory();

				return _instance;
			}
		}


		private MasterTypeCreatorFactory()
		{
		}


		internal MasterTypeCreator CreateMasterTypeCreator(Shape shape)
		{
			var result = default(short);

			// The checks run in this order and the first cell found wins, so a shape with both
			// gateway and event type cells gets a gateway creator; -1 is the value Visio returns
			// for true.
			if (shape.CellExists["Prop.BpmnGatewayType", result] == -1)
				return new GatewayTypeCreator();
			if (shape.CellExists["Prop.BpmnEventType", result] == -1)
				return new EventTypeCreator();
			if (shape.CellExists["Prop.BpmnActivityType", result] == -1)
				return new ActivityTypeCreator();
			if (shape.CellExists["Prop.BpmnArtifactType", result] == -1)
				return new ArtifactTypeCreator();
			if (shape.CellExists["Prop.BpmnElementType", result] == -1)
				return new ContainerTypeCreator();
			
			// No BPMN type cell was found, so callers get null and must handle it.
			return null;
		}
	}
}
