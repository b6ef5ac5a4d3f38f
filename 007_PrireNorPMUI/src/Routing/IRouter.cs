using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Crainiate.ERM4;

namespace PrireNor.PM.UI.Routing
{
    /// <summary>
    /// Computes a connector path between shapes inside a container.
    /// </summary>
    public interface IRouter
    {
        /// <summary>
        /// When true, the route is computed to go around shapes in the container instead of through
        /// them.
        /// </summary>
        bool AvoidShapes { get; set; }

        /// <summary>
        /// Container whose shapes the route is computed against; set it before calling
        /// CalculateRoute.
        /// </summary>
        IContainer Container { get; set; }

        /// <summary>
        /// Connector line whose route is being computed.
        /// </summary>
        Crainiate.ERM4.Line Line { get; set; }

        /// <summary>
        /// Padding for the routes of all list of conections
        /// </summary>
        PointF Padding { get; set; }

        /// <summary>
        /// Route points found by the last successful CalculateRoute.
        /// </summary>
        List<PointF> Solution { get; }

        /// <summary>
        /// Same route as Solution, in the untyped list form the diagram library takes.
        /// </summary>
        ArrayList SolutionArray { get; }

        /// <summary>
        /// Returns whether a route was found; read Solution only when this returns true.
        /// </summary>
        bool CalculateRoute();
    }
}
