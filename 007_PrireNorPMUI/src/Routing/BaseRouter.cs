/*
 * Shared base for routers whose routes are lists of horizontal and vertical segments; subclasses
 * implement CalculateRoute, and the protected helpers reshape the route list in place. Setting
 * Line also copies the line's container and its start and end origins, so Line must be set before
 * any shape or line lookup gives results. The padding (13 by 13 unless given) grows each shape's
 * hit box in GetShapeFromPoint. VerifySolutionPoints and VerifySolutionLines insert detour corners
 * around shapes, RefineSolution folds staircase corners into one when the shortcut is clear, and
 * RefinePoints drops aligned middle points. Both shape tests skip group and pool shapes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Crainiate.ERM4;

namespace PrireNor.PM.UI.Routing
{
	/// <summary>
	/// This abstract class provides the basic functionality for implementations of the IRouter interface.
	/// </summary>
	public abstract class BaseRouter : IRouter
    {
		#region Private Fields

		/// <summary>
		/// Set to true by both constructors.
		/// </summary>
		private bool avoidShapes;
		private IContainer container;
		private Crainiate.ERM4.Line _line;
		/// <summary>
		/// Margin added on each side of a shape in point tests and to detour offsets; the Padding
		/// setter keeps both parts at 1 or more.
		/// </summary>
		private PointF padding;
		/// <summary>
		/// Route points in order; the helpers insert and remove points in this list in place, and
		/// Solution returns this same list.
		/// </summary>
		private List<PointF> solution;

		#endregion

		#region Protected Fields

		/// <summary>
		/// Copied from Line by its setter; GetShapeFromPoint uses their shapes to skip the route's
		/// own end shapes.
		/// </summary>
		protected Origin StartOrigin;
		protected Origin EndOrigin;
		protected PointDirection StartDirection;
		protected PointDirection EndDirection;

		#endregion

		#region Constructors & Destructors

		/// <summary>
		/// Uses a padding of 13 on both axes.
		/// </summary>
		protected BaseRouter(Crainiate.ERM4.Line line) : this(line, new PointF(13f, 13f))
		{
		}

		protected BaseRouter(Crainiate.ERM4.Line line, PointF padding)
		{
			// Line is assigned before Padding, so if the padding is rejected the constructor
			// throws after the line fields are set.
			AvoidShapes = true;
			this.Line = line;
			this.Padding = padding;
			solution = new List<PointF>();
		}

		#endregion

		#region Public Methods

		public bool AvoidShapes
		{
			get { return avoidShapes; }
			set { avoidShapes = value; }
		}

		public IContainer Container
		{
			get { return container; }
			set { container = value; }
		}

		public Crainiate.ERM4.Line Line
		{
			get
			{
				return _line;
			}
			set
			{
				_line = value;

				if (_line != null)
				{
					// Lookups search the line's own container; this replaces any Container
					// assigned earlier.
					Container = _line.Container;
					StartOrigin = _line.Start;
					EndOrigin = _line.End;
				}
				else
				{
					// With no container, the shape and line lookups find nothing and return empty
					// results.
					Container = null;
					StartOrigin = null;
					EndOrigin = null;
				}
			}
		}


		public PointF Padding
		{
			get { return padding; }
			set
			{
				// For example, (0.5, 13) throws, while (1, 1) is accepted.
				if (value.X < 1f || value.Y < 1f)
				{
					throw new Exception("Invalid value for the Padding property of the CRouter class." + Environment.NewLine + "The X and Y values must be 1 or greater.");
				}
				padding = value;
			}
		}

		/// <summary>
		/// Returns the live list, so changes made by the caller change the route.
		/// </summary>
		public List<PointF> Solution
		{
			get { return solution; }
		}

		public ArrayList SolutionArray
		{
			// Builds a new ArrayList on each call; PointF is a struct, so editing the copy leaves
			// the route unchanged.
			get { return new ArrayList(solution); }
		}

		public abstract bool CalculateRoute(); 

		#endregion

		#region Protected Methods

		/// <summary>
		/// Replaces the three points at index, index+1 and index+2 with the single corner newPoint.
		/// This happens only when newPoint lies outside every padded shape and neither new segment,
		/// from the point before it or to the point at index+3, fully crosses a shape. For example,
		/// [A,B,C,D,E] with index 1 becomes [A,P,E]. Returns true when the list changed, which
		/// makes it two points shorter.
		/// </summary>
		protected bool ChangeCorner(int index, PointF newPoint)
		{
			Shape shape = GetShapeFromPoint(newPoint.X, newPoint.Y);
			if (shape == null)
			{
				// Needs a point before index and one at index+3; for example, with 5 points only
				// index 1 passes.
				if (index - 1 < 0 || index + 3 > solution.Count - 1)
					return false;

				PointF prevPoint = solution[index - 1];
				PointF nextPoint = solution[index + 3];

				Shape[] prevIntersected = GetIntersectedShapes(prevPoint, newPoint);
				Shape[] nextIntersected = GetIntersectedShapes(newPoint, nextPoint);

				if (prevIntersected.Length == 0 && nextIntersected.Length == 0)
				{
					// Each removal shifts the later points down, so removing three times at the
					// same index takes out three consecutive points.
					solution.RemoveAt(index);
					solution.RemoveAt(index);
					solution.RemoveAt(index);
					solution.Insert(index, newPoint);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Handles only horizontal or vertical segments and reports a shape only when the segment
		/// spans it fully, in either direction. For example, y=50 from x=0 to 200 crosses a shape
		/// at X=50, W=40, Y=30, H=40, but a segment ending at x=70 inside that shape does not. No
		/// padding is applied, and diagonal segments never report a shape.
		/// </summary>
		protected Shape[] GetIntersectedShapes(PointF startPoint, PointF endPoint)
		{
			ArrayList list = new ArrayList();
			if (container != null)
			{
				foreach (Shape shape in container.Shapes.Values)
				{
					if (!(shape is IRoutingGroup) && !(shape is IRoutingPool))
					{
						if (startPoint.Y == endPoint.Y && startPoint.Y >= shape.Y && startPoint.Y <= shape.Y + shape.Height)
						{
							// The line is horizontal so check for X overlap 
							if ((startPoint.X <= shape.X && endPoint.X >= shape.X + shape.Width) ||
                               (endPoint.X <= shape.X && startPoint.X >= shape.X + shape.Width))
							{
								list.Add(shape);
							}
						}
						else if (startPoint.X == endPoint.X && startPoint.X >= shape.X && startPoint.X <= shape.X + shape.Width)
						{
							// The line is vertical so check for Y overlap
							if ((startPoint.Y <= shape.Y && endPoint.Y >= shape.Y + shape.Height ) ||
                               (endPoint.Y <= shape.Y && startPoint.Y >= shape.Y + shape.Height))
							{
								list.Add(shape);
							}
						}
					}
				}
			}
			// Empty when there is no container or no shape is crossed.
			return (Shape[])list.ToArray(typeof(Shape));
		}

		/// <summary>
		/// Collects lines that start at the element when outputLines is set and lines that end
		/// there when inputLines is set; a line that starts and ends on the element is added twice
		/// when both flags are true.
		/// </summary>
		protected Crainiate.ERM4.Line[] GetLines(Element element, bool outputLines, bool inputLines)
		{
			List<Crainiate.ERM4.Line> list = new List<Crainiate.ERM4.Line>();
			if (Container != null)
			{
				foreach (Crainiate.ERM4.Line line in Container.Lines.Values)
				{
					if (outputLines && line.Start.DockedElement == element)
					{
						list.Add(line);
					}
					if (inputLines && line.End.DockedElement == element)
					{
						list.Add(line);
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Matches only lines running from startElement to endElement, not the reverse direction.
		/// </summary>
		protected Crainiate.ERM4.Line[] GetLines(Element startElement, Element endElement)
		{
			List<Crainiate.ERM4.Line> list = new List<Crainiate.ERM4.Line>();
			if (Container != null)
			{
				foreach (Crainiate.ERM4.Line line in Container.Lines.Values)
				{
					if (line.Start.DockedElement == startElement && line.End.DockedElement == endElement)
					{
						list.Add(line);
					}
				}
			}
			return list.ToArray();
		}



		/// <summary>
		/// Skips the shapes at the route's start and end, so the route may begin and end on them.
		/// </summary>
		protected Shape GetShapeFromPoint(float x, float y)
		{
			return GetShapeFromPoint(x, y, true);
		}

		/// <summary>
		/// Returns the first shape, in the container's enumeration order, whose rectangle grown by
		/// padding on every side contains the point, edges included. For example, with padding 13,
		/// a shape at X=100 with W=50 covers x from 87 to 163.
		/// </summary>
		protected Shape GetShapeFromPoint(float x, float y, bool ignoreOriginShapes)
		{
			bool include;
			if (container != null)
			{
				foreach (Shape shape in container.Shapes.Values)
				{
					include = true;

					if (ignoreOriginShapes)
					{
						// && binds tighter than ||, so each origin is checked only when it is not
						// null.
						if (StartOrigin != null && shape == StartOrigin.Shape || EndOrigin != null && shape == EndOrigin.Shape)
						{
							include = false;
						}
					}
					
					if (shape is IRoutingGroup || shape is IRoutingPool)
					{
						include = false;
					}
					
					if (include && x >= shape.X - padding.X && x <= shape.X + shape.Width + padding.X && y >= shape.Y - padding.Y && y <= shape.Y + shape.Height + padding.Y)
					{
						return shape;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Provides post-refinement of a solution to improve quality and find a better route.  
		/// </summary>
		protected virtual void RefineSolution()
		{
			// Each pass looks at four consecutive segments A to D built from points i-1 to i+3, so
			// the loop needs i+3 < Count. After a successful shortcut, i steps back so the
			// shortened region is checked again.
			int i = 1;
			while (i < solution.Count - 3)
			{
				Line lineA = new Line(solution[i - 1], solution[i]);
				Line lineB = new Line(solution[i], solution[i + 1]);
				Line lineC = new Line(solution[i + 1], solution[i + 2]);
				Line lineD = new Line(solution[i + 2], solution[i + 3]);
				// A and C share a Direction, and so do B and D: a staircase. The points i to i+2
				// become one corner where A's column or row meets D's start. For example,
				// (0,0),(0,10),(20,10),(20,30),(40,30) with a vertical A gives newPoint (0,30) and
				// the route (0,0),(0,30),(40,30).
				if (lineA.Direction == lineC.Direction)
				{
					if (lineB.Direction == lineD.Direction)
					{
						if (lineA.Orientation == EOrientation.Vertical)
						{
							PointF newPoint = new PointF(lineA.Start.X, lineD.Start.Y);
							// Together with the increment at the bottom, the same i is examined
							// again.
							if (ChangeCorner(i, newPoint))
								i--;
						}
						else
						{
							PointF newPoint = new PointF(lineD.Start.X, lineA.Start.Y);
							if (ChangeCorner(i, newPoint))
								i--;
						}
					}
					else if (lineB.Long == lineD.Long)
					{
						if (lineA.Orientation == EOrientation.Vertical)
						{
							PointF newPoint = new PointF(lineA.Start.X, lineD.Start.Y);
							if (ChangeCorner(i, newPoint))
							{
								solution.RemoveAt(i);
								if (solution.Count > i + 1)
								{
									solution.RemoveAt(i);
								}
								i -= 2;
							}
						}
						else
						{
							PointF newPoint = new PointF(lineD.Start.X, lineA.Start.Y);
							if (ChangeCorner(i, newPoint))
							{
								solution.RemoveAt(i);
								if (solution.Count > i + 1)
								{
									solution.RemoveAt(i);
								}
								i -= 2;
							}
						}
					}
					else if (lineD.Long > lineB.Long)
					{
						if (lineA.Orientation == EOrientation.Vertical)
						{
							PointF newPoint = new PointF(lineA.Start.X, lineD.Start.Y);
							if (ChangeCorner(i, newPoint))
							{
								i -= 2;
							}
						}
						else
						{
							PointF newPoint = new PointF(lineD.Start.X, lineA.Start.Y);
							if (ChangeCorner(i, newPoint))
							{
								i -= 2;
							}
						}
					}
					else if (lineB.Long > lineD.Long && i < solution.Count - 4)
					{
						if (lineA.Orientation == EOrientation.Vertical)
						{
							PointF newPoint = new PointF(lineD.End.X, lineB.Start.Y);
							if (ChangeCorner(i + 1, newPoint))
							{
								i -= 2;
							}
						}
						else
						{
							PointF newPoint = new PointF(lineB.Start.X, lineD.End.Y);
							if (ChangeCorner(i + 1, newPoint))
							{
								i -= 2;
							}
						}
					}
				}
				else if (lineB.Direction == lineD.Direction)
				{
					// The corner replaces points i to i+2 and is built from A's start and D's
					// start.
					if (lineA.Long > lineC.Long)
					{
						if (lineA.Orientation == EOrientation.Vertical)
						{
							PointF newPoint = new PointF(lineA.Start.X, lineD.Start.Y);
							if (ChangeCorner(i, newPoint))
							{
								i -= 2;
							}
						}
						else
						{
							PointF newPoint = new PointF(lineD.Start.X, lineA.Start.Y);
							if (ChangeCorner(i, newPoint))
							{
								i -= 2;
							}
						}
					}
					else if (lineC.Long > lineA.Long && i > 1)
					{
						if (lineA.Orientation == EOrientation.Vertical)
						{
							PointF newPoint = new PointF(lineC.Start.X, lineA.Start.Y);
							if (ChangeCorner(i - 1, newPoint))
							{
								i -= 2;
							}
						}
						else
						{
							PointF newPoint = new PointF(lineA.Start.X, lineC.Start.Y);
							if (ChangeCorner(i - 1, newPoint))
							{
								i -= 2;
							}
						}
					}
				}
				// Stepping back can leave i at -1 or 0; resetting it to 1 keeps the point i-1 in
				// range. For example, i=1 with i -= 2 gives -1, which becomes 1.
				if (i > 0)
				{
					i++;
				}
				else
				{
					i = 1;
				}
			}
		}

		/// <summary>
		/// Stores the caller's list itself, so later helpers and Solution work on that list.
		/// </summary>
		protected void SetSolution(List<PointF> solution)
		{
			this.solution = solution;
		}

		/// <summary>
		/// Checks each point in the solution and verifies that it is not contained in any Shape
		/// </summary>
		protected virtual void VerifySolutionPoints()
		{
			// Checks each interior point (index i-1). Count is read on every pass, so points
			// inserted by a detour are checked too.
			for (int i = 2; i < solution.Count; i++)
			{
				PointF currentPoint = solution[i - 1];
				Shape shape = GetShapeFromPoint(currentPoint.X, currentPoint.Y);
				if (shape != null)
				{
					PointF prevPoint = solution[i - 2];
					PointF nextPoint = solution[i];

					float X, Y;

					// When the incoming segment is horizontal, X comes from the side the previous
					// point lies on and Y from the side facing the next point. For example, with a
					// shape at X=100, Y=100, W=50, H=40 and padding 13, prev.X=50 gives X=86 and
					// next.Y=200 gives Y=154.
					if (prevPoint.Y == currentPoint.Y)
					{
						X = prevPoint.X <= shape.X ? shape.X - Padding.X - 1 : shape.X + shape.Width + Padding.X + 1;
						Y = nextPoint.Y <= shape.Y ? shape.Y - Padding.Y - 1 : shape.Y + shape.Height + Padding.Y + 1;
					}
					else
					{
						X = nextPoint.X <= shape.X ? shape.X - Padding.X - 1 : shape.X + shape.Width + Padding.X + 1;
						Y = prevPoint.Y <= shape.Y ? shape.Y - Padding.Y - 1 : shape.Y + shape.Height + Padding.Y + 1;
					}

					// The point is left as it is unless the outer corner and both connecting
					// corners are clear of shapes.
					if (GetShapeFromPoint(X, Y) == null)
					{
						if (prevPoint.Y == currentPoint.Y)
						{
							if (GetShapeFromPoint(nextPoint.X, Y) == null && GetShapeFromPoint(X, prevPoint.Y) == null)
							{
								// The inserts run in reverse at one index, so the final order is
								// (X,prev.Y), (X,Y), (next.X,Y): along the incoming row, around
								// the shape, then over to the next point's column.
								solution.RemoveAt(i - 1);
								solution.Insert(i - 1, new PointF(nextPoint.X, Y));
								solution.Insert(i - 1, new PointF(X, Y));
								solution.Insert(i - 1, new PointF(X, prevPoint.Y));
							}
						}
						else
						{
							if (GetShapeFromPoint(X, nextPoint.Y) == null && GetShapeFromPoint(prevPoint.X, Y) == null)
							{
								// For a vertical incoming segment, the order becomes (prev.X,Y),
								// (X,Y), (X,next.Y).
								solution.RemoveAt(i - 1);
								solution.Insert(i - 1, new PointF(X, nextPoint.Y));
								solution.Insert(i - 1, new PointF(X, Y));
								solution.Insert(i - 1, new PointF(prevPoint.X, Y));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Verifies that the solutions lines do not intersect any shapes.  If an intersection is found the 
		/// route is adjusted to account for the shape.
		/// </summary>
		protected virtual void VerifySolutionLines()
		{
			// For each segment that fully crosses shapes, inserts a four-point detour around the
			// bounding box of those shapes. Count grows with the inserts, so the new segments are
			// checked on later passes.
			for (int i = 1; i < solution.Count; i++)
			{
				PointF point1 = solution[i - 1];
				PointF point2 = solution[i];

				Shape[] shapes = GetIntersectedShapes(point1, point2);
				if (shapes.Length > 0)
				{
					// The box starts from the first crossed shape and grows to cover the rest.
					float minX = 0f;
					float minY = 0f;
					float maxX = 0f;
					float maxY = 0f;
					for (int ii = 0; ii < shapes.Length; ii++)
					{
						Shape shape = shapes[ii];
						if (ii == 0)
						{
							minX = shape.X;
							minY = shape.Y;
							maxX = shape.X + shape.Width;
							maxY = shape.Y + shape.Height;
						}
						else
						{
							if (minX > shape.X)
							{
								minX = shape.X;
							}
							if (minY > shape.Y)
							{
								minY = shape.Y;
							}
							if (maxX < shape.X + shape.Width)
							{
								maxX = shape.X + shape.Width;
							}
							if (maxY < shape.Y + shape.Height)
							{
								maxY = shape.Y + shape.Height;
							}
						}
					}
					PointF startPoint;
					PointF transitionStart;
					PointF transitionEnd;
					PointF endPoint;

					if (point1.X == point2.X)
					{
						// line is vertical
						float longX = ((point1.X - minX) < (maxX - point1.X)) ? minX - Padding.X - 1f : maxX + Padding.X + 1f;

						// The start point sits just before the box in the direction of travel, and
						// the end point just after it.
						startPoint = new PointF(point1.X, ((point1.Y < point2.Y) ? minY - Padding.Y - 1f : maxY + Padding.Y + 1f));
						transitionStart = new PointF(longX, ((point1.Y < point2.Y) ? minY - Padding.Y - 1f : maxY + Padding.Y + 1f));
						transitionEnd = new PointF(longX, ((point1.Y < point2.Y) ? maxY + Padding.Y + 1f : minY - Padding.Y - 1f));
						endPoint = new PointF(point1.X, ((point1.Y < point2.Y) ? maxY + Padding.Y + 1f : minY - Padding.Y - 1f));
					}
					else
					{
						// line is horizontal
						float longY = ((maxY - point1.Y) < (point1.Y - minY)) ? maxY + Padding.Y + 1f : minY - Padding.Y - 1f;

						startPoint = new PointF(((point1.X < point2.X) ? minX - Padding.X - 1f : maxX + Padding.X + 1f), point1.Y);
						transitionStart = new PointF(((point1.X < point2.X) ? minX - Padding.X - 1f : maxX + Padding.X + 1f), longY);
						transitionEnd = new PointF(((point1.X < point2.X) ? maxX + Padding.X + 1f : minX - Padding.X - 1f), longY);
						endPoint = new PointF(((point1.X < point2.X) ? maxX + Padding.X + 1f : minX - Padding.X - 1f), point1.Y);
					}

					// The detour is dropped, leaving the segment as it was, if any of its corners
					// falls in a padded shape or any of its three segments fully crosses a shape.
					bool insert = true;
					if (GetShapeFromPoint(startPoint.X, startPoint.Y) != null ||
						 GetShapeFromPoint(transitionStart.X, transitionStart.Y) != null ||
						 GetShapeFromPoint(transitionEnd.X, transitionEnd.Y) != null ||
						 GetShapeFromPoint(endPoint.X, endPoint.Y) != null)
					{
						insert = false;
					}

					if (GetIntersectedShapes(startPoint, transitionStart).Length > 0 ||
						 GetIntersectedShapes(transitionStart, transitionEnd).Length > 0 ||
						 GetIntersectedShapes(transitionEnd, endPoint).Length > 0)
					{
						insert = false;
					}

					if (insert)
					{
						// The inserts run in reverse at i, so the order becomes point1,
						// startPoint, transitionStart, transitionEnd, endPoint, point2.
						solution.Insert(i, endPoint);
						solution.Insert(i, transitionEnd);
						solution.Insert(i, transitionStart);
						solution.Insert(i, startPoint);
					}
				}
			}
		}
		
		#endregion

		#region Static Methods

		/// <summary>
		/// Picks where a route leaves origin and in which direction. A shape origin leaves from the
		/// middle of the side facing the target. A port origin leaves in the port's orientation,
		/// and a free location leaves from that location. The tests run in the order right, left,
		/// up, and anything else means Down.
		/// </summary>
		protected static PointDirection CreatePointDirection(Origin origin, Origin target)
		{
			PointDirection directionPoint;
			Shape targetShape;

			if (origin.Shape != null)
			{
				// Previous shape so path should originate from the side of the shape

				if (target.Shape != null || target.Port != null)
				{
					// different shapes so routes directly to shape
					targetShape = (target.Shape != null) ? target.Shape : target.Port.Parent as Shape;
					// The port's parent is null here when it is not a Shape; the route then falls
					// back to leaving to the right.
					if (targetShape != null)
					{
						// Right only when the target starts wholly past the origin's right edge;
						// overlapping shapes fall through to the later tests.
						if (targetShape.X > origin.Shape.X + origin.Shape.Width)
						{
							directionPoint = CreatePointDirection(origin.Shape, ERouteDirection.Right);
						}
						else if (targetShape.X + targetShape.Width < origin.Shape.X)
						{
							directionPoint = CreatePointDirection(origin.Shape, ERouteDirection.Left);
						}
						else if (targetShape.Y + targetShape.Height < origin.Shape.Y)
						{
							directionPoint = CreatePointDirection(origin.Shape, ERouteDirection.Up);
						}
						else
						{
							directionPoint = CreatePointDirection(origin.Shape, ERouteDirection.Down);
						}
					}
					else
					{
						directionPoint = CreatePointDirection(origin.Shape, ERouteDirection.Right);
					}
				}
				else
				{
					// same shape so passes to nearest side
					if (target.Location.X > origin.Shape.X + origin.Shape.Width)
					{
						directionPoint = CreatePointDirection(origin.Shape, ERouteDirection.Right);
					}
					else if (target.Location.X < origin.Shape.X)
					{
						directionPoint = CreatePointDirection(origin.Shape, ERouteDirection.Left);
					}
					else if (target.Location.Y < origin.Shape.Y)
					{
						directionPoint = CreatePointDirection(origin.Shape, ERouteDirection.Up);
					}
					else
					{
						directionPoint = CreatePointDirection(origin.Shape, ERouteDirection.Down);
					}
				}
			}
			else if (origin.Port != null)
			{
				// Coordinates are cut to whole numbers; any orientation other than Right, Left or
				// Up gives Down.
				switch (origin.Port.Orientation)
				{
					case PortOrientation.Right:
						directionPoint = new PointDirection((int)origin.Port.X, (int)origin.Port.Y, ERouteDirection.Right);
						break;
					case PortOrientation.Left:
						directionPoint = new PointDirection((int)origin.Port.X, (int)origin.Port.Y, ERouteDirection.Left);
						break;
					case PortOrientation.Up:
						directionPoint = new PointDirection((int)origin.Port.X, (int)origin.Port.Y, ERouteDirection.Up);
						break;
					default:
						directionPoint = new PointDirection((int)origin.Port.X, (int)origin.Port.Y, ERouteDirection.Down);
						break;
				}
			}
			else
			{
				// no previous shape so path should originate from any point
				if (target.Shape != null || target.Port != null)
				{
					targetShape = (target.Shape != null) ? target.Shape : target.Port.Parent as Shape;
					if (targetShape != null)
					{
						// Compares the target's left edge with the origin point, so a target
						// starting right of the point always gives Right.
						if (targetShape.X > origin.Location.X)
						{
							directionPoint = new PointDirection((int)origin.Location.X, (int)origin.Location.Y, ERouteDirection.Right);
						}
						else if (targetShape.X + targetShape.Width < origin.Location.X)
						{
							directionPoint = new PointDirection((int)origin.Location.X, (int)origin.Location.Y, ERouteDirection.Left);
						}
						else if (targetShape.Y + targetShape.Height < origin.Location.Y)
						{
							directionPoint = new PointDirection((int)origin.Location.X, (int)origin.Location.Y, ERouteDirection.Up);
						}
						else
						{
							directionPoint = new PointDirection((int)origin.Location.X, (int)origin.Location.Y, ERouteDirection.Down);
						}
					}
					else
					{
						directionPoint = new PointDirection((int)origin.Location.X, (int)origin.Location.Y, ERouteDirection.Right);
					}
				}
				else
				{
					// Without a target shape or port, only Right or Left is chosen, and an equal X
					// gives Left.
					if (target.Location.X > origin.Location.X)
					{
						directionPoint = new PointDirection((int)origin.Location.X, (int)origin.Location.Y, ERouteDirection.Right);
					}
					else
					{
						directionPoint = new PointDirection((int)origin.Location.X, (int)origin.Location.Y, ERouteDirection.Left);
					}
				}
			}
			return directionPoint;
		}

		/// <summary>
		/// Returns the middle of the chosen side with every coordinate truncated. For example,
		/// X=10.7, Y=20, W=31, H=15 with Up gives (25,20). Any direction not listed gives the right
		/// side.
		/// </summary>
		protected static PointDirection CreatePointDirection(Shape shape, ERouteDirection direction)
		{
			switch (direction)
			{
				case ERouteDirection.Up:
					return new PointDirection(new PointF((int)shape.X + (int)(shape.Width / 2f), (int)shape.Y), direction);
				case ERouteDirection.Down:
					return new PointDirection(new PointF((int)shape.X + (int)(shape.Width / 2f), (int)shape.Y + (int)shape.Height), direction);
				case ERouteDirection.Left:
					return new PointDirection(new PointF((int)shape.X, (int)shape.Y + (int)(shape.Height / 2f)), direction);
				default:
					return new PointDirection(new PointF((int)shape.X + (int)shape.Width, (int)shape.Y + (int)(shape.Height / 2f)), direction);
			}
		}

		/// <summary>
		/// Builds a normalised rectangle from two corners given in any order; for example, (10,40)
		/// and (30,20) give X=10, Y=20, W=20, H=20.
		/// </summary>
		protected static RectangleF CreateRectangle(PointF point1, PointF point2)
		{
			RectangleF rectangle = new RectangleF();

			rectangle.X = point1.X < point2.X ? point1.X : point2.X;
			rectangle.Y = point1.Y < point2.Y ? point1.Y : point2.Y;
			rectangle.Width = Math.Abs(point2.X - point1.X);
			rectangle.Height = Math.Abs(point2.Y - point1.Y);

			return rectangle;
		}

		/// <summary>
		/// Tests for exact equality against the four truncated side midpoints of a shape origin,
		/// the truncated port position, or the truncated location. This uses the same truncation as
		/// the side-midpoint overload of CreatePointDirection.
		/// </summary>
		protected static bool IsPointInOrigin(PointF point, Origin origin)
		{
			if (origin.Shape != null)
			{
				RectangleF rectangle = origin.Shape.Rectangle;
				if (point.X == (int)rectangle.X && point.Y == (int)rectangle.Y + (int)(rectangle.Height / 2f))
				{
					return true;
				}
				if (point.X == (int)rectangle.X + (int)rectangle.Width && point.Y == (int)rectangle.Y + (int)(rectangle.Height / 2f))
				{
					return true;
				}
				if (point.Y == (int)rectangle.Y && point.X == (int)rectangle.X + (int)(rectangle.Width / 2f))
				{
					return true;
				}
				if (point.Y == (int)rectangle.Y + (int)rectangle.Height && point.X == (int)rectangle.X + (int)(rectangle.Width / 2f))
				{
					return true;
				}
			}
			else if (origin.Port != null)
			{
				if (point.X == (int)origin.Port.X && point.Y == (int)origin.Port.Y)
				{
					return true;
				}
			}
			else
			{
				if (point.X == (int)origin.Location.X && point.Y == (int)origin.Location.Y)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Removes any repeated points and intermediate points that fall in a straight vertical or horizontal line.
		/// </summary>
		public static void RefinePoints(ArrayList points)
		{
			// Needs at least three points, and the first and last are never removed. For example,
			// (0,0),(0,5),(0,10),(5,10) loses (0,5). A repeated point is removed only when it also
			// lines up with its next neighbour on X or Y.
			if (points != null && points.Count > 2)
			{
				for (int i = 1; i < points.Count - 1; i++)
				{
					// Check if points are the same or if they are alligned in a vertical or horizontal line
					PointF prev = (PointF)points[i - 1];
					PointF point = (PointF)points[i];
					PointF next = (PointF)points[i + 1];
					if ((prev.X == point.X && point.X == next.X) || (prev.Y == point.Y && point.Y == next.Y))
					{
						// Remove the current point
						points.RemoveAt(i);
						// Stepping back rechecks this index against its new neighbours.
						i--;
					}
				}
			}
		}

		/// <summary>
		/// Removes any repeated points and intermediate points that fall in a straight vertical or horizontal line.
		/// </summary>
		public static void RefinePoints(List<PointF> points)
		{
			// Same rules as the ArrayList overload; the casts have no effect on List<PointF>
			// items.
			if (points != null && points.Count > 2)
			{
				for (int i = 1; i < points.Count - 1; i++)
				{
					// Check if points are the same or if they are alligned in a vertical or horizontal line
					PointF prev = (PointF)points[i - 1];
					PointF point = (PointF)points[i];
					PointF next = (PointF)points[i + 1];
					if ((prev.X == point.X && point.X == next.X) || (prev.Y == point.Y && point.Y == next.Y))
					{
						// Remove the current point
						points.RemoveAt(i);
						// Stepping back rechecks this index against its new neighbours.
						i--;
					}
				}
			}
		}

		#endregion
	}
}
