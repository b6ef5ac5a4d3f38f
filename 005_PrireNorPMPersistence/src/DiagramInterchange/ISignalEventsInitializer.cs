using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.Persistence.DiagramInterchange
{
    /// <summary>
    /// Defines the signals of a diagram into the exported definitions
    /// </summary>
    public interface ISignalEventsInitializer
    {
        /// <summary>
        /// Called before the elements are added, so signal definitions come first in the
        /// definitions.
        /// </summary>
        void DefineSignals(Definitions definitions, Collaboration diagram);
    }
}
