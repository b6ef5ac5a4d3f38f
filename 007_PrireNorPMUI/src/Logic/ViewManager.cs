using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces;

namespace PrireNor.PM.UI.Logic
{
    /// <summary>
    /// Class ViewManager.
    /// </summary>
    public class ViewManager : IDisposable
    {
        /// <summary>
        /// The element manager is the single sink for commands raised by views and the source of
        /// executed-command notifications sent back to them.
        /// </summary>
        private IElementManager _elementManager;
        private List<IView> _views = new List<IView>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewManager"/> class.
        /// </summary>
        public ViewManager()
        {
        }

        /// <summary>
        /// Gets or sets the element manager.
        /// </summary>
        /// <value>The element manager.</value>
        public IElementManager ElementManager
        {
            get
            {
                return this._elementManager;
            }

            set
            {
                // Unhooking the old manager first keeps a replaced manager from still pushing
                // notifications into this instance.
                if (this._elementManager != null)
                {
                    this._elementManager.CommandExecuted -= this.OnElementManagerCommandExecuted;
                }

                this._elementManager = value;

                if (this._elementManager != null)
                {
                    this._elementManager.CommandExecuted += this.OnElementManagerCommandExecuted;
                }
            }
        }

        /// <summary>
        /// Clear views
        /// </summary>
        public void ClearViews()
        {
            // Iterates over a copy because RemoveView mutates the list during the loop.
            IView[] views = this._views.ToArray();
            foreach (IView view in views)
            {
                this.RemoveView(view);
            }

            // Every view was already removed above; this clear only ensures the list ends empty.
            this._views.Clear();
        }

        /// <summary>
        /// Adds the view.
        /// </summary>
        /// <param name="view">The view.</param>
        public void AddView(IView view)
        {
            // Duplicates are ignored so a view is never subscribed twice and never receives its
            // own command twice.
            if (this._views.Contains(view))
            {
                return;
            }

            view.ExecutingCommand += this.OnViewExecutingCommand;
            this._views.Add(view);
        }

        /// <summary>
        /// Removes the view.
        /// </summary>
        /// <param name="view">The view.</param>
        public void RemoveView(IView view)
        {
            // Unsubscribing only views that are in the list keeps an unknown view from losing a
            // handler this manager did not add.
            if (this._views.Contains(view))
            {
                view.ExecutingCommand -= this.OnViewExecutingCommand;
                this._views.Remove(view);
            }
        }

        /// <summary>
        /// Called when [element manager command executed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.BaseCommandEventArgs"/> instance containing the event data.</param>
        private void OnElementManagerCommandExecuted(object sender, BaseCommandEventArgs e)
        {
            // A snapshot is used so a view may add or remove views while handling the
            // notification.
            IView[] views = this._views.ToArray();
            foreach (IView view in views)
            {
                view.OnCommandExecuted(e);
            }
        }

        /// <summary>
        /// Called when [view executing command].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.BaseCommandEventArgs"/> instance containing the event data.</param>
        private void OnViewExecutingCommand(object sender, BaseCommandEventArgs e)
        {
            IView view = sender as IView;
            // Commands are forwarded only from registered views, and are dropped silently while no
            // element manager is set.
            if (this._elementManager != null && view != null && this._views.Contains(view))
            {
                this._elementManager.ExecuteCommand(e);
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            if (this._elementManager != null)
            {
                // The manager is detached before views are released, so no notification reaches a
                // view halfway through teardown.
                this._elementManager.CommandExecuted -= OnElementManagerCommandExecuted;
                this._elementManager = null;
            }

            IView[] views = this._views.ToArray();
            foreach (IView view in views)
            {
                this.RemoveView(view);
            }
        }
    }
}
