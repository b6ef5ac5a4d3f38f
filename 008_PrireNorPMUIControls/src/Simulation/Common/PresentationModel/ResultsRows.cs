using System.Collections.Generic;

namespace PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel
{
    /// <summary>
    /// Each element is a ResultCell. The second constructor copies the given sequence in its
    /// enumeration order.
    /// </summary>
    public class ResultsRows : List<ResultCell>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResultsRows"/> class that is empty and has the default initial capacity.
        /// </summary>
        public ResultsRows() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultsRows"/> class from a existing <see cref="IEnumerable`1"/>.
        /// </summary>
        public ResultsRows(IEnumerable<ResultCell> collection) : base(collection) { } 
    }
}
