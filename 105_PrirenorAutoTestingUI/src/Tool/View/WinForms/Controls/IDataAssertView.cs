namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    #region Usings

    using System.Collections.Generic;
    using System.ComponentModel;
    using Prirenor.AutoTesting.UI.Tool.Model;

    #endregion

    /// <summary>
    /// View side of the data asserts; it mirrors the model's list and raises change notifications.
    /// </summary>
    public interface IDataAssertView : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or Sets the data asserts
        /// </summary>
        List<IDataAssert> DataAsserts { get; set; }
    }
}
