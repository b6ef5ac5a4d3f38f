/*
 * Plain holder of two strings, Joins and Conditions, with no logic.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class DimensionSolverModel
    {
        public string Joins { get; set; }
        public string Conditions { get; set; }
    }
}
