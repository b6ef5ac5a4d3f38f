using System.Collections;

namespace PrireNor.WFES.Query.GraphicAnalysis
{
    /// <summary>
    /// A measure of a cube with its aggregates.
    /// </summary>
    public class CMeasure
    {
        private int m_idMeasure;
        private ArrayList m_MeasureAggregates;
        private string m_columnName;

        public CMeasure()
        {
        }

        public int IdMeasure
        {
            get { return m_idMeasure; }
            set
            {
                if (m_idMeasure != value)
                    m_idMeasure = value;
            }
        }

        public string ColumnName
        {
            get { return m_columnName; }
            set
            {
                if (m_columnName != value)
                    m_columnName = value;
            }
        }

        /// <summary>
        /// Gets the aggregates of the measure.
        /// </summary>
        public ArrayList GetAggregates()
        {
            // Lazy creation means GetAggregates never returns null, even for a measure that has
            // none.
            if (m_MeasureAggregates == null)
                m_MeasureAggregates = new ArrayList();

            return m_MeasureAggregates;
        }

        /// <summary>
        /// Replaces the aggregates of the measure.
        /// </summary>
        public void SetAggregates(ArrayList newAggregates)
        {
            // This clears the list in place, then adds back without duplicates; passing the list
            // returned by GetAggregates would empty it.
            RemoveAllAggregates();
            foreach (CMeasureAggregate aggregate in newAggregates)
            {
                AddAggregates(aggregate);
            }
        }

        /// <summary>
        /// Adds an aggregate if it's not already in the list.
        /// </summary>
        public void AddAggregates(CMeasureAggregate newAggregate)
        {
            if (newAggregate == null)
                return;

            if (m_MeasureAggregates == null)
                m_MeasureAggregates = new ArrayList();

            // Duplicates are checked by object reference, so two separate aggregates with the same
            // function are both kept.
            if (!m_MeasureAggregates.Contains(newAggregate))
                m_MeasureAggregates.Add(newAggregate);
        }

        /// <summary>
        /// Removes an aggregate from the list.
        /// </summary>
        public void RemoveAggregates(CMeasureAggregate oldAggregate)
        {
            if (oldAggregate == null)
                return;

            if (m_MeasureAggregates != null && m_MeasureAggregates.Contains(oldAggregate))
                m_MeasureAggregates.Remove(oldAggregate);
        }

        /// <summary>
        /// Removes all the aggregates.
        /// </summary>
        public void RemoveAllAggregates()
        {
            if (m_MeasureAggregates != null)
                m_MeasureAggregates.Clear();
        }
    }
}
