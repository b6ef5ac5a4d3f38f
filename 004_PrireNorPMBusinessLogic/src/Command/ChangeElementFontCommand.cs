using System;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Command
{
	/// <summary>
	/// Undoable command that replaces an element's formatting, either in a diagram or inside a
	/// subprocess, and keeps the previous formatting for Undo.
	/// </summary>
	internal class ChangeElementFontCommand : GraphicalElementCommand
	{
		/// <summary>
		/// Command constructor.
		/// </summary>
		/// <param name="commandArgs">Command arguments.</param>
		/// <param name="model">BPMN Diagram model.</param>
		/// <param name="elementManager">Element manager.</param>
		public ChangeElementFontCommand(PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs commandArgs, 
			DiagramModel model, ElementManager elementManager)
			:base(commandArgs, model, elementManager)
		{
		}

		/// <summary>
		/// Command type.
		/// </summary>
		public override CommandType CommandType
		{
			get
			{ 
				return CommandType.ChangeElementFont;
			}
		}

		/// <summary>
		/// Command description.
		/// </summary>
		public override string Description
		{
			get
			{
				return "Changes the element font.";
			}
		}

		/// <summary>
		/// Execute command.
		/// </summary>
		/// <returns></returns>
		public override bool Execute()
		{
			GraphicalElementEventArgs args = (GraphicalElementEventArgs)this.CommandArgs.Clone();
			// Only Execute saves the current formatting; Undo passes false so restoring does not
			// overwrite the saved state.
			return this.DoChangeFont(args, true);
		}

		/// <summary>
		/// Does the change of element font.
		/// </summary>
		/// <param name="args"></param>
		private bool DoChangeFont(GraphicalElementEventArgs args, bool serialize)
		{
			//Get the diagram to be used.
			Collaboration diagram = this.DiagramModel.Diagrams[args.DiagramId];
			// An unknown diagram fails the command with nothing saved or changed.
			if (diagram == null)
			{
				return false;
			}

			//Get the element, if the change applies to an element that is in a subprocess the subprocess id
			//must match.
			if (args.SubProcessId == null)
			{
				GraphicalElementBase element = BPMN20ModelUtil.GetElement(diagram, args.GraphicalElement.Id);
				if (element == null)
				{
					return false;
				}

				//serilialize data.
				if (serialize)
				{
					// This must run before the assignment below, because saving afterwards would
					// store the new formatting and Undo would restore nothing.
					this.SerializeData(element.GraphicalProperties.Formatting);
				}

				//change it.
				element.GraphicalProperties.Formatting = args.GraphicalProperties.Formatting;

				// This is raised only after a successful change, and every failure path returns
				// false without notifying.
				this.ElementManager.OnCommandExecuted(args);
			}
			else
			{
				//The participant cannot have subprocesses.
				if (args.GraphicalElement is Participant || args.GraphicalElement is Lane)
				{
					// Participants and lanes are rejected here because they cannot sit inside a
					// subprocess.
					return false;
				}

				SubProcess subProcess = BPMN20ModelUtil.GetSubProcess(diagram, args.SubProcessId.Value);
				if (subProcess == null)
				{
					return false;
				}

				//Get the element inside the subprocess.
				GraphicalElementBase element = subProcess.GetGraphicalElement(args.GraphicalElement.Id.ToString());

				// The element is searched for only inside the subprocess.
				if (element == null)
				{
					return false;
				}

				//Serialize data.
				if (serialize)
				{
					this.SerializeData(element.GraphicalProperties.Formatting);
				}

				//CHange it.
				element.GraphicalProperties.Formatting = args.GraphicalProperties.Formatting;

				this.ElementManager.OnCommandExecuted(args);
			}

			return true;
		}

		/// <summary>
		/// Undo command.
		/// </summary>
		public override bool Undo()
		{
			//Deserialize data.
			Formatting formatting = this.DeserializeData() as Formatting;

			//Clon args.
			GraphicalElementEventArgs args = (GraphicalElementEventArgs)this.CommandArgs.Clone();

			//Recover formatting.
			args.GraphicalProperties.Formatting = formatting;

			//Thats all.
			return this.DoChangeFont(args, false);
		}
	}
}
