/*
 * Loggable sample with no behavior attribute whose constructor fills every member: two strings, a
 * one-item list and three dictionaries that each hold the same single pair.
 */
using System.Collections.Generic;
using Prirenor.AutoTesting.Contracts.Model;

namespace Prirenor.AutoTesting.Scenario.Logger
{
    /// <summary>
    /// Test info class whose loggeable behavior is the default one.
    /// </summary>
    class TestInfoNoBehaviorLog : LoggeableBase
    {
        public TestInfoNoBehaviorLog()
        {
            Property1 = "Property1";
            Property2 = "Property2";
            List1 = new List<string>(new[] {"Item1"});
            Dictionary1 = new Dictionary<string, string>
            {
                {"key1", "value1"}
            };
            DictionaryWithFieldName = new Dictionary<string, string>
            {
                {"key1", "value1"}
            };
            DictionaryWithoutFieldName = new Dictionary<string, string>
            {
                {"key1", "value1"}
            };
        }

        public string Property1 { get; set; }

        /// <summary>
        /// The format has one placeholder, where the dictionary formats below have two, for key and
        /// value.
        /// </summary>
        [LogProperty(IncludeFieldName = true, Format = "{0}\r\n")]
        public string Property2 { get; set; }

        public List<string> List1 { get; set; }

        public Dictionary<string, string> Dictionary1 { get; set; }

        /// <summary>
        /// This and the next dictionary share their data and format and differ only in
        /// IncludeFieldName, so any difference in their logged output comes from that flag.
        /// </summary>
        [LogProperty(IncludeFieldName = true, Format = "{0}:{1}\r\n")]
        public Dictionary<string, string> DictionaryWithFieldName { get; set; }
        
        [LogProperty(IncludeFieldName = false, Format = "{0}:{1}\r\n")]
        public Dictionary<string, string> DictionaryWithoutFieldName { get; set; }
    }
}
