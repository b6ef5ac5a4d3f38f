/*
 * One statement built from a Definition, an Argument, a Function and a statement type. RuleCode
 * keeps lists of these.
 */
namespace Prirenor.MD.BusinessEntities.Policies
{
    public class ExecutionStatement
    {
        public Definition Definition { get; set; }
        public Argument Argument { get; set; }
        public ExecutionStatementType Type { get; set; }
        public Function Function { get; set; }
    }
}
