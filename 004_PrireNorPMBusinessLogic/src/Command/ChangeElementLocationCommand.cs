/*
 * Moves a diagram element to a new position as an undoable command, with handling chosen by
 * element type: participants, groups, ordinary elements inside a participant or subprocess, and
 * lanes and milestones, which are reordered within their container. Execute passes the element's
 * graphical properties to SerializeData before changing them, and Undo feeds the stored properties
 * back through the same DoMove with serialize false. Lane and milestone moves shift the neighbours
 * they pass by the moved item's height or width, translate all affected children through separate
 * TranslateElementsCommand instances, and then reinsert the moved item at its new index. After a
 * move the element manager is notified and helpers re-check participant and group nesting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Command
{
    internal class ChangeElementLocationCommand : GraphicalElementCommand
    {
        public ChangeElementLocationCommand(GraphicalElementEventArgs CommandArgs, DiagramModel model, ElementManager elementManager)
            : base(CommandArgs, model, elementManager)
        {
        }

        #region OVERRIDDEN PROPERTIES

        public override CommandType CommandType
        {
            get { return CommandType.ChangeElementLocation; }
        }

        public override string Description
        {
            get
            {
                return "Moves an element to a different location.";
            }
        }

        #endregion OVERRIDDEN PROPERTIES

        #region OVERRIDDEN METHODS

        public override bool Execute()
        {
            GraphicalElementEventArgs newArgs = (GraphicalElementEventArgs)CommandArgs.Clone();

            // serialize is true only here, so the position before the move is what Undo later
            // restores.
            return DoMove(newArgs, true);
        }

        public override bool Undo()
        {
            // Direct cast: Undo expects Execute to have stored a GraphicalProperties first.
            GraphicalProperties graphProps = (GraphicalProperties)DeserializeData();

            GraphicalElementEventArgs newArgs = (GraphicalElementEventArgs)CommandArgs.Clone();
            newArgs.GraphicalProperties = graphProps;

            return DoMove(newArgs, false);
        }

        #endregion OVERRIDDEN METHODS

        #region PRIVATE METHODS

        /// <summary>
        /// Returns false when the diagram or element cannot be found, but throws when a given
        /// subprocess is missing or cannot hold this element type.
        /// </summary>
        private bool DoMove(GraphicalElementEventArgs args, bool serialize)
        {
            Collaboration diagram = DiagramModel.Diagrams[args.DiagramId];
            if (diagram == null)
            {
                return false;
            }

            SubProcess subProcess = null;
            // A SubProcessId means the element lives inside a subprocess, which changes where
            // groups and elements are looked up below.
            if (args.SubProcessId != null)
            {
                subProcess = BPMN20ModelUtil.GetSubProcess(diagram, args.SubProcessId.Value);
                if (subProcess == null)
                {
                    throw new InvalidOperationException("The subprocess container is not found into the diagram");
                }

                if (subProcess != null && !BPMN20ModelUtil.IsValidElementTypeForSubProcess(args.GraphicalElement.ElementType))
                {
                    throw new InvalidOperationException("This element type can't be used into a SubProcess");
                }
            }

            if (args.GraphicalElement.ElementType == ElementType.Participant)
            {
                // Participants are looked up directly by id in the diagram's participant
                // collection.
                Participant participant = diagram.Participants[args.GraphicalElement.Id];
                if (participant == null)
                {
                    return false;
                }

                if (serialize)
                {
                    this.SerializeData(participant.GraphicalProperties);
                }

                // Only X, Y and the text location are copied; the participant's size stays
                // unchanged.
                participant.GraphicalProperties.X = args.GraphicalProperties.X;
                participant.GraphicalProperties.Y = args.GraphicalProperties.Y;
                participant.GraphicalProperties.TextLocation = args.GraphicalProperties.TextLocation;

                this.ElementManager.OnCommandExecuted(args);

                //Find sub-elements that were added to the participant
                CommandHelper.FindParticipantAddedElements(diagram, participant);
            }
            else if (args.GraphicalElement.ElementType == ElementType.Lane)
            {
                return MoveLane(args, serialize, diagram);
            }
            else if (args.GraphicalElement.ElementType == ElementType.Milestone)
            {
                return MoveMilestone(args, serialize, diagram);
            }
            else if (args.GraphicalElement.ElementType == ElementType.Group)
            {
                // Groups are looked up in the subprocess's artifacts when a subprocess is given,
                // otherwise in the diagram's artifacts.
                Group group = null;
                if (subProcess != null)
                {
                    group = subProcess.Artifacts[args.GraphicalElement.Id] as Group;
                }
                else
                {
                    group = diagram.Artifacts[args.GraphicalElement.Id] as Group;
                }

                if (group == null)
                {
                    return false;
                }

                if (serialize)
                {
                    this.SerializeData(group.GraphicalProperties);
                }

                group.GraphicalProperties.X = args.GraphicalProperties.X;
                group.GraphicalProperties.Y = args.GraphicalProperties.Y;
                group.GraphicalProperties.TextLocation = args.GraphicalProperties.TextLocation;


                this.ElementManager.OnCommandExecuted(args);

                //Verify child nesting into the Group
                CommandHelper.FindRemovedElements(group);
                if (subProcess == null)
                {
                    BPMN20ModelUtil.FindAddedElementsToGroup(diagram, group);
                }
                else
                {
                    BPMN20ModelUtil.FindAddedElementsToGroup(subProcess.GraphicalElements, group);
                }
            }
            else
            {
                Participant participant = null;
                GraphicalElementBase element = null;

                if (subProcess == null)
                {
                    // GetElement fills participant by reference; at diagram level an element that
                    // is not found inside a participant ends the move with false.
                    element = BPMN20ModelUtil.GetElement(diagram, args.GraphicalElement.Id, ref participant);
                    if (participant == null) return false;
                }
                else
                {
                    element = subProcess.GetGraphicalElement(args.GraphicalElement.Id);
                }

                if (element == null)
                {
                    return false;
                }

                if (serialize)
                {
                    this.SerializeData(element.GraphicalProperties);
                }

                element.GraphicalProperties.X = args.GraphicalProperties.X;
                element.GraphicalProperties.Y = args.GraphicalProperties.Y;
                PointF textLoc = args.GraphicalProperties.TextLocation;
                // Negative text coordinates are clamped to zero, e.g. (-5, 12) becomes (0, 12);
                // the clamped value is written back into args so the notification carries it too.
                PointF correctTextLocation = new PointF(textLoc.X, args.GraphicalProperties.TextLocation.Y);
                if (correctTextLocation.X < 0) correctTextLocation.X = 0;
                if (correctTextLocation.Y < 0) correctTextLocation.Y = 0;
                args.GraphicalProperties.TextLocation = correctTextLocation;
                element.GraphicalProperties.TextLocation = args.GraphicalProperties.TextLocation;

                this.ElementManager.OnCommandExecuted(args);


                //Verify child nesting
                if (subProcess == null)
                {
                    // Participant nesting is checked only at diagram level; group nesting is
                    // checked against the artifacts of whichever container holds the element.
                    CommandHelper.VerifyElementParticipant(diagram, participant, element);
                }

                if (subProcess != null)
                {
                    CommandHelper.VerifyElementGroup(subProcess.Artifacts, element);
                }
                else
                {
                    CommandHelper.VerifyElementGroup(diagram.Artifacts, element);
                }
            }

            return true;
        }

        /// <summary>
        /// The loops below treat the lane set's list order as top-to-bottom order. The lane's
        /// children are collected before any neighbour moves, and each passed neighbour is shifted
        /// by the moving lane's height.
        /// </summary>
        private bool MoveLane(GraphicalElementEventArgs args, bool serialize, Collaboration diagram)
        {
            Participant parent = null;
            Lane movingLane = BPMN20ModelUtil.GetElement(diagram, args.GraphicalElement.Id, ref parent) as Lane;
            if (parent == null || movingLane == null)
            {
                return false;
            }

            if (serialize)
            {
                this.SerializeData(movingLane.GraphicalProperties);
            }

            //Get the laneset where the lane is
            LaneSet laneSet = parent.Process.LaneSets.Find((LaneSet set) => {
                return set.Lanes.Contains(movingLane);
            });
            if (laneSet == null)
            {
                return false;
            }

            int currentLaneIndex = laneSet.Lanes.IndexOf(movingLane);
            if (currentLaneIndex == -1)
            {
                return false;
            }
            
            int i = currentLaneIndex;

            //Find the new lane index for the moving lane
            List<GraphicalElementBase> movingLaneElements = movingLane.GetElements();
            // A requested Y equal to the current Y falls into the moving-up branch, where no lane
            // is passed and the lane keeps its place.
            if (args.GraphicalProperties.Y > movingLane.GraphicalProperties.Y)
            {
                //Moving Down
                List<GraphicalElementBase> downLaneElements = new List<GraphicalElementBase>();
                for (int j = currentLaneIndex + 1; j < laneSet.Lanes.Count; j++)
                {
                    Lane downLane = laneSet.Lanes[j];
                    // A lower lane is passed when the moved lane's new bottom reaches or goes
                    // beyond that lane's bottom, within 1 unit; the scan stops at the first lane
                    // not passed. Example, taking Bottom as Y plus Height: a lane at Y 0 with
                    // height 100, followed by lanes at 100–200 and 200–300, dragged to Y 110 has a
                    // new bottom of 210. It passes the first lane (210 > 200) but not the second
                    // (|210 − 300| > 1), so i becomes 1 and the first lane moves up to Y 0.
                    if (args.GraphicalProperties.Y + movingLane.GraphicalProperties.Height > downLane.GraphicalProperties.Bottom ||
                        Math.Abs(args.GraphicalProperties.Y + movingLane.GraphicalProperties.Height - downLane.GraphicalProperties.Bottom) <= 1)
                    {

                        //Move every child element of the lane too
                        downLaneElements.AddRange(downLane.GetElements());

                        downLane.GraphicalProperties.Y -= movingLane.GraphicalProperties.Height;
                        i = j;
                    }
                    else
                    {
                        break;
                    }
                }

                Lane newLane = laneSet.Lanes[i];
                // Snaps the moved lane to just below the last passed lane, measured after that
                // lane was shifted up; in the example Y becomes 100. If no lane was passed, the
                // lane keeps its old Y.
                args.GraphicalProperties.Y = i > currentLaneIndex ? newLane.GraphicalProperties.Bottom : movingLane.GraphicalProperties.Y;

                if (downLaneElements.Count > 0)
                {
                    // Children of every passed lane get the same upward shift through one
                    // TranslateElementsCommand, executed directly here.
                    TranslateElementsEventArgs translateElements = new TranslateElementsEventArgs(CommandType.TranslateElements.ToString(), args.DiagramId);

                    translateElements.DeltaX = 0;
                    translateElements.DeltaY = -movingLane.GraphicalProperties.Height;
                    translateElements.Elements.AddRange(downLaneElements);

                    downLaneElements.Clear();

                    TranslateElementsCommand command = new TranslateElementsCommand(translateElements, this.DiagramModel, this.ElementManager);
                    command.Execute();
                }
            }
            else
            {
                //Moving Up
                List<GraphicalElementBase> upLaneElements = new List<GraphicalElementBase>();
                for (int j = currentLaneIndex - 1; j >= 0; j--)
                {
                    Lane upLane = laneSet.Lanes[j];
                    // Mirror of the downward case: an upper lane is passed when the requested top
                    // reaches or goes above that lane's top, within 1 unit.
                    if (args.GraphicalProperties.Y < upLane.GraphicalProperties.Y ||
                        Math.Abs(args.GraphicalProperties.Y - upLane.GraphicalProperties.Y) <= 1)
                    {
                        //Move every child element of the lane too
                        upLaneElements.AddRange(upLane.GetElements());

                        upLane.GraphicalProperties.Y += movingLane.GraphicalProperties.Height;                      
                        i = j;
                    }
                    else
                    {
                        break;
                    }
                }

                Lane newLane = laneSet.Lanes[i];
                // Snaps the moved lane so its bottom meets the top of the topmost passed lane,
                // measured after that lane was shifted down.
                args.GraphicalProperties.Y = i < currentLaneIndex ? newLane.GraphicalProperties.Y - movingLane.GraphicalProperties.Height : movingLane.GraphicalProperties.Y;

                if (upLaneElements.Count > 0)
                {
                    TranslateElementsEventArgs translateElements = new TranslateElementsEventArgs(CommandType.TranslateElements.ToString(), args.DiagramId);

                    translateElements.DeltaX = 0;
                    translateElements.DeltaY = movingLane.GraphicalProperties.Height;
                    translateElements.Elements.AddRange(upLaneElements);

                    upLaneElements.Clear();

                    TranslateElementsCommand command = new TranslateElementsCommand(translateElements, this.DiagramModel, this.ElementManager);
                    command.Execute();
                }
            } 

            TranslateElementsEventArgs translateMovingLane = new TranslateElementsEventArgs(CommandType.TranslateElements.ToString(), args.DiagramId);
            translateMovingLane.DeltaX = 0;
            // The delta uses the lane's Y before it is updated below, so this must run before the
            // assignment to movingLane's Y.
            translateMovingLane.DeltaY = args.GraphicalProperties.Y - movingLane.GraphicalProperties.Y;
            translateMovingLane.Elements.AddRange(movingLaneElements);

            movingLaneElements.Clear();

            TranslateElementsCommand movingCommand = new TranslateElementsCommand(translateMovingLane, this.DiagramModel, this.ElementManager);
            movingCommand.Execute();

            movingLane.GraphicalProperties.Y = args.GraphicalProperties.Y;
            // Remove then Insert at i keeps the list order matching the new vertical order.
            laneSet.Lanes.Remove(movingLane);
            laneSet.Lanes.Insert(i, movingLane);

            this.ElementManager.OnCommandExecuted(args);

            return true;
        }

        /// <summary>
        /// Mirrors MoveLane along the horizontal axis. The parent participant's Milestones list is
        /// treated as left-to-right order, with Width and Right in place of Height and Bottom.
        /// </summary>
        private bool MoveMilestone(GraphicalElementEventArgs args, bool serialize, Collaboration diagram)
        {
            Participant parent = null;
            Milestone movingMilestone = BPMN20ModelUtil.GetElement(diagram, args.GraphicalElement.Id, ref parent) as Milestone;
            if (parent == null || movingMilestone == null)
            {
                return false;
            }

            if (serialize)
            {
                this.SerializeData(movingMilestone.GraphicalProperties);
            }

            int currentMilestoneIndex = parent.Milestones.IndexOf(movingMilestone);
            int i = currentMilestoneIndex;

            //Find the new milestone index for the moving milestone
            List<GraphicalElementBase> movingMilestoneElements = movingMilestone.GetElements();
            // A requested X equal to the current X falls into the moving-left branch and leaves
            // the milestone in place.
            if (args.GraphicalProperties.X > movingMilestone.GraphicalProperties.X)
            {
                //Moving Right
                List<GraphicalElementBase> rightMilestoneElements = new List<GraphicalElementBase>();
                for (int j = currentMilestoneIndex + 1; j < parent.Milestones.Count; j++)
                {
                    Milestone rightMilestone = parent.Milestones[j];
                    // A right-hand milestone is passed when the moved milestone's new right edge
                    // reaches or goes beyond that milestone's right edge, within 1 unit; each
                    // passed milestone shifts left by the moving milestone's width.
                    if (args.GraphicalProperties.X + movingMilestone.GraphicalProperties.Width >= rightMilestone.GraphicalProperties.Right ||
                        Math.Abs(args.GraphicalProperties.X + movingMilestone.GraphicalProperties.Width - rightMilestone.GraphicalProperties.Right) <= 1)
                    {
                        //Move every child element of the milestone too
                        rightMilestoneElements.AddRange(rightMilestone.GetElements());

                        rightMilestone.GraphicalProperties.X -= movingMilestone.GraphicalProperties.Width;                                              
                        i = j;
                    }
                    else
                    {
                        break;
                    }
                }

                Milestone newMilestone = parent.Milestones[i];
                // Snaps the moved milestone to the right edge of the last passed milestone after
                // its shift, or keeps the old X when none was passed.
                args.GraphicalProperties.X = i > currentMilestoneIndex ? newMilestone.GraphicalProperties.Right : movingMilestone.GraphicalProperties.X;

                if (rightMilestoneElements.Count > 0)
                {
                    TranslateElementsEventArgs translateElements = new TranslateElementsEventArgs(CommandType.TranslateElements.ToString(), args.DiagramId);
                    translateElements.DeltaX = -movingMilestone.GraphicalProperties.Width;
                    translateElements.DeltaY = 0;
                    translateElements.Elements.AddRange(rightMilestoneElements);

                    rightMilestoneElements.Clear();

                    TranslateElementsCommand command = new TranslateElementsCommand(translateElements, this.DiagramModel, this.ElementManager);
                    command.Execute();
                }
            }
            else
            {
                //Moving Left
                List<GraphicalElementBase> leftMilestoneElements = new List<GraphicalElementBase>();
                for (int j = currentMilestoneIndex - 1; j >= 0; j--)
                {
                    Milestone leftMilestone = parent.Milestones[j];
                    // A left-hand milestone is passed when the requested X reaches or goes beyond
                    // that milestone's X, within 1 unit; each passed milestone shifts right by the
                    // moving milestone's width.
                    if (args.GraphicalProperties.X < leftMilestone.GraphicalProperties.X ||
                        Math.Abs(args.GraphicalProperties.X - leftMilestone.GraphicalProperties.X) <= 1)
                    {
                        //Move every child element of the milestone too
                        leftMilestoneElements.AddRange(leftMilestone.GetElements());

                        leftMilestone.GraphicalProperties.X += movingMilestone.GraphicalProperties.Width;


                        i = j;
                    }
                    else
                    {
                        break;
                    }
                }

                Milestone newMilestone = parent.Milestones[i];
                // Snaps so the moved milestone's right edge meets the leftmost passed milestone's
                // new X, or keeps the old X when none was passed.
                args.GraphicalProperties.X = i < currentMilestoneIndex ? newMilestone.GraphicalProperties.X - movingMilestone.GraphicalProperties.Width : movingMilestone.GraphicalProperties.X;

                if (leftMilestoneElements.Count > 0)
                {
                    TranslateElementsEventArgs translateElements = new TranslateElementsEventArgs(CommandType.TranslateElements.ToString(), args.DiagramId);
                    translateElements.DeltaX = movingMilestone.GraphicalProperties.Width;
                    translateElements.DeltaY = 0;
                    translateElements.Elements.AddRange(leftMilestoneElements);

                    leftMilestoneElements.Clear();

                    TranslateElementsCommand command = new TranslateElementsCommand(translateElements, this.DiagramModel, this.ElementManager);
                    command.Execute();
                }
            } 


            TranslateElementsEventArgs translateMovingMilestone = new TranslateElementsEventArgs(CommandType.TranslateElements.ToString(), args.DiagramId);
            // The delta is taken before the milestone's X is updated below, so the children move
            // by the same amount as the milestone.
            translateMovingMilestone.DeltaX = args.GraphicalProperties.X - movingMilestone.GraphicalProperties.X;
            translateMovingMilestone.DeltaY = 0;
            translateMovingMilestone.Elements.AddRange(movingMilestoneElements);

            movingMilestoneElements.Clear();

            TranslateElementsCommand movingCommand = new TranslateElementsCommand(translateMovingMilestone, this.DiagramModel, this.ElementManager);
            movingCommand.Execute();

            movingMilestone.GraphicalProperties.X = args.GraphicalProperties.X;
            // Reinserting at i keeps the list in horizontal order for the next move.
            parent.Milestones.Remove(movingMilestone);
            parent.Milestones.Insert(i, movingMilestone);

            this.ElementManager.OnCommandExecuted(args);

            return true;
        }
        #endregion PRIVATE METHODS
    }
}
