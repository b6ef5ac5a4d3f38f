/*
 * Holds one filter value for a dimension together with its id. Both properties store whatever is
 * assigned, with no validation.
 */
namespace PrireNor.WFES.Query.GraphicAnalysis
{
	public class CDimensionFilter
	{
		#region Member Variables
		
		private int m_idDimensionFilter;
		private string m_value;

		#endregion
        
		#region Constructors
        
		public CDimensionFilter()
		{

		}

		public int IdDimensionFilter
		{
			get { return m_idDimensionFilter; }
			set{ if (m_idDimensionFilter != value) m_idDimensionFilter = value; }
		}
		
		public string FilterValue
		{
			get { return m_value; }
			set{ if (m_value != value) m_value = value; }
		}
        
		#endregion
	}
}
