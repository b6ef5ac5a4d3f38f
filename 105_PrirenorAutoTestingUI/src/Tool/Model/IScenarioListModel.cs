namespace Prirenor.AutoTesting.UI.Tool.Model
{
    #region Usings

    using System.Collections.Generic;
    using System.ComponentModel;

    #endregion

    /// <summary>
    /// Defines a scenario list model
    /// </summary>
    internal interface IScenarioListModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the scenarios available on a given solution
        /// </summary>
        Dictionary<string, string> Scenarios { get; set; }
    }
}
