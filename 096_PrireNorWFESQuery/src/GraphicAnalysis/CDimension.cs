/*
 * Describes one dimension by its column name and id, with a filter list that behaves like the
 * cube's lists. The list is created on first use, refilled by SetFilters after being cleared, and
 * protected against null and repeated filters in AddFilters.
 */
using System;
using System.Collections;

namespace PrireNor.WFES.Query.GraphicAnalysis
{
	public class CDimension
	{
		#region Member Variables

		private int m_idDimension;
		private ArrayList m_Filters;
		private string m_columnName;

		#endregion
		
		#region Constructors
        
		public CDimension()
		{
			
		}

		public CDimension(string sColumnName)
		{
			m_columnName = sColumnName;
		}

		public int IdDimension
		{
			get { return m_idDimension; }
			set{ if (m_idDimension != value) m_idDimension = value; }
		}

		public string ColumnName
		{
			get { return m_columnName; }
			set{ if (m_columnName != value) m_columnName = value; }
		}

		/// <summary>
		/// Returns the live list, so filters added to it directly skip the null and duplicate
		/// checks in AddFilters.
		/// </summary>
		public ArrayList GetFilters()
		{
			if (m_Filters == null)
			{
				m_Filters = new ArrayList();
			}
			
			return m_Filters;
		}
		
		public void SetFilters(ArrayList newFilters)
		{
			// Because the list is cleared before the loop, passing this dimension's own filter
			// list leaves it empty.
			RemoveAllFilters();
            foreach (CDimensionFilter df in newFilters)
			{
				AddFilters(df);
			}
		}

		public void AddFilters(CDimensionFilter newFilter)
		{
			if (newFilter == null)
			{
				return;
			}
			if (m_Filters == null)
			{
				m_Filters = new ArrayList();
			}
			if (!m_Filters.Contains(newFilter))
			{
				m_Filters.Add(newFilter);
			}
		}
		
		public void RemoveFilters(CDimensionFilter oldFilter)
		{
			if (oldFilter == null)
			{
				return;
			}
			
			if (m_Filters != null)
			{
				if(m_Filters.Contains(oldFilter))
				{
					m_Filters.Remove(oldFilter);
				}
			}
		}

		public void RemoveAllFilters()
		{
			if (m_Filters != null)
			{
				m_Filters.Clear();
			}
		}
        
		#endregion
	}
}
