/*
 * Plugs the element-type change into the command framework. Execute runs DoChangeType and
 * serializes the element being replaced. Undo reads that saved element back and asks the factory
 * for its type descriptor. It then runs DoChangeType again toward that type without serializing,
 * so the saved state is not overwritten.
 */
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Command
{
	partial class ChangeElementTypeCommand : GraphicalElementCommand
	{
		public ChangeElementTypeCommand(GraphicalElementEventArgs CommandArgs, DiagramModel model, ElementManager elementManager)
			: base(CommandArgs, model, elementManager)
		{
		}

		#region Overrides of BaseCommand

		public override CommandType CommandType
		{
			get { return CommandType.ChangeElementType; }
		}

		public override string Description
		{
			get { return "Change the type of an element."; }
		}

		public override bool Execute()
		{
			return DoChangeType(CommandArgs, true);
		}

		public override bool Undo()
		{
			// Deserialize information
			GraphicalElementBase oPreviousElement = DeserializeData() as GraphicalElementBase;
			if (oPreviousElement != null)
			{
				// Cloning keeps CommandArgs holding the forward target type, so a later Execute
				// still changes to it.
				GraphicalElementEventArgs newArgs = (GraphicalElementEventArgs)CommandArgs.Clone();
				newArgs.ElementType = ElementFactory.GetElementFactory().GetElementType(oPreviousElement);
				
				return DoChangeType(newArgs, false);
			}
			// Nothing could be deserialized, so there is nothing to restore.
			return false;
		}

		#endregion
	}

}
