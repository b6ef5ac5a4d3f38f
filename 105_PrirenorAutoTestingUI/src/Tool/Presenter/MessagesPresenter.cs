/*
 * Keeps the messages view in step with the shared messages collection. Callers add or clear
 * through the presenter, which changes the model. The model's CollectionChanged handler then
 * copies each change into the view's own Messages list.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs;
using Prirenor.AutoTesting.UI.Tool.Model;
using Prirenor.AutoTesting.UI.Tool.View;
using Prirenor.AutoTesting.UI.Tool.View.ViewFactory;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.Presenter
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class MessagesPresenter : IMessagesPresenter
    {
        private readonly IMessagesModel _model;
        private readonly IMessagesView _view;

        public MessagesPresenter(IMessagesViewFactory viewFactory, IMessagesModel model)
        {
            _view = viewFactory.GetInstance(Launcher.ApplicationType);
            _model = model;
            // Subscribing in the constructor means that messages added to the model before this
            // presenter exists are never copied to the view.
            _model.CollectionChanged += MessagesModelCollectionChanged;
        }

        private void MessagesModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Clear on the model raises Reset with no item list, so the view is cleared directly
            // instead.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                _view.Messages.Clear();
                return;
            }

            // Remove and Replace also land here; only their new items are copied, and a Remove has
            // null NewItems, so it copies nothing.
            if (e.NewItems != null)
                UpdateMessagesViewWithModel(e.NewItems);
        }

        private void UpdateMessagesViewWithModel(IList newItems)
        {
            // Items are appended in the order the event lists them, after the messages already
            // shown.
            foreach (string message in newItems)
            {
                _view.Messages.Add(message);
            }
        }

        public void AddMessage(string message)
        {
            _model.Add(message);
        }

        public void ClearMessages()
        {
            _model.Clear();
        }
    }
}
