using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Crainiate.ERM4;

namespace PrireNor.PM.UI.Routing
{
	/// <summary>
	/// Directional router to set points and shape with directions
	/// </summary>
	public class DirectionalRouter : BaseRouter
	{
		#region Constructors

		/// <summary>
		/// Initialize the router
		/// </summary>
		/// <param name="line">Line reference</param>
		public DirectionalRouter(Crainiate.ERM4.Line line)
			: base(line, new PointF(13, 13))
		{
		}

		#endregion

		#region Overrided methods

		/// <summary>
		/// Calculates the route
		/// </summary>
		/// <returns>True means that the solution was valid</returns>
		public override bool CalculateRoute()
		{
			// A stored route with more than 3 points is reused where possible. Shorter or missing
			// routes are always rebuilt from scratch.
			if (this.Line.Points != null && this.Line.Points.Count > 3)
			{
				// Get original list points
				List<PointF> points = new List<PointF>((PointF[])this.Line.Points.ToArray(typeof(PointF)));
				// The previous directions are kept so the old points are only adjusted when the
				// exit and entry sides did not change.
				PointDirection oldStart = this.StartDirection;
				PointDirection oldEnd = this.EndDirection;

				// Create points
				this.createDirectionalPoints();

				// Join first points
				if (!BaseRouter.IsPointInOrigin(points[0], this.StartOrigin) &&
					oldStart.Direction == this.StartDirection.Direction)
				{
					PointF first = points[0];
					// When the first segment is vertical, the second point's X moves to the new
					// start X, keeping the segment vertical. Otherwise its Y moves, keeping it
					// horizontal.
					if (first.X == points[1].X)
					{
						// Vertical
						points.RemoveAt(1);
						points.Insert(1, new PointF(this.StartDirection.Point.X, points[1].Y));
					}
					else
					{
						// Horizontal
						points.RemoveAt(1);
						points.Insert(1, new PointF(points[1].X, this.StartDirection.Point.Y));
					}

					// The start point is replaced only after point 1 is adjusted, because the
					// adjustment reads the old first segment's orientation.
					points.RemoveAt(0);
					points.Insert(0, this.StartDirection.Point);
				}

				// Join last points
				if (!BaseRouter.IsPointInOrigin(points[points.Count - 1], this.EndOrigin) &&
					oldEnd.Direction == this.EndDirection.Direction)
				{
					PointF last = points[points.Count - 1];
					if (last.X == points[points.Count - 2].X)
					{
						// Vertical
						points.RemoveAt(points.Count - 2);
						// After RemoveAt, Count - 2 already indexes the point before the one
						// removed, so its Y (or X) is reused for the inserted corner.
						points.Insert(points.Count - 1, new PointF(this.EndDirection.Point.X, points[points.Count - 2].Y));
					}
					else
					{
						// Horizontal
						points.RemoveAt(points.Count - 2);
						points.Insert(points.Count - 1, new PointF(points[points.Count - 2].X, this.EndDirection.Point.Y));
					}

					points.RemoveAt(points.Count - 1);
					points.Add(this.EndDirection.Point);
				}

				// Refine points
				BaseRouter.RefinePoints(points);

				// Verify points not blocked
				if (this.isSolutionValid(points, this.StartOrigin, this.EndOrigin))
				{
					// Calculate a solution to replace it
					this.calculateSolution();

					// Verify whether the new solution is more efficient
					if (points.Count <= this.Solution.Count)
					{
						this.SetSolution(points);
					}

					return true;
				}
			}

			// This fallback runs when the route is short, or when the adjusted old route hits a
			// shape or misses an origin.
			return this.calculateSolution();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Builds the solution to build a route
		/// based in the initial and final points
		/// discovering the directions
		/// </summary>
		private void buildInitialSolution()
		{
			// Create initial solution
			this.Solution.Clear();

			// Store Start
			this.Solution.Add(new PointF(this.StartDirection.Point.X, this.StartDirection.Point.Y));

			// Validate first and last directions to be equals
			if (this.StartDirection.Direction == this.EndDirection.Direction)
			{
				// When both ends face the same side, the route goes out past the farther end by
				// Padding (13 px) and turns back. For example, Right-facing ends at X=100 and
				// X=300 put both corners at X=313.
				switch (this.StartDirection.Direction)
				{
					case ERouteDirection.Right:
						// Verify positions
						if (this.StartDirection.Point.X > this.EndDirection.Point.X)
						{
							// The begin is at the right of the end
							this.Solution.Add(new PointF(this.StartDirection.Point.X + this.Padding.X, this.StartDirection.Point.Y));
							this.Solution.Add(new PointF(this.StartDirection.Point.X + this.Padding.X, this.EndDirection.Point.Y));
						}
						else
						{
							// The end is at the right of begin
							this.Solution.Add(new PointF(this.EndDirection.Point.X + this.Padding.X, this.StartDirection.Point.Y));
							this.Solution.Add(new PointF(this.EndDirection.Point.X + this.Padding.X, this.EndDirection.Point.Y));
						}
						break;

					case ERouteDirection.Left:
						// Verify positions
						if (this.StartDirection.Point.X < this.EndDirection.Point.X)
						{
							// The begin is at the left of the end
							this.Solution.Add(new PointF(this.StartDirection.Point.X - this.Padding.X, this.StartDirection.Point.Y));
							this.Solution.Add(new PointF(this.StartDirection.Point.X - this.Padding.X, this.EndDirection.Point.Y));
						}
						else
						{
							// The end is at the left of begin
							this.Solution.Add(new PointF(this.EndDirection.Point.X - this.Padding.X, this.StartDirection.Point.Y));
							this.Solution.Add(new PointF(this.EndDirection.Point.X - this.Padding.X, this.EndDirection.Point.Y));
						}
						break;

					case ERouteDirection.Up:
						// Verify positions
						if (this.StartDirection.Point.Y < this.EndDirection.Point.Y)
						{
							// The begin is above the end
							this.Solution.Add(new PointF(this.StartDirection.Point.X, this.StartDirection.Point.Y - this.Padding.Y));
							this.Solution.Add(new PointF(this.EndDirection.Point.X, this.StartDirection.Point.Y - this.Padding.Y));
						}
						else
						{
							// The end is above the begin
							this.Solution.Add(new PointF(this.StartDirection.Point.X, this.EndDirection.Point.Y - this.Padding.Y));
							this.Solution.Add(new PointF(this.EndDirection.Point.X, this.EndDirection.Point.Y - this.Padding.Y));
						}
						break;

					case ERouteDirection.Down:
						// Verify positions
						if (this.StartDirection.Point.Y > this.EndDirection.Point.Y)
						{
							// The begin is below the end
							this.Solution.Add(new PointF(this.StartDirection.Point.X, this.StartDirection.Point.Y + this.Padding.Y));
							this.Solution.Add(new PointF(this.EndDirection.Point.X, this.StartDirection.Point.Y + this.Padding.Y));
						}
						else
						{
							// The end is below the begin
							this.Solution.Add(new PointF(this.StartDirection.Point.X, this.EndDirection.Point.Y + this.Padding.Y));
							this.Solution.Add(new PointF(this.EndDirection.Point.X, this.EndDirection.Point.Y + this.Padding.Y));
						}
						break;
				}
			}
			else if (this.StartDirection.Direction == ERouteDirection.Left ||
				this.StartDirection.Direction == ERouteDirection.Right)
			{
				// For opposite horizontal sides, the route turns at the X halfway between the
				// ends. For example, start X 100 and end X 300 give corners at X 200. Equal Y
				// needs no corners.
				if (this.EndDirection.Direction == ERouteDirection.Left ||
					this.EndDirection.Direction == ERouteDirection.Right)
				{
					// Verify if is not necessary
					if (this.StartDirection.Point.Y != this.EndDirection.Point.Y)
					{
						// Divide the distance in two parts
						float halfDif = this.EndDirection.Point.X - this.StartDirection.Point.X;
						this.Solution.Add(new PointF(this.StartDirection.Point.X + (halfDif / 2), this.StartDirection.Point.Y));
						this.Solution.Add(new PointF(this.StartDirection.Point.X + (halfDif / 2), this.EndDirection.Point.Y));
					}
				}
				else
				{
					// A line is sufficient
					this.Solution.Add(new PointF(this.EndDirection.Point.X, this.StartDirection.Point.Y));
				}
			}
			else // Start: Up, Down
			{
				if (this.EndDirection.Direction == ERouteDirection.Up ||
					this.EndDirection.Direction == ERouteDirection.Down)
				{
					// Verify if is not necessary
					if (this.StartDirection.Point.X != this.EndDirection.Point.X)
					{
						// Divide the distance in two parts
						float halfDif = this.EndDirection.Point.Y - this.StartDirection.Point.Y;
						this.Solution.Add(new PointF(this.StartDirection.Point.X, this.StartDirection.Point.Y + (halfDif / 2)));
						this.Solution.Add(new PointF(this.EndDirection.Point.X, this.StartDirection.Point.Y + (halfDif / 2)));
					}
				}
				else
				{
					// A line is sufficient
					this.Solution.Add(new PointF(this.StartDirection.Point.X, this.EndDirection.Point.Y));
				}
			}

			// Store End
			this.Solution.Add(new PointF(this.EndDirection.Point.X, this.EndDirection.Point.Y));
		}

		/// <summary>
		/// Calculates a solution to build a route
		/// </summary>
		/// <returns>True means that the solution was valid</returns>
		private bool calculateSolution()
		{
			this.createDirectionalPoints();
			this.buildInitialSolution();

			// Obstacle passes run only when AvoidShapes is set. Otherwise the raw orthogonal route
			// is kept.
			if (this.AvoidShapes)
			{
				this.VerifySolutionPoints();
				this.VerifySolutionLines();
				this.RefineSolution();
				BaseRouter.RefinePoints(this.Solution);
			}

			// This always reports success, so CalculateRoute never returns false.
			return true;
		}

		/// <summary>
		/// Creates points along with directional limits
		/// </summary>
		private void createDirectionalPoints()
		{
			// When either origin is unset, the directions from the last calculation are kept.
			if (this.StartOrigin == null || this.EndOrigin == null)
			{
				return;
			}

			this.StartDirection = BaseRouter.CreatePointDirection(this.StartOrigin, this.EndOrigin);
			this.EndDirection = BaseRouter.CreatePointDirection(this.EndOrigin, this.StartOrigin);

			// Detect shapes
			if (this.StartOrigin.Shape != null &&
				this.EndOrigin.Shape != null)
			{
				// When both ends are shapes, the side choice below overrides the generic
				// directions chosen just above.
				this.createDirectionalPoints(this.StartOrigin.Shape, this.EndOrigin.Shape);
			}
		}

		/// <summary>
		/// Creates points along with directional limits
		/// </summary>
		/// <param name="startShape">Start shape reference</param>
		/// <param name="endShape">End shape reference</param>
		private void createDirectionalPoints(Shape startShape, Shape endShape)
		{
			// Get rectangles
			RectangleF startRect = startShape.Rectangle;
			RectangleF endRect = endShape.Rectangle;

			// Verify horizontal
			if (startRect.Right < endRect.X)
			{
				// End: verify if is a source or target
				Crainiate.ERM4.Line[] endTargets = this.GetLines(endShape, false, true);
				// When the end shape has more than one incoming line, the entry side follows the
				// larger gap, so lines are spread across its sides. With a single line it always
				// enters from the left.
				if (endTargets.Length > 1)
				{
					// Verify porisiton
					if (startRect.Bottom < endRect.Y)
					{
						// Example: a vertical gap of 80 and a horizontal gap of 40 make the line
						// enter from the top.
						if (endRect.Y - startRect.Bottom > endRect.X - startRect.Right)
						{
							this.EndDirection = BaseRouter.CreatePointDirection(
								endShape,
								ERouteDirection.Up);
						}
						else
						{
							this.EndDirection = BaseRouter.CreatePointDirection(
								endShape,
								ERouteDirection.Left);
						}
					}
					else if (startRect.Y > endRect.Bottom)
					{
						if (startRect.Y - endRect.Bottom > endRect.X - startRect.Right)
						{
							this.EndDirection = BaseRouter.CreatePointDirection(
								endShape,
								ERouteDirection.Down);
						}
						else
						{
							this.EndDirection = BaseRouter.CreatePointDirection(
								endShape,
								ERouteDirection.Left);
						}
					}
					else
					{
						this.EndDirection = BaseRouter.CreatePointDirection(
							endShape,
							ERouteDirection.Left);
					}
				}
				else
				{
					this.EndDirection = BaseRouter.CreatePointDirection(
						endShape,
						ERouteDirection.Left);
				}

				// Start: verify if is a source or target
				Crainiate.ERM4.Line[] startSources = this.GetLines(startShape, true, false);
				// Mirrors the end rule: a start shape with several outgoing lines may leave from
				// the top or bottom instead of the right.
				if (startSources.Length > 1)
				{
					// Verify porisiton
					if ((startRect.Y > endRect.Bottom))
					{
						if (startRect.Y - endRect.Bottom > endRect.X - startRect.Right)
						{
							this.StartDirection = BaseRouter.CreatePointDirection(
								startShape,
								ERouteDirection.Up);
						}
						else
						{
							this.StartDirection = BaseRouter.CreatePointDirection(
								startShape,
								ERouteDirection.Right);
						}
					}
					else if (startRect.Bottom < endRect.Y)
					{
						if (endRect.Y - startRect.Bottom > endRect.X - startRect.Right)
						{
							this.StartDirection = BaseRouter.CreatePointDirection(
								startShape,
								ERouteDirection.Down);
						}
						else
						{
							this.StartDirection = BaseRouter.CreatePointDirection(
								startShape,
								ERouteDirection.Right);
						}
					}
					else
					{
						this.StartDirection = BaseRouter.CreatePointDirection(
							startShape,
							ERouteDirection.Right);
					}
				}
				else
				{
					this.StartDirection = BaseRouter.CreatePointDirection(
						startShape,
						ERouteDirection.Right);
				}
			}
			else if (startRect.X > endRect.Right)
			{
				// When the start lies right of the end, the route always goes vertically.
				// Overlapping rows use Up at both ends to loop over the top.
				if (startRect.Y > endRect.Bottom)
				{
					this.StartDirection = BaseRouter.CreatePointDirection(
						startShape,
						ERouteDirection.Up);

					this.EndDirection = BaseRouter.CreatePointDirection(
						endShape,
						ERouteDirection.Down);
				}
				else if (startRect.Bottom < endRect.Y)
				{
					this.StartDirection = BaseRouter.CreatePointDirection(
						startShape,
						ERouteDirection.Down);

					this.EndDirection = BaseRouter.CreatePointDirection(
						endShape,
						ERouteDirection.Up);
				}
				else
				{
					this.StartDirection = BaseRouter.CreatePointDirection(
						startShape,
						ERouteDirection.Up);

					this.EndDirection = BaseRouter.CreatePointDirection(
						endShape,
						ERouteDirection.Up);
				}
			}
			else
			{
				// Start vertical
				// Verify if a line connect the shapes
				if (startRect.Y > endRect.Bottom)
				{
					// When a line already runs from the end shape to the start shape, this one
					// goes round on the right so the two lines do not overlap.
					if (this.GetLines(endShape, startShape).Length > 0)
					{
						this.StartDirection = BaseRouter.CreatePointDirection(
							startShape,
							ERouteDirection.Right);

						this.EndDirection = BaseRouter.CreatePointDirection(
							endShape,
							ERouteDirection.Right);
					}
					else
					{
						this.StartDirection = BaseRouter.CreatePointDirection(
							startShape,
							ERouteDirection.Up);

						this.EndDirection = BaseRouter.CreatePointDirection(
							endShape,
							ERouteDirection.Down);
					}
				}
				else
				{
					this.StartDirection = BaseRouter.CreatePointDirection(
						startShape,
						ERouteDirection.Down);

					this.EndDirection = BaseRouter.CreatePointDirection(
						endShape,
						ERouteDirection.Up);
				}
			}
		}

		/// <summary>
		/// Verifies the points collection is a valid solution for a route
		/// </summary>
		/// <param name="solution">Points reference</param>
		/// <param name="start">Start origin</param>
		/// <param name="end">End origin</param>
		/// <returns>True means there is a valid solution</returns>
		private bool isSolutionValid(List<PointF> solution, Origin start, Origin end)
		{
			// Verify there are enough points
			if (solution == null || solution.Count < 2)
			{
				return false;
			}

			// Verify first point
			if (!BaseRouter.IsPointInOrigin(solution[0], start))
			{
				return false;
			}

			// Verify last point
			if (!BaseRouter.IsPointInOrigin(solution[solution.Count - 1], end))
			{
				return false;
			}

			// Verify middle points
			for (int i = 1; i < solution.Count; i++)
			{
				PointF first = solution[i - 1];
				PointF second = solution[i];

				// Discover shape in the last point of lines
				if (i < solution.Count - 1)
				{
					Shape shape = this.GetShapeFromPoint(second.X, second.Y, false);
					if (shape != null)
					{
						// There is a shape in the last point
						return false;
					}
				}

				// Verify intersected shapes
				Shape[] intershapes = this.GetIntersectedShapes(first, second);
				// Any shape crossed by any segment rejects the whole route.
				if (intershapes.Length > 0)
				{
					return false;
				}
			}

			// By default
			return true;
		}

		#endregion
	}
}
