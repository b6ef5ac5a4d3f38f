/*
 * Keeps a last-in-first-out history of navigation event args tied to a toolbar back button. Add
 * pushes an entry and shows the button. Clicking the button raises Back with the newest entry,
 * then pops it, and hides the button once the stack is empty. Clear and Dispose both dispose every
 * stored entry. Dispose also unhooks the click handler and nulls both fields.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.EventArgs;
using DevComponents.DotNetBar;

namespace PrireNor.PM.UI.Logic
{
    public class HistoryManager : IDisposable
    {
        ButtonItem _backButton;
        Stack<BaseElementEventArgs> _historyStack;

        public event EventHandler<BaseElementEventArgs> Back;

        public HistoryManager(ButtonItem backButton)
        {
            if (backButton == null)
            {
                throw new ArgumentException("The back button can't be null", "backButton");
            }

            // The history buttons
            _backButton = backButton;
            // The button's click event holds a reference to this manager, so Dispose removes this
            // handler.
            _backButton.Click += BackButton_Click;

            _historyStack = new Stack<BaseElementEventArgs>();
        }

        protected virtual void OnBack(BaseElementEventArgs e)
        {
            if (Back != null)
            {
                Back(this, e);
            }
        }

        public BaseElementEventArgs Current
        {
            get
            {
                // Returns null on an empty stack, where Peek would throw.
                if(_historyStack.Count > 0)
                {
                    return _historyStack.Peek();
                }

                return null;
            }
        }
         
        public void Add(BaseElementEventArgs item)
        {
            _historyStack.Push(item);
            _backButton.Visible = true;
        }

        public void Clear()
        {
            foreach (BaseElementEventArgs args in _historyStack)
            {
                args.Dispose();
            }
            // The entries are emptied after disposal so that Current can never return an entry
            // that has already been disposed.
            _historyStack.Clear();

            _backButton.Visible = false;
        }

        #region Button Events

        private void BackButton_Click(object sender, EventArgs e)
        {
            if (_historyStack.Count > 0)
            {
                // Peek comes before Pop, so Current still returns this entry while the Back
                // handlers run.
                BaseElementEventArgs item = _historyStack.Peek();
                OnBack(item);
                _historyStack.Pop();

                if (_historyStack.Count == 0)
                {
                    _backButton.Visible = false;
                }
            }
        }

        #endregion

        public void Dispose()
        {
            if (_backButton != null)
            {
                _backButton.Click -= BackButton_Click;
                _backButton = null;
            }

            if (_historyStack != null)
            {
                foreach (BaseElementEventArgs args in _historyStack)
                {
                    args.Dispose();
                }
                _historyStack.Clear();
                _historyStack = null;
            }
        }
    }
}
