/*
 * One decision-table cell, made of an Argument, a Function and an Operator.
 */
namespace Prirenor.MD.BusinessEntities.Policies
{
    public class Cell
    {
        public Argument Argument { get; set; }
        public Function Function { get; set; }
        public Operator Operator { get; set; }
    }
}
