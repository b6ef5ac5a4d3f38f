namespace Prirenor.Diagnostics.Collector.Health
{
	/// <summary>
	/// Encapsulates the aggregation of Ecm status and Ecm settings availability checks.
	/// </summary>
	public class ECMAvailabilityTest : IAvailabilityTest
	{
		
		#region IAvailabilityTest Implementation

        /// <summary>
        /// The URL argument is not stored or used; this test always reports unavailable.
        /// </summary>
        public ECMAvailabilityTest(string ecmUrl)
        {

        }

        public string Name            
		{ 
			get { return "ECM"; }
		}

		public string Details         
		{ 
			get { return "Ecm data"; } 
		}
		
		/// <summary>
		/// Always false, so every analysis lists ECM as unavailable.
		/// </summary>
		public bool IsAvailable() 
		{ 
			return false;
		}
		
		#endregion
	}
}
