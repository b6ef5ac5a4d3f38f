using System.Drawing;
using Crainiate.ERM4;

namespace PrireNor.PM.UI.Routing
{
    /// <summary>
    /// This routing algorithm draws a straight line from the start point to
    /// the end.
    /// </summary>
    public class SimpleRouter : BaseRouter
    {
        /// <summary>
        /// Initializes a new instance of the PrireNor.PM.UI.Routing.SimpleRouter class.
        /// </summary>
        /// <param name="line">Line object to provide routing</param>
        public SimpleRouter(Crainiate.ERM4.Line line) : base(line, new PointF(10, 10))
        { }

        /// <summary>
        /// Initializes a new instance of the PrireNor.PM.UI.Routing.SimpleRouter class.
        /// </summary>
        /// <param name="line">Line object to provide routing</param>
        /// <param name="padding">Routing offset at shape borders</param>
        public SimpleRouter(Crainiate.ERM4.Line line, PointF padding) : base(line, padding)
        { }

        /// <summary>
        /// Calculates the points for this line.
        /// </summary>
        /// <returns>Always true</returns>
        public override bool CalculateRoute()
        {
            //Calculate the start and end orientations
            StartDirection = CreatePointDirection(StartOrigin, EndOrigin);
            // Each direction is taken relative to the other origin, so both ends face each other
            // before any points are built.
            EndDirection = CreatePointDirection(EndOrigin, StartOrigin);

            //Create an initial solution
            buildInitialSolution();

            //If avoiding shapes then update the solution with no collisions
            if (AvoidShapes)
            {
                // The avoidance passes below work on the initial solution, so buildInitialSolution
                // must run first.
                VerifySolutionPoints(); //Amend the points so a valid route is built
                VerifySolutionLines(); //Find the collisions and draw lines around them
                RefineSolution(); //Improves the raw algorithm results
            }

            return true;
        }

        /// <summary>
        /// Creates the initial solution using the start and end orientations.
        /// </summary>
        protected void buildInitialSolution()
        {
            // The solution is rebuilt from scratch, so points from any earlier route never carry
            // over.
            Solution.Clear();
            Solution.Add(new PointF(StartDirection.Point.X, StartDirection.Point.Y));

            if ((StartDirection.Direction == ERouteDirection.Left) || (StartDirection.Direction == ERouteDirection.Right))
            {
                if ((EndDirection.Direction == ERouteDirection.Left) || (EndDirection.Direction == ERouteDirection.Right))
                {
                    // When both points share a Y, no bends are added and the route is the single
                    // straight segment from start to end.
                    if (StartDirection.Point.Y != EndDirection.Point.Y)
                    {
                        // This is the full horizontal distance and is halved where it is used. For
                        // example, start (0,0) facing Right and end (100,50) facing Left give xMid
                        // 100, so the route is (0,0), (50,0), (50,50), (100,50).
                        float xMid = EndDirection.Point.X - StartDirection.Point.X;
                        Solution.Add(new PointF(StartDirection.Point.X + (xMid / 2), StartDirection.Point.Y));
                        Solution.Add(new PointF(StartDirection.Point.X + (xMid / 2), EndDirection.Point.Y));
                    }
                }
                else
                {
                    // A horizontal start meeting a vertical end needs one bend, placed at the
                    // end's X on the start's row.
                    Solution.Add(new PointF(EndDirection.Point.X, StartDirection.Point.Y));
                }
            }
            else
            {
                if ((EndDirection.Direction == ERouteDirection.Up) || (EndDirection.Direction == ERouteDirection.Down))
                {
                    if (StartDirection.Point.X != EndDirection.Point.X)
                    {
                        // This is the vertical counterpart of xMid. The two bends sit halfway
                        // between the rows, so each end keeps its up or down exit.
                        float yMid = EndDirection.Point.Y - StartDirection.Point.Y;
                        Solution.Add(new PointF(StartDirection.Point.X, StartDirection.Point.Y + (yMid / 2)));
                        Solution.Add(new PointF(EndDirection.Point.X, StartDirection.Point.Y + (yMid / 2)));
                    }
                }
                else
                {
                    // A vertical start meeting a horizontal end bends once, at the start's X on
                    // the end's row.
                    Solution.Add(new PointF(StartDirection.Point.X, EndDirection.Point.Y));
                }
            }

            Solution.Add(new PointF(EndDirection.Point.X, EndDirection.Point.Y));
        }
    }
}
