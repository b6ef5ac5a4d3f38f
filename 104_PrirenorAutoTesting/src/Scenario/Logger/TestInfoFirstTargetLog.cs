/*
 * Loggable sample whose behavior attribute names the target FirstTarget; the constructor fills
 * only Property1 and leaves Property2 null.
 */
using Prirenor.AutoTesting.Contracts.Model;

namespace Prirenor.AutoTesting.Scenario.Logger
{
    /// <summary>
    /// Class that has a first target.
    /// </summary>
    [LoggeableBehavior(Target = "FirstTarget")]
    class TestInfoFirstTargetLog : LoggeableBase
    {
        public TestInfoFirstTargetLog()
        {
            Property1 = "Property1";
        }

        public string Property1 { get; set; }

        public string Property2 { get; set; }
    }
}
