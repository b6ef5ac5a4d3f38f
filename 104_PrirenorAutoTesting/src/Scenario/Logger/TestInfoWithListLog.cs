/*
 * Loggable sample whose only member is a string list, null until set.
 */
using System.Collections.Generic;
using Prirenor.AutoTesting.Contracts.Model;

namespace Prirenor.AutoTesting.Scenario.Logger
{
    class TestInfoWithListLog : LoggeableBase
    {
        public List<string> Data { get; set; }
    }
}
