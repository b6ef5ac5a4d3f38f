/*
 * Loggable sample for the SecondTarget target with a Descriptor; it shares Property1 with the
 * first-target sample but has DifferentProperty2 in place of Property2.
 */
using Prirenor.AutoTesting.Contracts.Model;

namespace Prirenor.AutoTesting.Scenario.Logger
{
    /// <summary>
    /// Class that has a second target.
    /// </summary>
    [LoggeableBehavior(Target = "SecondTarget", Descriptor = "Detailed info")]
    class TestInfoSecondTargetLog : LoggeableBase
    {
        public TestInfoSecondTargetLog()
        {
            Property1 = "Property1";
        }

        public string Property1 { get; set; }

        public string DifferentProperty2 { get; set; }
    }
}
