/*
 * Holds one line of rule code, with flags for whether execution stops there and whether it is a
 * starting point.
 */
namespace PrireNor.Rules.DynamicTracer.InterruptionRules.Model
{
    public class InterruptionPoint
    {
        public int Line { get; set; }
        public bool StopExecution { get; set; }
        public bool IsStartingPoint { get; set; }
        public InterruptionPoint(int line, bool stopExecution, bool isStartingpoint)
        {
            this.Line = line;
            this.StopExecution = stopExecution;
            this.IsStartingPoint = isStartingpoint;
        }
    }
}
