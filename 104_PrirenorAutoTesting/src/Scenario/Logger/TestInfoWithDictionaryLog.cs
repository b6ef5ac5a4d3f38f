/*
 * Loggable sample whose only member is a string dictionary, null until set.
 */
using System.Collections.Generic;
using Prirenor.AutoTesting.Contracts.Model;

namespace Prirenor.AutoTesting.Scenario.Logger
{
    class TestInfoWithDictionaryLog : LoggeableBase
    {
        public Dictionary<string, string> Data { get; set; }
    }
}
