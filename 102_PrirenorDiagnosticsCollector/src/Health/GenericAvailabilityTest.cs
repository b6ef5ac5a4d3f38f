/*
 * Availability test whose name, details and result are all fixed at construction, so IsAvailable
 * runs no check and returns the stored flag each time, reporting an outcome decided elsewhere
 * through the same interface as real checks.
 */
using System;


namespace Prirenor.Diagnostics.Collector.Health
{
    public class GenericAvailabilityTest : IAvailabilityTest
    {
        #region IAvailabilityTest Implementation
        private String name;
        private String details;
        private Boolean isavailable;

        public String Name
        {
            get { return name; }
        }

        public String Details
        {
            get { return details; }
        }
        
        public GenericAvailabilityTest(String testName, String testDetails, bool isAvailable)
        {
            name = testName;
            details = testDetails;
            isavailable = isAvailable;
        }

        public Boolean IsAvailable()
        {
            return isavailable;
        }

        #endregion
    }
}
