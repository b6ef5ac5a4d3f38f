/*
 * Plain data holder pairing a token id and a time with a previous and current graphical element.
 */
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessEntities.Simulation.Results
{
    public class TokenStatistics
    {
        public GraphicalElementBase PreviousElement { get; set; }
        public GraphicalElementBase CurrentElement { get; set; }
        public double Time { get; set; }
        public string TokenId { get; set; }
    }
}
