using System;
using PrireNor.PM.BusinessEntities.EventArgs;
using System.Runtime.InteropServices;

namespace PrireNor.PM.UI.Controls.Collaboration.Comments
{
    /// <summary>
    /// Exposed to COM so script in the comments page can call back into the control: reply, go to
    /// the element, show a user, delete, categories, refresh and filters. Each call raises the event
    /// of the same name, which the comments control handles.
    /// </summary>
    [ComVisible(true)]
    public class CommentEventHandler
    {
        #region Events

        public event EventHandler<ItemEventArgs<Guid>> ReplyCommentEvent;
        public event EventHandler<ItemEventArgs<Guid>> GoToElementEvent;
        public event EventHandler<ItemEventArgs<string>> ShowUserInfoEvent;
        public event EventHandler<ItemEventArgs<Guid>> DeleteCommentEvent;
        public event EventHandler ShowAllCommentsEvent;
        public event EventHandler FilterCategoriesEvent;
        public event EventHandler<ItemEventArgs<Guid>> AssignCategoryEvent;
        public event EventHandler RefreshEvent;
        public event EventHandler ClearFilterEvent;

        #endregion Events

        #region Methods

        /// <summary>
        /// Empty or null ids are ignored; any other id must be a valid Guid string.
        /// </summary>
        public void ReplyComment(string id)
        {
            RaiseWithId(ReplyCommentEvent, id);
        }

        public void GoToElement(string id)
        {
            RaiseWithId(GoToElementEvent, id);
        }

        public void ShowUserInfo(string name)
        {
            if (String.IsNullOrEmpty(name)) return;
            ItemEventArgs<string> args = new ItemEventArgs<string>();
            args.Item = name;
            if (ShowUserInfoEvent != null) ShowUserInfoEvent(this, args);
        }

        public void DeleteComment(string id)
        {
            RaiseWithId(DeleteCommentEvent, id);
        }

        public void ShowAllComments()
        {
            if (ShowAllCommentsEvent != null) ShowAllCommentsEvent(this, EventArgs.Empty);
        }

        public void FilterCategories()
        {
            if (FilterCategoriesEvent != null) FilterCategoriesEvent(this, EventArgs.Empty);
        }

        public void AssignCategory(string id)
        {
            RaiseWithId(AssignCategoryEvent, id);
        }

        public void Refresh()
        {
            if (RefreshEvent != null) RefreshEvent(this, EventArgs.Empty);
        }

        public void ClearFilter()
        {
            if (ClearFilterEvent != null) ClearFilterEvent(this, EventArgs.Empty);
        }

        private void RaiseWithId(EventHandler<ItemEventArgs<Guid>> handler, string id)
        {
            if (String.IsNullOrEmpty(id)) return;
            ItemEventArgs<Guid> args = new ItemEventArgs<Guid>();
            args.Item = new Guid(id);
            if (handler != null) handler(this, args);
        }

        #endregion Methods
    }
}
