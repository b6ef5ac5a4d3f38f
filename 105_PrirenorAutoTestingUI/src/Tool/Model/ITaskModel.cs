namespace Prirenor.AutoTesting.UI.Tool.Model
{
    using System.ComponentModel;

    /// <summary>
    /// Task shown for a scenario, with the user and domain it runs under, raising change
    /// notifications for the view.
    /// </summary>
    public interface ITaskModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or Sets task id
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Gets or Sets task name
        /// </summary>
        string TaskName { get; set; }

        /// <summary>
        /// Gets or sets a User
        /// </summary>
        string UserName { get; set; }

        /// <summary>
        /// Gets or sets a domain
        /// </summary>
        string Domain { get; set; }
    }
}
