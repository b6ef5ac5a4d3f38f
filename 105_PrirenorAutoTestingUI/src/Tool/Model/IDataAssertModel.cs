namespace Prirenor.AutoTesting.UI.Tool.Model
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Exposes a scenario's data asserts as a list that can be set wholesale, with change
    /// notification for the view.
    /// </summary>
    public interface IDataAssertModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or Sets the data asserts available on a given scenario
        /// </summary>
        List<IDataAssert> DataAsserts { get; set; }
    }

    /// <summary>
    /// A single data assert, pairing its expression with whether it is excluded.
    /// </summary>
    public interface IDataAssert
    {
        string Expression { get; set; }
        /// <summary>
        /// True marks the assert as excluded for the scenario.
        /// </summary>
        bool Ignore { get; set; }
    }
}
