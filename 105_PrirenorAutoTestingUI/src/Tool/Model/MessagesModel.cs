/*
 * An observable string collection whose adds and clears MessagesPresenter mirrors into the
 * messages view.
 */
using System.Collections.ObjectModel;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.Model
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class MessagesModel : ObservableCollection<string>, IMessagesModel
    {
    }
}
