using System;
using System.Linq;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Command
{
	/// <summary>
	/// Change the size and/or location of elements in a diagram
	/// </summary>
	class ChangeElementSizeCommand : GraphicalElementCommand
	{
		#region Constructor
		public ChangeElementSizeCommand(GraphicalElementEventArgs CommandArgs, DiagramModel model, ElementManager elementManager) :
			base(CommandArgs, model, elementManager)
		{

		}
		#endregion

		#region Implementation of Abstract Command
		/// <summary>
		/// Describes the operation
		/// </summary>
		public override CommandType CommandType
		{
			get { return CommandType.ChangeElementSize; }
		}

		public override string Description
		{
			get
			{
				return "Changes the size of an element.";
			}
		}

		/// <summary>
		/// Performs the operation
		/// </summary>
		/// <returns></returns>
		public override bool Execute()
		{
			GraphicalElementEventArgs args = (GraphicalElementEventArgs)CommandArgs.Clone();
			return ChangeSize(args, true);
		}

		/// <summary>
		/// Restores the old properties of the element
		/// </summary>
		/// <returns></returns>
		public override bool Undo()
		{
			// Undo reads back the properties that the first Execute saved, and passes serialize as
			// false so that this saved state is not overwritten by the state being undone.
			GraphicalProperties oldProperties = (GraphicalProperties)DeserializeData();
			GraphicalElementEventArgs args = (GraphicalElementEventArgs)CommandArgs.Clone();
			args.GraphicalProperties = oldProperties;
			return ChangeSize(args, false);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Changes the size of any other element
		/// </summary>
		/// <param name="args">Operation arguments</param>
		/// <param name="serialize">Determines if the operation must be files to be undone and redone</param>
		/// <param name="diagram">Process diagram</param>
		/// <param name="subProcess">SubProcess if apply, otherwise null</param>
		/// <returns>True if operation was succeed, otherwise false</returns>
		private bool ChangeElementSize(GraphicalElementEventArgs args, bool serialize, Collaboration diagram, SubProcess subProcess)
		{			
			Participant participant = null;
			GraphicalElementBase element = null;
			// Elements inside a subprocess are looked up there, and participant stays null.
			if (subProcess == null)
				element = BPMN20ModelUtil.GetElement(diagram, args.GraphicalElement.Id, ref participant);
			else
				element = subProcess.GetGraphicalElement(args.GraphicalElement.Id);
			if (element == null)
				return false;
			// The properties are saved before anything changes, so the saved state is the one from
			// before the resize.
			if (serialize)
				SerializeData(element.GraphicalProperties);
			SizeF changeSize = SizeF.Empty;
			bool isExpand = false;
			// Neighbours move only when the shape is expanded or collapsed, or when its expanded
			// size changes while it is expanded. A plain Width or Height change on a collapsed
			// shape leaves changeSize empty and only updates the element.
			if (element.GraphicalProperties.Expanded != args.GraphicalProperties.Expanded)
			{
				// Expanding a shape 100 wide to ExpandedWidth 300 gives a change of +200 in width.
				// Collapsing it back gives -200, which pulls the neighbours back.
				if (args.GraphicalProperties.Expanded)
					changeSize = new SizeF(args.GraphicalProperties.ExpandedWidth - args.GraphicalProperties.Width, args.GraphicalProperties.ExpandedHeight - element.GraphicalProperties.Height);
				else
					changeSize = new SizeF(args.GraphicalProperties.Width - args.GraphicalProperties.ExpandedWidth, args.GraphicalProperties.Height - args.GraphicalProperties.ExpandedHeight);
				isExpand = args.GraphicalProperties.Expanded;
			}
			else if (args.GraphicalProperties.Expanded)
			{
				if (element.GraphicalProperties.ExpandedWidth != args.GraphicalProperties.ExpandedWidth ||
					element.GraphicalProperties.ExpandedHeight != args.GraphicalProperties.ExpandedHeight)
					changeSize = new SizeF(args.GraphicalProperties.ExpandedWidth - element.GraphicalProperties.ExpandedWidth, args.GraphicalProperties.ExpandedHeight - element.GraphicalProperties.ExpandedHeight);
			}

			if (changeSize != SizeF.Empty)
			{
				// In the main participant or a subprocess, shapes to the right of the old edge
				// shift horizontally and shapes below it shift vertically, with no far limit.
				if ((participant == null && subProcess != null) || participant.IsMainParticipant)
				{
					// Translation uses the element's old Right and Bottom, so it has to run before
					// the new size is written further down.
					PointF location = new PointF(element.GraphicalProperties.Right, element.GraphicalProperties.Y);
					CommandHelper.TranslateX(args, DiagramModel, ElementManager, location.X, changeSize.Width, location.Y, float.MaxValue);
					location = new PointF(element.GraphicalProperties.X, element.GraphicalProperties.Bottom);
					CommandHelper.TranslateY(args, DiagramModel, ElementManager, location.Y, changeSize.Height, location.X, float.MaxValue, null);
				}
				else if (participant.IsMainParticipant == false)
				{
					// In other participants, a single translate from the old bottom-right corner
					// moves both axes. It is told whether this is an expand.
					PointF location = new PointF(element.GraphicalProperties.Right, element.GraphicalProperties.Bottom);
					CommandHelper.Translate(args, DiagramModel, ElementManager, location,
						changeSize, isExpand);
				}
			}
			element.GraphicalProperties.Width = args.GraphicalProperties.Width;
			element.GraphicalProperties.Height = args.GraphicalProperties.Height;
			element.GraphicalProperties.Expanded = args.GraphicalProperties.Expanded;
			element.GraphicalProperties.ExpandedWidth = args.GraphicalProperties.ExpandedWidth;
			element.GraphicalProperties.ExpandedHeight = args.GraphicalProperties.ExpandedHeight;
			element.GraphicalProperties.TextLocation = args.GraphicalProperties.TextLocation;			
			ElementManager.OnCommandExecuted(args);
			// Pool and group membership are re-checked after the new bounds are set. Subprocess
			// elements are checked only against the subprocess's groups.
			if (subProcess == null)
			{
				if (participant != null)
					CommandHelper.VerifyElementParticipant(diagram, participant, element);
				CommandHelper.VerifyElementGroup(diagram.Artifacts, element);
			}
			else
				CommandHelper.VerifyElementGroup(subProcess.Artifacts, element);
			return true;
		}

		/// <summary>
		/// Changes the size of a Lane
		/// </summary>
		/// <param name="args">Operation arguments</param>
		/// <param name="serialize">Determines if the operation must be files to be undone and redone</param>
		/// <param name="diagram">Process diagram</param>
		/// <returns>True if operation was succeed, otherwise false</returns>
		private bool ChangeLaneSize(GraphicalElementEventArgs args, bool serialize, Collaboration diagram)
		{
			Participant participant = null;
			Lane lane = BPMN20ModelUtil.GetElement(diagram, CommandArgs.GraphicalElement.Id, ref participant) as Lane;
			if (participant == null || lane == null)
				return false;
			if (serialize)
				SerializeData(lane.GraphicalProperties);
			// Shrinking a lane from 150 to 100 gives -50, which moves everything below it up by
			// 50.
			float heightIncrement = args.GraphicalProperties.Height - lane.GraphicalProperties.Height;
			// Lane coordinates are relative to the pool, so the pool's Y is added. The shift is
			// limited to the pool's horizontal span. This call must come before the new height is
			// set, because it uses the old Bottom.
			CommandHelper.TranslateY(CommandArgs, DiagramModel, ElementManager,
				participant.GraphicalProperties.Y + lane.GraphicalProperties.Bottom,
				heightIncrement,
				participant.GraphicalProperties.X, participant.GraphicalProperties.Right, participant.Id);
			lane.GraphicalProperties.Height = args.GraphicalProperties.Height;
			int index = -1;
			foreach (LaneSet laneSet in participant.Process.LaneSets)
			{
				if (laneSet.Lanes.Contains(lane))
				{
					index = laneSet.Lanes.IndexOf(lane);
					break;
				}
			}
			if (index == -1)
				return false;
			foreach (LaneSet laneSet in participant.Process.LaneSets)
			{
				// The index comes from the lane set that holds the lane, but lanes from that
				// position on are shifted in every lane set.
				for (int i = index + 1; i < laneSet.Lanes.Count; i++)
				{
					laneSet.Lanes[i].GraphicalProperties.Y += heightIncrement;
				}
			}
			// The pool grows by the same amount, and milestones are stretched to the new pool
			// height.
			participant.GraphicalProperties.Height += heightIncrement;

			foreach (Milestone milestone in participant.Milestones)
			{
				milestone.GraphicalProperties.Height = participant.GraphicalProperties.Height;
			}

			// Listeners get a separate notification for the pool, because its size changed as
			// well.
			GraphicalElementEventArgs newArgs = new GraphicalElementEventArgs(CommandType.ChangeElementSize.ToString(), args.DiagramId);
			newArgs.GraphicalElement = participant;
			newArgs.GraphicalProperties = participant.GraphicalProperties;
			ElementManager.OnCommandExecuted(newArgs);
			
			// Verifiying participants
			CommandHelper.FindParticipantAddedElements(diagram, participant);
			CommandHelper.FindParticipantRemovedElements(diagram, participant);
			return true;
		}

		/// <summary>
		/// Changes the size of a Milestone
		/// </summary>
		/// <param name="args">Operation arguments</param>
		/// <param name="serialize">Determines if the operation must be files to be undone and redone</param>
		/// <param name="diagram">Process diagram</param>
		/// <returns>True if operation was succeed, otherwise false</returns>
		private bool ChangeMilestoneSize(GraphicalElementEventArgs args, bool serialize, Collaboration diagram)
		{
			Participant participant = null;
			Milestone milestone = BPMN20ModelUtil.GetElement(diagram, CommandArgs.GraphicalElement.Id, ref participant) as Milestone;
			if (participant == null || milestone == null)
				return false;
			if (serialize)
				SerializeData(milestone.GraphicalProperties);
			float widthIncrement = args.GraphicalProperties.Width - milestone.GraphicalProperties.Width;
			// Milestone X is relative to the pool, so the pool's X is added. The shift is limited
			// to the pool's vertical span.
			CommandHelper.TranslateX(CommandArgs, DiagramModel, ElementManager,
				participant.GraphicalProperties.X + milestone.GraphicalProperties.Right,
				widthIncrement,
				participant.GraphicalProperties.Y, participant.GraphicalProperties.Bottom);
			milestone.GraphicalProperties.Width = args.GraphicalProperties.Width;
			int index = participant.Milestones.IndexOf(milestone);
			for (int i = index + 1; i < participant.Milestones.Count; i++)
			{
				participant.Milestones[i].GraphicalProperties.X += widthIncrement;
			}
			participant.GraphicalProperties.Width += widthIncrement;
			foreach (LaneSet laneSet in participant.Process.LaneSets)
			{
				foreach (Lane lane in laneSet.Lanes)
				{
					// Each lane's right edge is kept aligned with the pool's right edge.
					lane.GraphicalProperties.Width = participant.GraphicalProperties.Width - lane.GraphicalProperties.X;
				}
			}

			GraphicalElementEventArgs newArgs = new GraphicalElementEventArgs(CommandType.ChangeElementSize.ToString(), args.DiagramId);
			newArgs.GraphicalElement = participant;
			newArgs.GraphicalProperties = participant.GraphicalProperties;
			ElementManager.OnCommandExecuted(newArgs);
			
			// Verifiying participants
			CommandHelper.FindParticipantAddedElements(diagram, participant);
			CommandHelper.FindParticipantRemovedElements(diagram, participant);

			return true;
		}

		/// <summary>
		/// Change the size of a Participant
		/// </summary>
		/// <param name="args">Operation arguments</param>
		/// <param name="serialize">Determines if the operation must be files to be undone and redone</param>
		/// <param name="diagram">Process diagram</param>
		/// <returns>True if operation was succeed, otherwise false</returns>
		private bool ChangeParticipantSize(GraphicalElementEventArgs args, bool serialize, Collaboration diagram)
		{
			Participant participant = diagram.Participants[args.GraphicalElement.Id];
			if (participant == null)
				return false;
			if (serialize)
				SerializeData(participant.GraphicalProperties);

			// Updates the size of each Lane
			foreach (LaneSet laneSet in participant.Process.LaneSets)
			{
				// Only the last lane absorbs a change in pool height. For a pool of height 400
				// with its last lane at Y 250, that lane becomes 150 high. Empty lane sets are
				// skipped, because lastLane would stay null.
				if (laneSet.Lanes.Count > 0)
				{
					Lane lastLane = null;
					foreach (Lane lane in laneSet.Lanes)
					{
						lane.GraphicalProperties.Width = args.GraphicalProperties.Width - lane.GraphicalProperties.X;
						lastLane = lane;
					}
					lastLane.GraphicalProperties.Height = args.GraphicalProperties.Height - lastLane.GraphicalProperties.Y;
				}
			}
			
			// Update the size of each Milestone
			if (participant.Milestones.Count > 0)
			{
				Milestone lastMilestone = null;
				foreach (Milestone milestone in participant.Milestones)
				{
					milestone.GraphicalProperties.Height = args.GraphicalProperties.Height;
					lastMilestone = milestone;
				}
				// Only the last milestone absorbs a change in pool width.
				lastMilestone.GraphicalProperties.Width = args.GraphicalProperties.Width - lastMilestone.GraphicalProperties.X;
			}
			// Updates the size of the participant
			participant.GraphicalProperties.Width = args.GraphicalProperties.Width;
			participant.GraphicalProperties.Height = args.GraphicalProperties.Height;
			ElementManager.OnCommandExecuted(args);

			// Verifiying participants
			CommandHelper.FindParticipantAddedElements(diagram, participant);
			CommandHelper.FindParticipantRemovedElements(diagram, participant);

			return true;
		}

		/// <summary>
		/// Changes the size of an element after an undo or execute is called
		/// </summary>
		/// <param name="args">Operation arguments</param>
		/// <param name="serialize">Determines if the operation must be files to be undone and redone</param>
		/// <returns>True if operation was succeed, otherwise false</returns>
		private bool ChangeSize(GraphicalElementEventArgs args, bool serialize)
		{
			// An unknown diagram returns false before anything is saved or changed.
			Collaboration diagram = DiagramModel.Diagrams[args.DiagramId];
			if (diagram == null)
				return false;
			SubProcess subProcess = null;
			if (args.SubProcessId != null)
			{
				subProcess = BPMN20ModelUtil.GetSubProcess(diagram, args.SubProcessId.Value);
				if (subProcess == null)
					return false;
			}
			// Pools, lanes and milestones use their own paths, and SubProcessId only affects the
			// generic path.
			if (args.GraphicalElement is Participant)
				return ChangeParticipantSize(args, serialize, diagram);
			if (args.GraphicalElement is Lane)
				return ChangeLaneSize(args, serialize, diagram);
			if (args.GraphicalElement is Milestone)
				return ChangeMilestoneSize(args, serialize, diagram);
			return ChangeElementSize(args, serialize, diagram, subProcess);
		}
		#endregion
	}
}
