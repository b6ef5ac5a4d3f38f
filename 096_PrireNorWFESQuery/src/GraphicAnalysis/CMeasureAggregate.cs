/*
 * Holds the stored id and aggregation function of one measure aggregate. CGraphicAnalysisManager
 * fills the id after insertion.
 */
namespace PrireNor.WFES.Query.GraphicAnalysis
{
    /// <summary>
    /// An aggregate function applied to a measure.
    /// </summary>
    public class CMeasureAggregate
    {
        private int m_idMeasureAggregate;
        /// <summary>
        /// Saved through its ToString name, for example avg.
        /// </summary>
        private AggregationFunction m_Function;

        public CMeasureAggregate()
        {
        }

        public int IdMeasureAggregate
        {
            get { return m_idMeasureAggregate; }
            set
            {
                if (m_idMeasureAggregate != value)
                    m_idMeasureAggregate = value;
            }
        }

        public AggregationFunction Function
        {
            get { return m_Function; }
            set
            {
                if (m_Function != value)
                    m_Function = value;
            }
        }
    }
}
