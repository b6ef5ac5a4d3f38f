/*
 * Draws and manages a BPMN pool: a rectangle with a 50-unit header band on the left for the
 * rotated name, plus child lane and milestone shapes held in two lists. Children are built from
 * the Participant model in OnConfigureElement or through AddLane and AddMilestone. Each insertion
 * makes this pool their container and subscribes to their TextChanged, which the pool re-raises as
 * LaneTextChanged or MilestoneTextChanged. After a resize or a removal, UpdateLanes and
 * UpdateMilestones sort the lists, copy each child's text, location and size from its model
 * element, then recompute the minimum size. Rendering draws the base shape, then lanes, milestones
 * and the rotated name, then closes the top of the right edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Crainiate.ERM4;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.Serialization;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Shapes20.Markers;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.UI.Routing;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>Represents instances of the pool figure type in BPMN 2.0.</summary>
    [Serializable]
    public class ParticipantShape : SwimlaneShape, ISerializable, ICloneable, ILabelContainer, IContainerShape, IRoutingPool
    {
        #region Constructors and Destructors

        /// <summary>Initializes a new instance of the <see cref="ParticipantShape"/> class.</summary>
        /// <param name="bpmnElement">Participant element</param>
        public ParticipantShape(Participant bpmnElement) : base(bpmnElement)
        {
            // The label is hidden but still holds the participant's name, because RenderText draws
            // Label.Text itself, rotated inside the header band.
            Label.Visible = false;
            Label.Text = _bpmnElement.DisplayName;
        }


        /// <summary>Initializes a new instance of the <see cref="ParticipantShape"/> class.</summary>
        /// <param name="bpmnElementType">The BPMN element type</param>
        public ParticipantShape(ElementDescriptor bpmnElementType)
            : base(bpmnElementType)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="ParticipantShape"/> class.</summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected ParticipantShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


        /// <summary>Initializes a new instance of the <see cref="ParticipantShape"/> class.</summary>
        /// <param name="prototype">The prototype.</param>
        public ParticipantShape(ParticipantShape prototype)
            : base(prototype)
        {
            // Each child is cloned rather than shared. InsertLane at the current count appends it,
            // so the clone keeps the prototype's order and is attached to this pool, not to the
            // prototype.
            foreach (LaneShape laneShape in prototype._lanes)
            {
                InsertLane(this._lanes.Count, (LaneShape)laneShape.Clone());
            }

            foreach (MilestoneShape milestoneShape in prototype._milestones)
            {
                InsertMilestone(this._milestones.Count, (MilestoneShape)milestoneShape.Clone());
            }
        }

        #endregion
        #region BpmnElementShape Properties

        /// <summary>Gets or sets BPMN pool element.</summary>
        /// <value>Pool element.</value>
        public override GraphicalElementBase BpmnElement
        {
            get { return _bpmnElement; }
            set
            {
                // A null value also fails the is test, so null throws the same ArgumentException
                // as a value of the wrong element type.
                if (value is Participant)
                {
                    _bpmnElement = value as Participant;
                }
                else
                {
                    throw new ArgumentException("The value for PoolShape.BpmnElement must be a valid BPMN.Participant element.", "value");
                }
            }
        }
        #endregion

        #region IContainerShape Members

        /// <summary>Gets drawning rectangle.</summary>
        /// <value>Drawning rectangle.</value>
        public RectangleF DrawingRectangle
        {
            get
            {
                // Leaves out the 50-unit header band on the left. For example, a pool at X 100
                // with Width 600 gives a drawing area starting at X 150 with width 550.
                return new RectangleF(X + 50, Y, Width - 50, Height);
            }
        }

        /// <summary>Gets pool's graphical properties.</summary>
        /// <value>Graphical properties.</value>
        public override GraphicalProperties GraphicalProperties
        {
            get
            {
                // Each read forces bold, size-10 label formatting onto the properties the base
                // returns, so other formatting values set on the pool do not reach callers of this
                // getter.
                GraphicalProperties graphicalProperties = base.GraphicalProperties;

                //text style label.
                graphicalProperties.Formatting.Bold = true;
                graphicalProperties.Formatting.SizeFont = 10;

                return graphicalProperties;
            }
        }

        /// <summary>Gets lanes.</summary>
        /// <value>Lanes.</value>
        public LaneShape[] Lanes
        {
            // ToArray returns a new array on each read, so callers and the colour loops below work
            // on a snapshot. Changes to the array do not alter the pool's own list.
            get { return _lanes.ToArray(); }
        }

        /// <summary>Gets milestone lane.</summary>
        /// <value>Milestone lane.</value>
        public MilestoneShape[] Milestones
        {
            get { return _milestones.ToArray(); }
        }

        /// <summary>Gets or sets minimum size.</summary>
        /// <value>Minimum size.</value>
        public override SizeF MinimumSize
        {
            get
            {
                // The minimum is recomputed from lanes, milestones and process contents on every
                // read, so it always reflects the current children.
                UpdateMinimumSize();
                return base.MinimumSize;
            }

            set
            {
                // The assigned value is ignored: the setter only recomputes the minimum from the
                // pool's contents.
                UpdateMinimumSize();
            }
        }

        /// <summary>Gets or sets maximum size.</summary>
        /// <value>Maximum size.</value>
        public override SizeF MaximumSize
        {
            // Both accessors pin the maximum at 10000 by 10000; any value passed to the setter is
            // replaced by that constant.
            get { return new SizeF(10000, 10000); }
            set { base.MaximumSize = new SizeF(10000, 10000); }
        }

        /// <summary>Gets or sets the text.</summary>
        /// <value>The text.</value>
        public override string Text
        {
            get
            {
                // Reads as an empty string when there is no label instead of throwing.
                return Label != null ? Label.Text : string.Empty;
            }

            set
            {
                if (Label != null)
                {
                    // With no label the assigned text is discarded silently.
                    Label.Text = value;
                }
            }
        }

        /// <summary>Gets the text label.</summary>
        /// <value>The text label.</value>
        public override TextLabel TextLabel
        {
            get
            {
                // Removing the handler before adding it keeps repeated reads of this property from
                // stacking duplicate subscriptions, so each label invalidation raises
                // OnTextChanged once.
                Label.LabelInvalid -= OnLabelInvalid;
                Label.LabelInvalid += new System.EventHandler(OnLabelInvalid);
                return Label;
            }
        }

        /// <summary>Gets the path.</summary>
        /// <returns>The path.</returns>
        public override GraphicsPath GetPath()
        {
            // The outline has two parts. The first is a closed 50-wide header rectangle at the
            // left.
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(new RectangleF(0, 0, 50, Height));

            // The second part is an open polyline running from the top right, around the content
            // area, and back up the right edge.
            path.AddLine(Width, 0, 50, 0);
            path.AddLine(50, 0, 50, Height);
            path.AddLine(50, Height, Width, Height);
            // Stops at y 30, leaving the top 30 units of the right edge open; Render draws that
            // segment either straight or as the milestone point.
            path.AddLine(Width, Height, Width, 30);
            return path;
        }

        /// <summary>Restore teh colors.</summary>
        /// <param name="useGradient">Indicate if use of gradient to restore.</param>
        public override void RestoreColors(bool useGradient)
        {
            // Recolours the pool first, then each milestone and each lane, so children take the
            // same gradient setting as the pool.
            base.RestoreColors(useGradient);

            foreach (MilestoneShape milestone in Milestones)
            {
                milestone.RestoreColors(useGradient);
            }

            foreach (LaneShape lane in Lanes)
            {
                lane.RestoreColors(useGradient);
            }
        }

        /// <summary>Restore the text color.</summary>
        public override void RestoreTextColor()
        {
            // Only the children's text colours are restored here; the pool's own text colour is
            // not touched by this method.
            foreach (LaneShape lane in Lanes)
            {
                lane.RestoreTextColor();
            }

            foreach (MilestoneShape milestone in Milestones)
            {
                milestone.RestoreTextColor();
            }
        }

        /// <summary>Set colors</summary>
        /// <param name="borderColor">Border color.</param>
        /// <param name="backColor">Back color.</param>
        /// <param name="useGradient">Indicate if use of gradient.</param>
        public override void SetColors(Color borderColor, Color backColor, bool useGradient)
        {
            // The pool's border and back colours are passed unchanged to every milestone and lane,
            // so the whole pool shares one colour scheme.
            base.SetColors(borderColor, backColor, useGradient);

            foreach (MilestoneShape milestone in Milestones)
            {
                milestone.SetColors(borderColor, backColor, useGradient);
            }

            foreach (LaneShape lane in Lanes)
            {
                lane.SetColors(borderColor, backColor, useGradient);
            }
        }

        /// <summary>Set the text color</summary>
        /// <param name="textColor">Text color.</param>
        public override void SetTextColor(Color textColor)
        {
            // Sets the pool's own text colour first, then hands the same colour to every lane and
            // milestone.
            base.SetTextColor(textColor);

            foreach (LaneShape lane in Lanes)
            {
                lane.SetTextColor(textColor);
            }

            foreach (MilestoneShape milestone in Milestones)
            {
                milestone.SetTextColor(textColor);
            }
        }

        /// <summary>Scale de shape.</summary>
        /// <param name="x">X.</param>
        /// <param name="y">Y.</param>
        /// <param name="dx">Dx.</param>
        /// <param name="dy">Dy.</param>
        /// <param name="maintainAspect">Maintain aspect.</param>
        public override void Scale(float x, float y, float dx, float dy, bool maintainAspect)
        {
            // When the pool cannot move, scaling goes through only for a zero delta, so
            // drag-driven resizes from the base are ignored.
            if (AllowMove || (dx == 0 && dy == 0))
            {
                base.Scale(x, y, dx, dy, maintainAspect);
            }
        }

        /// <summary>Update the minimum size.</summary>
        public void UpdateMinimumSize()
        {
            // Writes through to the base MinimumSize, because this class's own setter ignores its
            // value.
            base.MinimumSize = GetMinimumSize();
        }

        #endregion

        #region Lane Members

        /// <summary>Occurs when lane's text changes.</summary>
        public event EventHandler<LaneShapeEventArgs> LaneTextChanged;

        /// <summary>Raises the <see cref="E:LaneTextChanged"/> event.</summary>
        /// <param name="e">The <see cref="LaneShapeEventArgs"/> instance containing the event data.</param>
        protected void OnLaneTextChanged(LaneShapeEventArgs e)
        {
            // Checks the delegate for null because raising an event with no subscribers would
            // throw.
            if (LaneTextChanged != null)
            {
                LaneTextChanged(this, e);
            }
        }

        /// <summary>Add a lane at collection.</summary>
        /// <param name="lane">Lane element.</param>
        public void AddLane(Lane lane)
        {
            // The index is fixed at 0, so a new lane always goes to the front of the list until
            // UpdateLanes next sorts it.
            int index = 0;
            if (index >= 0)
            {
                LaneShape laneShape = new LaneShape(lane);
                InsertLane(index, laneShape);
                // The pool height is taken from the participant's graphical properties, so the
                // model must already hold the height that fits the new lane.
                Height = _bpmnElement.GraphicalProperties.Height;
            }
        }

        /// <summary>Gets lane denfirition for resize.</summary>
        /// <param name="point">Location point.</param>
        /// <returns>Lane shape.</returns>
        public LaneShape GetLaneForResize(PointF point)
        {
            foreach (LaneShape lane in _lanes)
            {
                // A 3-unit-high strip straddling the lane's bottom edge. For example, a lane at Y
                // 100 with Height 80 gives a strip from y 179 up to, but not including, 182, since
                // RectangleF.Contains excludes the bottom edge.
                RectangleF rect = new RectangleF(lane.X, lane.Y + lane.Height - 1, lane.Width, 3);
                if (rect.Contains(point))
                {
                    return lane;
                }
            }

            return null;
        }


        /// <summary>Gets lane denfirition from label.</summary>
        /// <param name="point">Location point.</param>
        /// <returns>Lane shape.</returns>
        public LaneShape GetLaneFromLabel(PointF point)
        {
            foreach (LaneShape lane in _lanes)
            {
                // The hit area is a 30-wide strip down the lane's left side, where its label sits.
                RectangleF rect = new RectangleF(lane.X, lane.Y, 30, lane.Height);
                if (rect.Contains(point))
                {
                    return lane;
                }
            }

            return null;
        }


        /// <summary>Gets lane denfirition from point.</summary>
        /// <param name="point">Location point.</param>
        /// <returns>Lane shape.</returns>
        public LaneShape GetLaneFromPoint(PointF point)
        {
            foreach (LaneShape lane in _lanes)
            {
                // Spans the pool's full width from x 0 whatever the lane's own X, so a point in
                // the header band still finds the lane at that height.
                RectangleF rect = new RectangleF(0, lane.Y, Width, lane.Height);
                if (rect.Contains(point))
                {
                    return lane;
                }
            }

            return null;
        }

        /// <summary>Gets the lane shapte from the shape collection.</summary>
        /// <param name="laneId">The lane shape Id</param>
        /// <returns>The shape founded.</returns>
        public LaneShape GetLaneShape(Guid laneId)
        {
            foreach (LaneShape lane in _lanes)
            {
                // Returns the first lane whose model Id equals laneId, or null when none matches.
                if (lane.BpmnElement.Id.CompareTo(laneId) == 0)
                {
                    return lane;
                }
            }

            return null;
        }

        /// <summary>Remove a lane at collection.</summary>
        /// <param name="lane">Lane element.</param>
        public void RemoveLane(Lane lane)
        {
            // Lookup is by model Id, so a Lane with no shape in this pool leaves everything
            // unchanged.
            LaneShape laneShape = GetLaneShape(lane.Id);
            if (laneShape != null)
            {
                // Detaches container and handler before removal, so the removed shape no longer
                // refers to this pool or raises events through it.
                laneShape.PoolContainer = null;
                laneShape.TextChanged -= OnLaneTextChanged;
                _lanes.Remove(laneShape);
                // Lanes are re-laid out first, then milestones, which span the lanes. The height
                // then comes from the model.
                UpdateLanes();
                UpdateMilestones();
                Height = BpmnElement.GraphicalProperties.Height;
            }
        }

        /// <summary>Update the lane properties on Lane collection.</summary>
        /// <param name="lane">Lane element.</param>
        public void UpdateLaneProperties(Lane lane)
        {
            LaneShape laneShape = GetLaneShape(lane.Id);
            if (laneShape != null)
            {
                // Unsubscribes while Text is assigned, so this refresh from the model is not
                // re-raised as LaneTextChanged. The subscription is restored at the end.
                laneShape.TextChanged -= OnLaneTextChanged;

                laneShape.Text = lane.DisplayName;
                laneShape.Location = lane.GraphicalProperties.Location;
                // Refreshes the lane's minimum before Size is assigned, so the new size is set
                // against a minimum that matches its current text and location.
                laneShape.UpdateMinimumSize();
                laneShape.Size = lane.GraphicalProperties.Size;

                laneShape.TextChanged += OnLaneTextChanged;
            }
        }

        /// <summary>Update lanes</summary>
        public void UpdateLanes()
        {
            if (_lanes.Count > 0)
            {
                // Sorting uses LaneShapeComparer before the refresh. GetMinimumSize reads the last
                // lane in this list order.
                _lanes.Sort(new LaneShapeComparer());
                foreach (LaneShape laneShape in _lanes)
                {
                    UpdateLaneProperties((Lane)laneShape.BpmnElement);
                }

                // With no lanes the loop and the minimum-size recompute are both skipped.
                UpdateMinimumSize();
            }
        }

        /// <summary>Insert a lane at shape collection.</summary>
        /// <param name="index">Lane index.</param>
        /// <param name="laneShape">Lane shape.</param>
        private void InsertLane(int index, LaneShape laneShape)
        {
            // The pool becomes the lane's container and hears its text changes. RemoveLane undoes
            // both.
            laneShape.PoolContainer = this;
            laneShape.TextChanged += OnLaneTextChanged;

            _lanes.Insert(index, laneShape);
        }

        #endregion

        #region Milestone Members

        /// <summary>Occurs when milestone's text changes.</summary>
        public event EventHandler<MilestoneShapeEventArgs> MilestoneTextChanged;

        /// <summary>Raises the <see cref="E:MilestoneTextChanged"/> event.</summary>
        /// <param name="e">The <see cref="MilestoneShapeEventArgs"/> instance containing the event data.</param>
        protected void OnMilestoneTextChanged(MilestoneShapeEventArgs e)
        {
            // A null check keeps the event from throwing when nobody is subscribed.
            if (MilestoneTextChanged != null)
            {
                MilestoneTextChanged(this, e);
            }
        }

        /// <summary>Add an milestone at collection.</summary>
        /// <param name="milestone">Milestone element.</param>
        public void AddMilestone(Milestone milestone)
        {
            // The index comes from the participant's own milestone list, so the shape list mirrors
            // the model's order. A milestone not in that list is ignored and no shape is made.
            int index = _bpmnElement.Milestones.IndexOf(milestone);
            if (index >= 0)
            {
                MilestoneShape milestoneShape = new MilestoneShape(milestone);
                InsertMilestone(index, milestoneShape);
                // A milestone changes the pool's width, so the width is reloaded from the model,
                // as AddLane does with height.
                Width = _bpmnElement.GraphicalProperties.Width;
            }
        }

        /// <summary>Gets milestone by point.</summary>
        /// <param name="point">Location point.</param>
        /// <returns>Milestone shape.</returns>
        public MilestoneShape GetMilestoneForResize(PointF point)
        {
            MilestoneShape milestone = null;
            foreach (MilestoneShape milestoneShape in _milestones)
            {
                // A 15-wide strip just right of the milestone's right edge. For example, a
                // milestone at X 200 with Width 100 is picked for points from x 300 up to, but not
                // including, 315.
                RectangleF rect = new RectangleF(milestoneShape.X + milestoneShape.Width, milestoneShape.Y, 15, milestoneShape.Height);
                if (rect.Contains(point))
                {
                    milestone = milestoneShape;
                    break;
                }
            }

            return milestone;
        }

        /// <summary>Gets milestone denfirition from label.</summary>
        /// <param name="point">Location point.</param>
        /// <returns>Milestone shape.</returns>
        public MilestoneShape GetMilestoneFromLabel(PointF point)
        {
            foreach (MilestoneShape milestone in _milestones)
            {
                // The hit area is the milestone's top strip, 30 units high, across its full width.
                RectangleF rect = new RectangleF(milestone.X, milestone.Y, milestone.Width, 30);
                if (rect.Contains(point))
                {
                    return milestone;
                }
            }

            return null;
        }

        /// <summary>Gets milestone denfirition from point.</summary>
        /// <param name="point">Location point.</param>
        /// <returns>Milestone shape.</returns>
        public MilestoneShape GetMilestoneFromPoint(PointF point)
        {
            foreach (MilestoneShape milestone in _milestones)
            {
                // Uses the milestone's whole Rectangle, and the first milestone in list order that
                // contains the point wins.
                if (milestone.Rectangle.Contains(point))
                {
                    return milestone;
                }
            }

            return null;
        }

        /// <summary>Gets the milestone shapte from the shape collection.</summary>
        /// <param name="milestoneId">The milestone shape Id</param>
        /// <returns>The shape founded.</returns>
        public MilestoneShape GetMilestoneShape(Guid milestoneId)
        {
            foreach (MilestoneShape milestone in _milestones)
            {
                // Returns the first milestone whose model Id matches, or null.
                if (milestone.BpmnElement.Id.CompareTo(milestoneId) == 0)
                {
                    return milestone;
                }
            }

            return null;
        }

        /// <summary>Remove an milestone at collection.</summary>
        /// <param name="milestone">Milestone element.</param>
        public void RemoveMilestone(Milestone milestone)
        {
            MilestoneShape milestoneShape = GetMilestoneShape(milestone.Id);
            if (milestoneShape != null)
            {
                // Unlinks container and handler before removing the shape from the list.
                milestoneShape.PoolContainer = null;
                milestoneShape.TextChanged -= OnMilestoneTextChanged;
                _milestones.Remove(milestoneShape);

                // Milestones are refreshed before lanes, the reverse of RemoveLane. The width is
                // then reloaded from the model.
                UpdateMilestones();
                UpdateLanes();
                Width = BpmnElement.GraphicalProperties.Width;
            }
        }

        /// <summary>Update the milestone properties on Milestone collection.</summary>
        /// <param name="milestone">Milestone element.</param>
        public void UpdateMilestoneProperties(Milestone milestone)
        {
            MilestoneShape milestoneShape = GetMilestoneShape(milestone.Id);
            if (milestoneShape != null)
            {
                // Unsubscribes during the refresh so setting Text from the model does not raise
                // MilestoneTextChanged.
                milestoneShape.TextChanged -= OnMilestoneTextChanged;

                milestoneShape.Text = milestone.DisplayName;
                milestoneShape.Location = milestone.GraphicalProperties.Location;
                milestoneShape.UpdateMinimumSize();
                // The minimum is refreshed before Size, as for lanes.
                milestoneShape.Size = milestone.GraphicalProperties.Size;

                milestoneShape.TextChanged += OnMilestoneTextChanged;
            }
        }

        /// <summary>Update Milestones</summary>
        public void UpdateMilestones()
        {
            if (_milestones.Count > 0)
            {
                // Sorting uses MilestoneShapeComparer. GetMinimumSize reads the last milestone in
                // this order.
                _milestones.Sort(new MilestoneShapeComparer());
                foreach (MilestoneShape milestoneShape in _milestones)
                {
                    UpdateMilestoneProperties((Milestone)milestoneShape.BpmnElement);
                }

                // Skipped entirely when there are no milestones.
                UpdateMinimumSize();
            }
        }

        /// <summary>Insert a milestone at shape collection.</summary>
        /// <param name="index">Milestone index.</param>
        /// <param name="milestoneShape">Milestone shape.</param>
        private void InsertMilestone(int index, MilestoneShape milestoneShape)
        {
            // The pool becomes the milestone's container and hears its text changes.
            // RemoveMilestone undoes both.
            milestoneShape.PoolContainer = this;
            milestoneShape.TextChanged += OnMilestoneTextChanged;

            _milestones.Insert(index, milestoneShape);
        }
        #endregion

        #region ParticipantShape Methods

        /// <summary>Gets the background path.</summary>
        /// <returns>The background path.</returns>
        protected override GraphicsPath GetBackgroundPath()
        {
            // With milestones, the fill outline bulges out on the right into a point 15 units wide
            // and high; otherwise the base background is used.
            if (_milestones.Count > 0)
            {
                float sharp = 15;
                GraphicsPath backgroundPath = new GraphicsPath();

                backgroundPath.AddLine(Width, 0, 0, 0);
                backgroundPath.AddLine(0, 0, 0, Height);
                backgroundPath.AddLine(0, Height, Width, Height);
                backgroundPath.AddLine(Width, Height, Width, 30);
                // For Width 600 the right edge runs up to (600, 30), out to the point (615, 15),
                // and back to (600, 0), matching the lines Render draws.
                backgroundPath.AddLine(Width, 30, Width + sharp, sharp);
                backgroundPath.AddLine(Width + sharp, sharp, Width, 0);

                return backgroundPath;
            }
            else
            {
                return base.GetBackgroundPath();
            }
        }


        /// <summary>Gets minimum size.</summary>
        /// <returns>Minimum size.</returns>
        protected virtual SizeF GetMinimumSize()
        {
            SizeF minimumSize;
            // With zero or one lane the floor is 250 by 50.
            if (_lanes.Count <= 1)
            {
                minimumSize = new SizeF(250, 50);
            }
            else
            {
                LaneShape laneShape = _lanes[_lanes.Count - 1];
                // With more lanes the minimum height is the last lane's Y plus that lane's minimum
                // height. For example, a last lane at Y 200 with minimum height 60 gives 260.
                minimumSize = new SizeF(250, laneShape.Y + laneShape.MinimumSize.Height);
            }

            // Only when there is more than one milestone does the last milestone's X plus minimum
            // width replace the 250 width floor.
            if (_milestones.Count > 1)
            {
                MilestoneShape milestoneShape = _milestones[_milestones.Count - 1];
                minimumSize.Width = milestoneShape.X + milestoneShape.MinimumSize.Width;
            }

            //Setting minimum size for pool child
            if (_bpmnElement != null && _bpmnElement.Process.GraphicalElements.Count > 0)
            {
                // The pool's model location is subtracted below, so the following checks compare
                // absolute element edges against the pool's far edges.
                PointF location = _bpmnElement.GraphicalProperties.Location;

                foreach (GraphicalElementBase graphicalElement in _bpmnElement.Process.GraphicalElements)
                {
                    //Determinate if the element is a connecting object
                    IConnectingObject connectingObjectElement = graphicalElement as IConnectingObject;
                    if (connectingObjectElement != null)
                    {
                        // Connecting objects are checked by their first point only, with a 2-unit
                        // margin, not by all their points.
                        if (connectingObjectElement.Points.Count > 0)
                        {
                            // For example, a pool at X 100 with minimum width 250 reaches x 350. A
                            // first point at x 400 fails 350 < 402 the other way round, so the
                            // width grows to 302.
                            if (location.X + minimumSize.Width < connectingObjectElement.Points[0].X + 2)
                            {
                                minimumSize.Width = connectingObjectElement.Points[0].X + 2 - location.X;
                            }
                        }
                        if (connectingObjectElement.Points.Count > 0)
                        {
                            if (location.Y + minimumSize.Height < connectingObjectElement.Points[0].Y + 2)
                            {
                                minimumSize.Height = connectingObjectElement.Points[0].Y + 2 - location.Y;
                            }
                        }
                    }
                    else
                    {

                        // Other elements must fit with a 2-unit margin past their right and bottom
                        // edges. An element with Right 500 in a pool at X 100 forces a minimum
                        // width of at least 402.
                        if (location.X + minimumSize.Width < graphicalElement.GraphicalProperties.Right + 2)
                        {
                            minimumSize.Width = graphicalElement.GraphicalProperties.Right + 2 - location.X;
                        }

                        if (location.Y + minimumSize.Height < graphicalElement.GraphicalProperties.Bottom + 2)
                        {
                            minimumSize.Height = graphicalElement.GraphicalProperties.Bottom + 2 - location.Y;
                        }
                    }
                }
            }

            return minimumSize;
        }

        /// <summary>Create handles.</summary>
        protected override void CreateHandles()
        {
            // A movable pool uses the base handles; a fixed pool gets only handles that grow it to
            // the right and down.
            if (AllowMove)
            {
                base.CreateHandles();
                return;
            }

            // Without a container there is no render to take the zoom from, so no handles are
            // built.
            if (Container == null)
            {
                return;
            }

            SetHandles(new Handles());
            IRender render = RenderFromContainer();

            // The shared default handle path is cloned before it is transformed, so it is not
            // changed. It is then scaled by the zoom so handles keep a constant on-screen size.
            GraphicsPath handlePathOriginal = (GraphicsPath)Crainiate.ERM4.Component.Instance.DefaultHandlePath.Clone();
            using (Matrix matrixHandlePath = new Matrix())
            {
                matrixHandlePath.Scale(render.ZoomFactor, render.ZoomFactor);
                handlePathOriginal.Transform(matrixHandlePath);
                RectangleF bound = handlePathOriginal.GetBounds();
                // Half the scaled handle size, used to centre handles on edge midpoints. A scaled
                // 12 by 12 handle gives an offset of 6.
                RectangleF smallBound = new RectangleF(0, 0, bound.Width / 2, bound.Height / 2);
                float space = 1 * render.ZoomFactor;
                GraphicsPath handlePath = (GraphicsPath)handlePathOriginal.Clone();

                // Se crean los handles
                handlePath = (GraphicsPath)handlePathOriginal.Clone();
                matrixHandlePath.Reset();
                // The bottom-right handle sits just outside the corner, pushed out by one
                // zoom-scaled unit of space.
                matrixHandlePath.Translate(TransformRectangle.Width + space, TransformRectangle.Height + space);
                handlePath.Transform(matrixHandlePath);
                Handles.Add(new Handle(handlePath, HandleType.BottomRight));

                // OnConfigureElement sets KeepAspect to false, so configured pools also get the
                // Right and Bottom handles.
                if (!KeepAspect)
                {
                    handlePath = (GraphicsPath)handlePathOriginal.Clone();
                    matrixHandlePath.Reset();
                    // For Height 300 and a 6-unit half size, the Right handle's top is at y 144,
                    // centring it on the right edge.
                    matrixHandlePath.Translate(TransformRectangle.Width + space, (TransformRectangle.Height / 2) - smallBound.Height);
                    handlePath.Transform(matrixHandlePath);
                    Handles.Add(new Handle(handlePath, HandleType.Right));

                    handlePath = (GraphicsPath)handlePathOriginal.Clone();
                    matrixHandlePath.Reset();
                    matrixHandlePath.Translate((TransformRectangle.Width / 2) - smallBound.Width, TransformRectangle.Height + space);
                    handlePath.Transform(matrixHandlePath);
                    Handles.Add(new Handle(handlePath, HandleType.Bottom));
                }

                // The rotate handle is centred in the shape and is only added when rotation is
                // allowed.
                if (AllowRotate)
                {
                    handlePath = (GraphicsPath)handlePathOriginal.Clone();
                    matrixHandlePath.Reset();
                    matrixHandlePath.Translate((TransformRectangle.Width / 2) - smallBound.Width, (TransformRectangle.Height / 2) - smallBound.Height);
                    handlePath.Transform(matrixHandlePath);
                    Handles.Add(new Handle(handlePath, HandleType.Rotate));
                }
            }
        }

        /// <summary>Called when the element has finished configuring.</summary>
        protected override void OnConfigureElement()
        {
            // The collection marker starts at bottom centre. SetUpMarkers later raises it by its
            // own height and sets its visibility.
            _collectionMarker.Location = new PointF(Width / 2, Height);
            Markers.Add(_collectionMarker);

            // The base configuration runs after the marker is added. KeepAspect and BorderWidth
            // are set after it, so they replace anything the base set.
            base.OnConfigureElement();
            KeepAspect = false;
            BorderWidth = 1;
            Participant participant = BpmnElement as Participant;
            if (participant != null)
            {
                ////Text
                if (participant.DisplayName != null)
                {
                    Text = participant.DisplayName;
                }

                // The index keeps counting across lane sets, so lanes from every set go into one
                // flat list in model order.
                int i = 0;
                ////Load lane collection
                foreach (LaneSet laneSet in participant.Process.LaneSets)
                {
                    foreach (Lane lane in laneSet.Lanes)
                    {
                        LaneShape laneShape = new LaneShape(lane);
                        InsertLane(i, laneShape);
                        i = i + 1;
                    }
                }

                ////Load milestone collection
                for (int index = 0; index < participant.Milestones.Count; index++)
                {
                    // Milestones are inserted at their position in the participant's list,
                    // matching AddMilestone.
                    Milestone milestone = participant.Milestones[index];
                    MilestoneShape milestoneShape = new MilestoneShape(milestone);
                    InsertMilestone(index, milestoneShape);
                }
            }

            //Ports

            float i2 = 10;
            // Adds 35 ports down the left side, keyed "5" to "39". The offset starts at 10 and
            // steps by 2.5 but skips 50: 10, 12.5 … 47.5, then 52.5 … 97.5.
            for (int a = 5; a < 40; a++)
            {
                this.Ports.Add(a.ToString(), CreatePort(PortOrientation.Left, i2));
                i2 = i2 + (float)2.5;
                // An exact float comparison works here because multiples of 2.5 from 10 are
                // represented exactly.
                if (i2 == 50)
                    i2 = i2 + (float)2.5;
            }
            // The offset restarts at 10 for 35 right-side ports keyed "40" to "74", using the same
            // spacing and the same skip of 50.
            i2 = 10;
            for (int a = 40; a < 75; a++)
            {
                this.Ports.Add(a.ToString(), CreatePort(PortOrientation.Right, i2));
                i2 = i2 + (float)2.5;
                if (i2 == 50)
                    i2 = i2 + (float)2.5;
            }
        }

        /// <summary>Raises the <see cref="E:SizeChanged"/> event.</summary>
        /// <param name="rect">The newly assigned value of Size.</param>
        protected override void OnSizeChanged(RectangleF rect)
        {
            // After any resize, lanes and milestones are refreshed from the model and re-sorted,
            // and the minimum is recomputed.
            base.OnSizeChanged(rect);
            UpdateLanes();
            UpdateMilestones();
        }

        /// <summary>Renders the element.</summary>
        /// <param name="graphics">The <see cref="System.Drawing.Graphics"/> to render with.</param>
        /// <param name="render">The <see cref="IRender"/> settings.</param>
        protected override void Render(System.Drawing.Graphics graphics, IRender render)
        {
            // Children are drawn over the pool's background, the name over them, and the right
            // edge closure last.
            base.Render(graphics, render);

            this.RenderLanes(graphics, render);
            this.RenderMilestones(graphics, render);
            this.RenderText(graphics, render);

            Color borderColor = ShapeUtil.GetEnabledApplicableColor(BorderColor, IsEnabled);
            using (Pen pen = new Pen(borderColor, this.BorderWidth))
            {
                // Draws the open top of the right edge that GetPath leaves out: a point out to
                // Width plus 15 when there are milestones, else a straight line.
                if (_milestones.Count > 0)
                {
                    float sharp = 15;
                    graphics.DrawLine(pen, Width, 30, Width + sharp, sharp); // Line inclined milestone.
                    graphics.DrawLine(pen, Width + sharp, sharp, Width, 0);
                }
                else
                {
                    //Line top.
                    graphics.DrawLine(pen, Width, 30, Width, 0);
                }
            }
        }

        /// <summary>Renders the lanes.</summary>
        /// <param name="graphics">The <see cref="System.Drawing.Graphics"/> to render with.</param>
        /// <param name="render">The <see cref="IRender"/> settings.</param>
        protected virtual void RenderLanes(Graphics graphics, IRender render)
        {
            foreach (LaneShape laneShape in _lanes)
            {
                // Each child draws in its own coordinates. The transform is moved to the child's
                // origin and then restored, so later children are not offset.
                Matrix matrixOriginal = graphics.Transform.Clone();
                graphics.TranslateTransform(laneShape.X, laneShape.Y);
                laneShape.InternalRender(graphics, render);
                graphics.Transform = matrixOriginal;
            }
        }

        /// <summary>Renders the Milestones.</summary>
        /// <param name="graphics">The <see cref="System.Drawing.Graphics"/> to render with.</param>
        /// <param name="render">The <see cref="IRender"/> settings.</param>
        protected virtual void RenderMilestones(Graphics graphics, IRender render)
        {
            if (_milestones.Count > 0)
            {
                foreach (MilestoneShape milestoneShape in _milestones)
                {
                    // Same save, translate, render and restore cycle as for lanes.
                    Matrix matrixOriginal = graphics.Transform.Clone();
                    graphics.TranslateTransform(milestoneShape.X, milestoneShape.Y);
                    milestoneShape.InternalRender(graphics, render);
                    graphics.Transform = matrixOriginal;
                }
            }
        }

        /// <summary>Renders the text.</summary>
        /// <param name="graphics">The <see cref="System.Drawing.Graphics"/> to render with.</param>
        /// <param name="render">The <see cref="IRender"/> settings.</param>
        protected virtual void RenderText(Graphics graphics, IRender render)
        {
            // The name is drawn as text rotated 270 degrees into the 50-wide header band, so it
            // reads upward along the pool's left side.
            Color foreColor = ShapeUtil.GetEnabledApplicableColor(Label.Color, IsEnabled);
            using (Brush brush = new System.Drawing.SolidBrush(foreColor))
            {
                StringFormat drawFormat = new StringFormat();
                drawFormat.Alignment = StringAlignment.Center;
                drawFormat.LineAlignment = StringAlignment.Center;

                // The text box is laid out as Height by 50 before rotation, so after rotation it
                // fills the 50 by Height header.
                RectangleF rectText = new RectangleF(0f, 0f, Height, 50);
                // Centres are computed in device space, from the current transform offset plus
                // half the box scaled by ScaleFactor, because the transforms below are appended
                // after the current one.
                PointF locationTranslatePoint = new PointF(graphics.Transform.OffsetX + ((rectText.Width * render.ScaleFactor) / 2), graphics.Transform.OffsetY + ((rectText.Height * render.ScaleFactor) / 2));
                PointF locationRotatePoint = new PointF(graphics.Transform.OffsetX + ((rectText.Height * render.ScaleFactor) / 2), graphics.Transform.OffsetY + ((rectText.Width * render.ScaleFactor) / 2));

                Matrix matrixOriginal = graphics.Transform.Clone();

                // Moves the box centre to the origin, rotates, then moves it to the swapped
                // centre. With Height 400, scale 1 and no offset, centre (200, 25) ends at (25,
                // 200), giving a 50 by 400 column.
                graphics.TranslateTransform(-locationTranslatePoint.X, -locationTranslatePoint.Y, MatrixOrder.Append);
                graphics.RotateTransform(270, MatrixOrder.Append);
                graphics.TranslateTransform(locationRotatePoint.X, locationRotatePoint.Y, MatrixOrder.Append);

                graphics.DrawString(Label.Text, Label.Font, brush, rectText, drawFormat);

                // Restores the saved transform so the border lines drawn after this are not
                // rotated.
                graphics.Transform = matrixOriginal;
            }
        }

        /// <summary>Called when to update the path.</summary>
        protected override void UpdatePath()
        {
            // The drawn path is always rebuilt from GetPath, so it follows the current Width and
            // Height.
            this.SetPath(this.GetPath());
        }

        /// <summary>Validate if the element is valid to set as BpmnElement</summary>
        /// <param name="bpnmElementType">The BPMN element</param>
        /// <returns>True if the element is valid otherwise false</returns>
        protected override bool ValidateBpmnElementType(ElementDescriptor bpnmElementType)
        {
            // Only the Participant (pool) type is accepted for this shape.
            if (bpnmElementType.Type == PrireNor.PM.BusinessEntities.BPMN20.ElementType.Participant)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Participant Markers

        /// <summary>
        /// Adjust the shapes participant with the markers
        /// </summary>
        public override void SetUpMarkers()
        {
            base.SetUpMarkers();

            bool isMultiInstance = false;

            // A missing multiplicity, or a maximum of 1 or less, counts as a single instance and
            // hides the marker.
            if (this._bpmnElement.ParticipantMultiplicity != null && this._bpmnElement.ParticipantMultiplicity.Maximum > 1)
            {
                isMultiInstance = true;
            }

            // Places the marker at bottom centre, raised by its own height. For a 600 by 300 pool
            // with a 10-high marker it sits at (300, 290).
            this._collectionMarker.Location = new PointF(this.Width / 2, this.Height - this._collectionMarker.Height);
            this._collectionMarker.Visible = isMultiInstance;
        }
        #endregion

        #region Event Hanlders

        /// <summary>Called when the label is invalidated.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnLabelInvalid(object sender, System.EventArgs e)
        {
            // A label invalidation is reported as the pool's own text change.
            OnTextChanged();
        }

        /// <summary>Called when the lane's text changes.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnLaneTextChanged(object sender, System.EventArgs e)
        {
            // Lane TextChanged subscriptions bind to this object-sender overload. It wraps the
            // lane in LaneShapeEventArgs, and senders that are not lanes are ignored.
            LaneShape laneShape = sender as LaneShape;
            if (laneShape != null)
            {
                OnLaneTextChanged(new LaneShapeEventArgs(laneShape));
            }
        }

        /// <summary>Called when the milestone's text changes.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnMilestoneTextChanged(object sender, System.EventArgs e)
        {
            // Wraps the sending milestone for MilestoneTextChanged; senders that are not
            // milestones are ignored.
            MilestoneShape milestoneShape = sender as MilestoneShape;
            if (milestoneShape != null)
            {
                OnMilestoneTextChanged(new MilestoneShapeEventArgs(milestoneShape));
            }
        }

        #endregion

        #region Serializable implementation

        /// <summary>Gets the object data.</summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adds no data of its own to what the base writes.
            base.GetObjectData(info, context);
        }

        #endregion

        #region ICloneable Members

        /// <summary>Clone the shape</summary>
        /// <returns>A cloned shape.</returns>
        public override object Clone()
        {
            // Cloning goes through the copy constructor, so lanes and milestones are cloned too,
            // not shared.
            return new ParticipantShape(this);
        }
        #endregion

        #region ILabelContainer Members

        /// <summary>Gets lable location.</summary>
        /// <returns>Location.</returns>
        public override PointF GetLabelLocation()
        {
            // The label box sits 1 unit inside the header band's top-left corner.
            return new PointF(1, 1);
        }

        /// <summary>Gets lable size.</summary>
        /// <returns>Size.</returns>
        public override SizeF GetLabelSize()
        {
            // 48 wide leaves 1 unit on each side of the 50-wide header. A 300-high pool gets a 48
            // by 298 label box.
            return new SizeF(48, Height - 2);
        }
        #endregion

        #region Dispose Pattern implementation

        /// <summary>Called when [dispose].</summary>
        public override void Dispose()
        {
            // The base is disposed first, then each child shape and the marker. The lists are
            // cleared and nulled after their members are disposed.
            base.Dispose();

            _bpmnElement = null;

            // Null checks let Dispose run again without throwing, since the lists are set to null
            // the first time.
            if (_lanes != null)
            {
                foreach (LaneShape laneShape in _lanes)
                {
                    laneShape.Dispose();
                }

                _lanes.Clear();
                _lanes = null;
            }

            if (_milestones != null)
            {
                foreach (MilestoneShape milestoneShape in _milestones)
                {
                    milestoneShape.Dispose();
                }

                _milestones.Clear();
                _milestones = null;
            }

            if (_collectionMarker != null)
            {
                // The marker was added to Markers in OnConfigureElement and is disposed here and
                // dropped from the field.
                this._collectionMarker.Dispose();
                this._collectionMarker = null;
            }
        }
        #endregion

        #region Fields

        /// <summary>The BPMN element</summary>
        private Participant _bpmnElement;

        /// <summary>The lane's collection.</summary>
        private List<LaneShape> _lanes = new List<LaneShape>();

        /// <summary>The milestone's collection.</summary>
        private List<MilestoneShape> _milestones = new List<MilestoneShape>();

        /// <summary>The Pool participant marker.</summary>
        private CollectionMarker _collectionMarker = new CollectionMarker();
        #endregion
    }
}
