/*
 * Writes messages to the console as they are added. The constructor creates an observable string
 * collection and subscribes to its change event, and each added string is printed on its own line.
 * In console mode, adding to Messages is how text reaches the output.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.View.ConsoleView
{
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    internal class ConsoleMessagesView : IMessagesView
    {
        private ObservableCollection<string> _messages;

        public ConsoleMessagesView()
        {
            Messages = new ObservableCollection<string>();
            // The handler is attached only to the collection created here. A collection assigned
            // later through the Messages setter gets no handler, so additions to it are not
            // printed.
            Messages.CollectionChanged += MessagesOnCollectionChanged;
        }

        /// <summary>
        /// A Reset or Remove carries no NewItems, so it is skipped; this prevents a null enumeration
        /// when the collection is cleared.
        /// </summary>
        private void MessagesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (string message in e.NewItems)
                {
                    Console.WriteLine(message);
                }
            }
        }

        public ObservableCollection<string> Messages
        {
            get { return _messages; }
            set { _messages = value; }
        }
    }
}
