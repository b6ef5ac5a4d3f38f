/*
 * Binds an ObservableCollection of strings to a list box by subscribing to the collection's
 * changes. On each change it rebuilds the whole list, moving to the UI thread first when needed.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Forms;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    /// <summary>
    /// Shows the messages of the run in a list; every change of the collection is mirrored into
    /// the list box.
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public partial class MessagesView : UserControl, IMessagesView
    {
        private ObservableCollection<string> _messages;

        public MessagesView()
        {
            InitializeComponent();
            Messages = new ObservableCollection<string>();
        }

        public ObservableCollection<string> Messages
        {
            get { return _messages; }
            set
            {
                // The old collection is unsubscribed first, so it no longer drives this control; a
                // null value leaves the list empty.
                if (_messages != null) _messages.CollectionChanged -= MessagesOnCollectionChanged;
                _messages = value;
                if (_messages != null) _messages.CollectionChanged += MessagesOnCollectionChanged;
                RefreshList();
            }
        }

        private void MessagesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Messages come from the test run's threads as well.
            if (InvokeRequired)
            {
                // BeginInvoke queues the refresh and returns at once, so the list shows the
                // collection as it stands when the refresh runs.
                BeginInvoke((MethodInvoker)RefreshList);
                return;
            }

            RefreshList();
        }

        private void RefreshList()
        {
            MessagesListBox.BeginUpdate();
            MessagesListBox.Items.Clear();
            if (_messages != null)
            {
                foreach (var message in _messages)
                {
                    MessagesListBox.Items.Add(message);
                }
            }
            MessagesListBox.EndUpdate();
            // Scrolls to the newest message; with 30 items TopIndex becomes 29.
            if (MessagesListBox.Items.Count > 0) MessagesListBox.TopIndex = MessagesListBox.Items.Count - 1;
        }
    }
}
