using System.Collections.Generic;
using System.Collections.Specialized;

namespace Prirenor.AutoTesting.UI.Tool.Model
{
    /// <summary>
    /// The messages shown to the user; the presenter adds and clears them and mirrors each change
    /// into its view.
    /// </summary>
    internal interface IMessagesModel : ICollection<string>, INotifyCollectionChanged
    {
    }
}
