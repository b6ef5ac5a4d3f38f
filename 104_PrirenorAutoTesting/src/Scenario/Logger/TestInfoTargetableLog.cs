using Prirenor.AutoTesting.Contracts.Model;

namespace Prirenor.AutoTesting.Scenario.Logger
{
    /// <summary>
    /// Class that is not LoggeableBehavior decorated and that implements ITargetable.
    /// </summary>
    class TestInfoTargetableLog : LoggeableBase, ITargetable
    {
        /// <summary>
        /// Not decorated; its target comes from the ITargetable Target property instead of an
        /// attribute.
        /// </summary>
        public TestInfoTargetableLog()
        {
            Property1 = "Property1";
            Target = "DefaultTarget";
        }

        public string Property1 { get; set; }

        public string Target { get; set; }
    }
}
