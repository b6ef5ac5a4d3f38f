/*
 * Holds a report cube definition made of identifiers, a name and a description, plus lists of
 * dimensions and measures. Each list stays null until a getter or Add method creates it empty. The
 * Set methods clear the list and then refill it through the Add methods, which skip nulls and
 * entries already present. The getters return the live list, so items added directly to it bypass
 * those checks.
 */
using System;
using System.Collections;
using Prirenor.DA;

namespace PrireNor.WFES.Query.GraphicAnalysis
{
	public class CCube
	{
		#region Member Variables
		
		private int m_idCube;
        private int _idStoredQuery;
		private string m_name;
		private string m_Description;
		private ArrayList m_Dimensions;
		private ArrayList m_Measures;
				
		#endregion
	    
		#region Constructors
        

		public CCube()
		{
            
		}

        /// <summary>
        /// Stored Query Id for report
        /// </summary>
        public int IdStoredQuery
        {
            get { return _idStoredQuery; }
            set { _idStoredQuery = value; }
        }

		public int IdCube
		{
			get { return m_idCube; }
			set{ if (m_idCube != value) m_idCube = value; }
		}
		
		public string Name
		{
			get { return m_name; }
			set{ if (m_name != value) m_name = value; }
		}
		
        public string Description
        {
			get{ return m_Description; }
			set{ m_Description = value; }
        }

        /// <summary>
        /// Form Id to render the report
        /// </summary>
        public int IdStoredQueryForm { get; set; }

		/// <summary>
		/// Returns the stored list itself, not a copy, and creates it empty on the first call so
		/// callers never receive null.
		/// </summary>
		public ArrayList GetDimensions()
		{
			if (m_Dimensions == null)
			{
				m_Dimensions = new ArrayList();
			}
			
			return m_Dimensions;
		}
		
		public void SetDimensions(ArrayList newDimensions)
		{
			// Because the list is cleared first, passing in the list returned by GetDimensions
			// empties it before the loop reads it, and the cube ends with no dimensions.
			RemoveAllDimensions();

            // Each element is cast to CDimension, so an element of any other type throws
            // InvalidCastException. Null elements pass the cast and are then dropped by
            // AddDimensions.
            foreach (CDimension d in newDimensions)
			{
				AddDimensions(d);
			}
		}

		public void AddDimensions(CDimension newCDimension)
		{
			if (newCDimension == null)
			{
				return;
			}

			if (m_Dimensions == null)
			{
				m_Dimensions = new ArrayList();
			}
			
			// Contains compares with Equals, so adding the same instance twice keeps a single
			// entry.
			if (!m_Dimensions.Contains(newCDimension))
			{
				m_Dimensions.Add(newCDimension);
			}
		}
		
		public void RemoveDimensions(CDimension oldCDimension)
		{
			if (oldCDimension == null)
			{
			    return;
			}
			
			if (m_Dimensions != null)
			{
				if(m_Dimensions.Contains(oldCDimension))
				{
					m_Dimensions.Remove(oldCDimension);
				}
			}
		}

		public void RemoveAllDimensions()
		{
			if (m_Dimensions != null)
			{
			    m_Dimensions.Clear();
			}
		}

		public ArrayList GetMeasures()
		{
			if (m_Measures == null)
			{
				m_Measures = new ArrayList();
			}
			
			return m_Measures;
		}
		
		public void SetMeasures(ArrayList newMeasures)
		{
			// This follows the same clear-then-refill order as SetDimensions, so passing the list
			// from GetMeasures leaves the cube with no measures.
			RemoveAllMeasures();

            foreach (CMeasure d in newMeasures)
			{
				AddMeasures(d);
			}
		}

		public void AddMeasures(CMeasure newCMeasure)
		{
			if (newCMeasure == null)
			{
				return;
			}

			if (m_Measures == null)
			{
				m_Measures = new ArrayList();
			}
			
			if (!m_Measures.Contains(newCMeasure))
			{
				m_Measures.Add(newCMeasure);
			}
		}
		
		public void RemoveMeasures(CMeasure oldCMeasure)
		{
			if (oldCMeasure == null)
			{
			    return;
			}
			
			if (m_Measures != null)
			{
				if(m_Measures.Contains(oldCMeasure))
				{
					m_Measures.Remove(oldCMeasure);
				}
			}
		}

		public void RemoveAllMeasures()
		{
			if (m_Measures != null)
			{
			    m_Measures.Clear();
			}
		}
		
		#endregion
	}
}
