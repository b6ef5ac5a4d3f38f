using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.Resources.UI.Controls;

namespace PrireNor.PM.UI.Controls.Collaboration.Comments
{
	public class CommentController : IDisposable
	{
		#region Members

		// Constants
		private const string MODEL = "modelComments";

		//members
		private DiagramModel _diagramModel;
		private IPersistenceManager<DiagramModel, ElementType> _persistenceManager;
		private CommentsControl _commentsControl;
		private Dictionary<string, CommentCollection> _allComments;
		private List<Guid> _elementsWithComments = new List<Guid>();
		private int counterReplies;
		private int counterComments;
		private GraphicalElementBase _currentElement;
		private string _currentDiagramId;
		private Category _category;

		#endregion
	
		#region Event Handlers

		#region GotToElement

		/// <summary>
		/// Occurs when go to element is clicked
		/// </summary>
		public event EventHandler<ItemEventArgs<Guid>> GoToElement;

		#endregion

		#region UserLinkClicked

		/// <summary>
		/// Occurs when user link is clicked
		/// </summary>
		public event EventHandler<ItemEventArgs<String>> UserLinkClicked;

		#endregion

		#region EditCategoriesClicked

		/// <summary>
		/// Occurs when edit categories is clicked
		/// </summary>
		public event EventHandler EditCategoriesClicked;

		#endregion

		#endregion

		#region Properties
		/// <summary>
		/// Property to access or to modifiy DiagramModel
		/// </summary>
		public DiagramModel DiagramModel
		{
			get
			{
				return _diagramModel;
			}
			set
			{
				this._diagramModel = value;
				// The control is kept in sync only when it is already assigned. A control assigned
				// later does not receive the current model here.
				if (this._commentsControl != null)
				{
					this._commentsControl.DiagramModel = value;
				}
			}
		}

		/// <summary>
		/// Property to access or to modifiy PersistenceManager
		/// </summary>
		public IPersistenceManager<DiagramModel, ElementType> PersistenceManager
		{
			get
			{
				return _persistenceManager;
			}
			set
			{
				_persistenceManager = value;
			}
		}

		/// <summary>
		/// Property to access or to modifiy CommentsControl
		/// </summary>
		public CommentsControl CommentsControl
		{
			get
			{
				return _commentsControl;
			}
			set
			{
				_commentsControl = value;
				// Handlers are added on every set and are not removed from a previously assigned
				// control. Assigning the same control twice makes each event run twice.
				this.InitializeCommentsControl();
			}
		}

		/// <summary>
		/// Property to access ElementsWithComments collection
		/// </summary>
		public List<Guid> ElementsWithComments
		{
			get
			{
				return _elementsWithComments;
			}
		}

		#endregion

		#region On Raise

		/// <summary>
		/// Manage custom event go to element
		/// </summary>
		/// <param name="e">parameter of the event</param>
		protected virtual void OnGoToElement(ItemEventArgs<Guid> e)
		{
			if (this.GoToElement != null)
			{
				GoToElement(this, e);
			}
		}

		/// <summary>
		/// Manage custom event user link clicked
		/// </summary>
		/// <param name="e">parameter of the event</param>
		protected virtual void OnUserLinkClicked(ItemEventArgs<String> e)
		{
			if (this.UserLinkClicked != null)
			{
				UserLinkClicked(this, e);
			}
		}

		/// <summary>
		/// Manage custom event edit categories clicked
		/// </summary>
		/// <param name="e">parameter of the event</param>
		protected virtual void OnEditCategoriesClicked(EventArgs e)
		{
			if (this.EditCategoriesClicked != null)
			{
				EditCategoriesClicked(this, e);
			}
		}
        #endregion

		#region Methods

		/// <summary>
		/// Gets the localized color resource string for a category color
		/// </summary>
		/// <param name="color">comment category color</param>
		/// <returns>texto for color</returns>
		public static string GetResourceText(CommentCategory color)
		{
			switch (color)
			{
				case CommentCategory.Orange:
					return CaptionStrings.OrangeCategory;
				case CommentCategory.Red:
					return CaptionStrings.RedCategory;
				case CommentCategory.Yellow:
					return CaptionStrings.YellowCategory;
				case CommentCategory.Blue:
					return CaptionStrings.BlueCategory;
				case CommentCategory.Purple:
					return CaptionStrings.PurpleCategory;
				case CommentCategory.Green:
					return CaptionStrings.GreenCategory;
				// Any color without a mapping shows no text.
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Sets the display text of the comment categories
		/// </summary>
		public void InitializeCategories()
		{
			if (_diagramModel == null)
			{
				return;
			}

			// An empty custom text falls back to the localized color name, so every category has
			// display text.
			foreach (Category category in _diagramModel.CommentCategories)
			{
				if (string.IsNullOrEmpty(category.Text))
				{
					category.ResourceText = GetResourceText(category.Color);
				}
				else
				{
					category.ResourceText = category.Text;
				}
			}
		}
		/// <summary>
		/// Populates the Comments
		/// </summary>
		/// <param name="selectedDiagramId">selected diagram identifier</param>
		public void InitializeComments(string selectedDiagramId)
		{
			if (_persistenceManager != null && _diagramModel != null)
			{
				// Loading happens before the current user is read, and before the view is rebuilt
				// from UserComments.
				_persistenceManager.LoadComments(_diagramModel);

				_currentElement = null;
				// With no selected diagram, comments not tied to a diagram are shown.
				_currentDiagramId = MODEL;
				if (!string.IsNullOrEmpty(selectedDiagramId))
				{
					_currentDiagramId = selectedDiagramId;
				}

				// Setting current user to know if we can delete or not
				_commentsControl.CurrentUser = _persistenceManager.UserManager.CurrentUser.Name;

				// Filter by category
				_category = null;

				this.RefreshComments();
			}
		}

		/// <summary>
		/// Shows comments for a specific element
		/// </summary>
		/// <param name="selectedDiagramId">selected diagram identifier</param>
		/// <param name="element">graphical element</param>
		public void ShowElementComments(string selectedDiagramId, GraphicalElementBase element)
		{
			_currentDiagramId = MODEL;
			if(!string.IsNullOrEmpty(selectedDiagramId))
			{
				_currentDiagramId = selectedDiagramId;
			}

			// Load comments recovering those that haven't been loaded yet
			_persistenceManager.LoadComments(_diagramModel);

			_currentElement = element;

			// Filter by category
			_category = null;
			_commentsControl.SetCategory(_category);

			this.LoadAllComments();

			// A null or empty selected id falls back to the model key, as set above.
			CommentCollection comments = this.FindComments(_currentDiagramId, element.Id);

			if (element != null && comments != null)
			{

				// Sort comments by date(newest first)
				this.SortComments(comments);

				// show comments in control
				_commentsControl.ShowElementComments(element, comments);
			}
		}

		/// <summary>
		/// Manage changes in collection of user comments
		/// </summary>
		/// <param name="userName">Changes comments username</param>
		public void CommentsChanged(string userName)
		{
			//ignore if current user made the changes
			if (String.Compare(_persistenceManager.UserManager.CurrentUser.Name, userName, true) == 0)
			{
				return;
			}

			//load user info if it is necessary
			if (!_diagramModel.UserComments.ContainsKey(userName))
			{
				_persistenceManager.LoadUserInfo(_diagramModel, userName);
			}

			//check if user is in list
			if (_diagramModel.UserComments.ContainsKey(userName))
			{
				// update stays true only when nothing new was found. In that case the cache is
				// quietly reloaded and no notification is shown. Once anything is counted, the
				// cache is left stale so the same items count again on the next change.
				bool update = true;
				CommentCollection comments = _diagramModel.UserComments[userName];
				if (comments == null)
				{
					return;
				}

				counterReplies = 0;
				counterComments = 0;

				foreach (Comment comment in comments)
				{
					// if load comments for diagram
					if (_currentDiagramId.CompareTo(MODEL) == 0 && comment.RelatedDiagramId == null)
					{
						// show only model's comments
					}
					// Not show comments for other diagram
					else if (comment.RelatedDiagramId == null || comment.RelatedDiagramId.Value.ToString().CompareTo(_currentDiagramId) != 0)
					{
						continue;
					}

					//check if there are new comments
					if (comment.ReplyTo != null && comment.ReplyTo.Value.CompareTo(Guid.Empty) != 0)
					{
						// Not count replies to another replies, only replies to existing comments
						if (!ExistCommentInReplies(comment) && ExistRepliedComment(comment.ReplyTo.Value))
						{
							// show only replies to comments, no replies of replies
							counterReplies++;
							update = false;
						}
					}
					else
					{
						String modelId = MODEL;
						if (comment.RelatedDiagramId != null)
						{
							modelId = comment.RelatedDiagramId.Value.ToString();
						}        
						// if diagramModel not exists added key
						if (!_allComments.ContainsKey(modelId))
						{
							// The empty collection is added only so the Contains check below has a
							// key to look in. A top-level comment for a diagram with no cached
							// comments is then counted as new.
							_allComments.Add(modelId, new CommentCollection());
						}
						
                        if (!_allComments[modelId].Contains(comment.Id))
						{
							counterComments++;
							update = false;
						}
					}

					//update list of these elements that have comments
					if (comment.RelatedElementId != null 
						&& comment.RelatedElementId.Value.CompareTo(Guid.Empty) != 0 
						&& !_elementsWithComments.Contains(comment.RelatedElementId.Value))
					{
						_elementsWithComments.Add(comment.RelatedElementId.Value);
					}
				}

				if (update)
				{
					this.LoadAllComments();
					//loaded comments is updated
					return;
				}

				// Builds, for example, "3 new comments, 1 new reply" from the localized formats.
				// The singular format is used only when the count is exactly 1.
				string message = string.Empty;
				if (counterComments > 0)
				{
					if (counterComments > 1)
					{
                        message += string.Format(CaptionStrings.Comments_NewComments, counterComments.ToString()); 
                    }
					else if (counterComments == 1)
					{
                        message += string.Format(CaptionStrings.Comments_NewComment, counterComments.ToString());
                    }
				}
				if (counterReplies > 0)
				{
					if (!string.IsNullOrEmpty(message))
					{
						message += ", ";
					}

					if (counterReplies > 1)
					{
                        message += string.Format(CaptionStrings.Comments_NewReplies, counterReplies.ToString());
                    }
					else if (counterReplies == 1)
					{
                        message += string.Format(CaptionStrings.Comments_NewReply, counterReplies.ToString());
                    }
				}

				if (counterComments > 0 || counterReplies > 0)
				{
					_commentsControl.ShowNewComments(message);
				}
			}
		}

		/// <summary>
		/// Could the comment control to show all the comments
		/// </summary>
		public bool DisplayAllComments 
		{
			set 
			{
				_commentsControl.DisplayAllComments = value;
			}		
		}

		/// <summary>
		/// Delete comments
		/// </summary>
		/// <param name="option">option deletion</param>
		/// <param name="time">time of deletion</param>
		public void DeleteComments(CommentEliminatorOption option, CommentEliminatorTime time)
		{
			// Each period counts back from the start of today for weeks and from the current
			// moment for months.
			DateTime limitTime = new DateTime();

			switch (time)
			{
				case CommentEliminatorTime.LastWeek:
					limitTime = DateTime.Today.AddDays(-7);
					break;
				case CommentEliminatorTime.LastTwoWeeks:
					limitTime = DateTime.Today.AddDays(-14);
					break;
				case CommentEliminatorTime.LastMonth:
					limitTime = DateTime.Now.AddMonths(-1);
					break;
				case CommentEliminatorTime.LastThreeMonths:
					limitTime = DateTime.Now.AddMonths(-3);
					break;
				case CommentEliminatorTime.All:
					limitTime = DateTime.Now;
					break;
			}

			switch (option)
			{
				// delete my comments
				case CommentEliminatorOption.Mine:
					if (_diagramModel.UserComments.ContainsKey(_persistenceManager.UserManager.CurrentUser.Name))
					{
						CommentCollection comments = _diagramModel.UserComments[_persistenceManager.UserManager.CurrentUser.Name];
						if (comments != null)
						{
							this.DeleteComments(_persistenceManager.UserManager.CurrentUser.Name, comments, limitTime);
						}
					}
					break;

				// delete all comments
				case CommentEliminatorOption.AllUsers:
					foreach (UserInfo user in _diagramModel.Users)
					{
						if (_diagramModel.UserComments.ContainsKey(user.Name))
						{
							CommentCollection comments = _diagramModel.UserComments[user.Name];
							if (comments != null)
							{
								this.DeleteComments(user.Name, comments, limitTime);
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// Clear collection of related elements having comments
		/// </summary>
		public void ClearRelatedElements()
		{
			this._elementsWithComments.Clear();
		}

		/// <summary>
		/// Refresh comments command
		/// </summary>
		public void RefreshComments()
		{
			this.LoadAllComments();

			// Filter by category
			this.FilterComments(_category);
			_commentsControl.SetCategory(_category);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Initialize comments control giving a details for comments
		/// </summary>
		private void InitializeCommentsControl()
		{
			if (_commentsControl != null)
			{
				// add handlers for events
				_commentsControl.ShowAllComments += new EventHandler(CommentsControl_ShowAllComments);
				_commentsControl.CreateComment += new EventHandler<CommentEventArgs>(CommentsControl_CreateComment);
				_commentsControl.ShowUserInfo += new EventHandler<ItemEventArgs<string>>(CommentsControl_ShowUserInfo);
				_commentsControl.GoToElement += new EventHandler<ItemEventArgs<Guid>>(CommentsControl_GoToElement);
				_commentsControl.DeleteComment += new EventHandler<ItemEventArgs<Guid>>(CommentsControl_DeleteComment);
				_commentsControl.FilterComments += new EventHandler<CategoryEventArgs>(CommentsControl_FilterComments);
				_commentsControl.AssignCategory += new EventHandler<CategoryEventArgs>(CommentsControl_AssignCategory);
				_commentsControl.RefreshComments += new EventHandler(CommentsControl_RefreshComments);
				_commentsControl.EditCategories += new EventHandler(CommentsControl_EditCategories);
			}
		}

		/// <summary>
		/// Loads and shows comments
		/// </summary>
		private void LoadShowComments()
		{
			counterComments = 0;
			counterReplies = 0;
			_currentElement = null;

			LoadAllComments();

			// A diagram with a cache entry but no comments leaves the control as it is. Only a
			// missing key clears it.
			if (_allComments.ContainsKey(_currentDiagramId))
			{
				CommentCollection commentCollection = _allComments[_currentDiagramId];
				if (commentCollection != null && commentCollection.Count > 0)
				{
					// Sort comments by date(newest first)
					this.SortComments(commentCollection);

					// show comments in control
					this.ShowComments(commentCollection);
				}
			}
			else
			{
				_commentsControl.ClearComments();
			}
		}

		/// <summary>
		/// Load all comments
		/// </summary>
		private void LoadAllComments()
		{
			// The cache is rebuilt from scratch on every call, so clones and attached replies from
			// a previous load never pile up. The element list below is only added to and is never
			// rebuilt here.
			_allComments = new Dictionary<string, CommentCollection>();
			if (_diagramModel.UserComments != null)
			{
				foreach (KeyValuePair<string, CommentCollection> item in _diagramModel.UserComments)
				{
					// comments of this user
					foreach (Comment originalComment in item.Value)
					{
						// no adding repies
						if (originalComment.ReplyTo == null || originalComment.ReplyTo.Value.CompareTo(Guid.Empty) == 0)
						{
							// The clone gets a User and, later, Replies added to it, so the
							// comments stored in the diagram model are never changed by display
							// preparation.
							Comment comment = (Comment)originalComment.Clone();
							comment.User = this.GetUser(item.Key);
							String modelId = MODEL;
							if (originalComment.RelatedDiagramId != null)
							{
								modelId = originalComment.RelatedDiagramId.Value.ToString();
							}
							// if diagramModel not exists added key
							if (!_allComments.ContainsKey(modelId))
							{
								_allComments.Add(modelId, new CommentCollection());
							}
							_allComments[modelId].Add(comment);
						}

						//update list of these elements that have comments
						if (originalComment.RelatedElementId != null 
							&& originalComment.RelatedElementId.Value.CompareTo(Guid.Empty) != 0 
							&& !_elementsWithComments.Contains(originalComment.RelatedElementId.Value))
						{
							_elementsWithComments.Add(originalComment.RelatedElementId.Value);
						}
					}
				}

				// replies of this user. must be add after
				foreach (KeyValuePair<string, CommentCollection> item in _diagramModel.UserComments)
				{
					foreach (Comment originalReply in item.Value)
					{
						if (originalReply.ReplyTo != null && originalReply.ReplyTo.Value.CompareTo(Guid.Empty) != 0)
						{
							String modelId = MODEL;
							if (originalReply.RelatedDiagramId != null)
							{
								modelId = originalReply.RelatedDiagramId.Value.ToString();
							}

							if (_allComments.ContainsKey(modelId))
							{
								// Indexing a CommentCollection by Guid looks a comment up by its
								// id; a reply is attached only when the comment it answers is a
								// top-level comment of the same diagram key, so replies to replies
								// are not shown as nested entries.
								Comment comment = _allComments[modelId][originalReply.ReplyTo.Value];
								// add reply to comment. works without copy
								if (comment != null && !comment.Replies.Contains(originalReply.Id))
								{
									Comment reply = (Comment)originalReply.Clone();
									reply.User = this.GetUser(item.Key);
									comment.Replies.Add(reply);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Show comments in control
		/// </summary>
		/// <param name="comments">collection of comments</param>
		private void ShowComments(CommentCollection comments)
		{
			if (_commentsControl != null)
			{
				_commentsControl.ShowComments(comments);
			}
		}

		/// <summary>
		/// Sort comments by date(newest first)
		/// </summary>
		/// <param name="comments">collection of comments</param>
		private void SortComments(CommentCollection comments)
		{
			// Top-level comments are sorted newest first, and replies under each comment oldest
			// first.
			comments.Sort(delegate(Comment p1, Comment p2) { return p2.Time.CompareTo(p1.Time); });

			foreach (Comment comment in comments)
			{
				// Replies are sorted oldest first, so a conversation reads downward.
				comment.Replies.Sort(delegate(Comment p1, Comment p2) { return p1.Time.CompareTo(p2.Time); });
			}
		}

		/// <summary>
		/// Returns the collection of comments assigned to a specific element
		/// </summary>
		/// <param name="selectedDiagramId">selected diagram identifier</param>
		/// <param name="elementId">identified of the selected element</param>
		/// <returns>comments collection</returns>
		private CommentCollection FindComments(string selectedDiagramId, Guid elementId)
		{
			CommentCollection taskComments = new CommentCollection();

			// The diagram key must match the key used in _allComments: a Guid string, or the model
			// key for comments with no diagram.
			if (_allComments != null && _allComments.ContainsKey(selectedDiagramId))
			{
				foreach (Comment comment in _allComments[selectedDiagramId])
				{
					// comments on task are comments with RelatedElementId
					if (comment.RelatedElementId != null && 
						comment.RelatedElementId.Value.CompareTo(elementId) == 0)
					{
						taskComments.Add(comment);
					}
				}
			}

			return taskComments;
		}

		/// <summary>
		/// Filter comments by category
		/// </summary>
		/// <param name="comments">comments collection</param>
		/// <param name="category">category for filtering</param>
		/// <returns>list of filtered comments</returns>
		private CommentCollection FilterComments(CommentCollection comments, CommentCategory category)
		{
			CommentCollection commentsFiltrados = new CommentCollection();

			// find comments of this category
			foreach (Comment comment in comments)
			{
				// Categories are stored on a comment as the integer value of the color written as
				// a string. Comments with no category never match a filter.
				if (!string.IsNullOrEmpty(comment.CategoryColor) && comment.CategoryColor.CompareTo(((int)category).ToString()) == 0)
				{
					commentsFiltrados.Add(comment);
				}
			}

			return commentsFiltrados;
		}

		/// <summary>
		/// Creates a comment related to current user
		/// </summary>
		/// <param name="comment">comment</param>
		private void CreateCurrentUserComment(Comment comment)
		{
			if (comment != null)
			{
				// Any diagram id other than the model key must be a Guid string, because it is
				// parsed here.
				if (_currentDiagramId.CompareTo(MODEL) != 0)
				{
					comment.RelatedDiagramId = new Guid(_currentDiagramId);
				}

				if (!_diagramModel.UserComments.ContainsKey(_persistenceManager.UserManager.CurrentUser.Name))
				{
					_diagramModel.UserComments.Add(_persistenceManager.UserManager.CurrentUser.Name, new CommentCollection());
				}
				_diagramModel.UserComments[_persistenceManager.UserManager.CurrentUser.Name].Add(comment);
				// Comments are persisted twice, once directly and once through PersistComments.
				// The filter is then reset so the new comment is visible.
				_persistenceManager.PersistComments(_diagramModel);

				// Saves the model a second time through the wrapper method.
				this.PersistComments();

				// Filter by category
				_category = null;

				this.RefreshComments();
			}
		}

		/// <summary>
		/// Checks if a comment is a reply of a loaded comment
		/// </summary>
		/// <param name="comment">comment</param>
		/// <returns>true if the comment is among the replies</returns>
		private bool ExistCommentInReplies(Comment comment)
		{
			string diagramId = MODEL;
			if (comment.RelatedDiagramId != null)
			{
				diagramId = comment.RelatedDiagramId.ToString();
			}

			// Throws KeyNotFoundException when no top-level comment was cached for this diagram
			// key.
			CommentCollection comments = _allComments[diagramId];
			if (comments != null)
			{
				foreach (Comment c in comments)
				{
					if (c.Replies.Contains(comment.Id))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Serialize comments
		/// </summary>
		private void PersistComments()
		{
			_persistenceManager.PersistComments(_diagramModel);
		}

		/// <summary>
		/// Gets user of the application
		/// </summary>
		/// <param name="userName">username</param>
		/// <returns>user</returns>
		private UserInfo GetUser(string userName)
		{
			// The Users indexer is expected to return null for an unknown name. In that case the
			// user is loaded and returned.
			UserInfo user = _diagramModel.Users[userName];
			if (user == null)
			{
				user = _persistenceManager.LoadUserInfo(_diagramModel, userName);
			}
			return user;
		}

		/// <summary>
		/// Returns the number of comments related to a element
		/// </summary>
		/// <param name="elementId">element Id</param>
		/// <returns>number of comments</returns>
		private int GetRelatedComments(Guid elementId)
		{
			int count = 0;
			if (_allComments != null)
			{
				foreach (KeyValuePair<String, CommentCollection> item in _allComments)
				{
					// comments on task are comments with RelatedElementId
					foreach (Comment comment in item.Value)
					{
						if (comment.RelatedElementId != null && comment.RelatedElementId.Value.CompareTo(elementId) == 0)
						{
							count += 1;
						}
					}
				}
			}

			return count;
		}

		/// <summary>
		/// Delete a specific comment by his id
		/// </summary>
		/// <param name="commentId">comment Id</param>
		private void DeleteComment(Guid commentId)
		{
			// delete our comments only
			if (_diagramModel.UserComments.ContainsKey(_persistenceManager.UserManager.CurrentUser.Name))
			{
				Comment comment = _diagramModel.UserComments[_persistenceManager.UserManager.CurrentUser.Name].GetComment(commentId);
				if (comment == null)
				{
					return;
				}

				//check if this comment was the last comment on this element
				if (comment.RelatedElementId != null && comment.RelatedElementId.Value.CompareTo(Guid.Empty) != 0)
				{
					// The element loses its marker only when this comment is the last cached
					// top-level comment on it. GetRelatedComments counts the cached clones, and
					// replies are not counted.
					if (this.GetRelatedComments(comment.RelatedElementId.Value) == 1)
					{
						if (_elementsWithComments.Contains(comment.RelatedElementId.Value))
						{
							_elementsWithComments.Remove(comment.RelatedElementId.Value);
						}
					}
				}

				// Search and delete replies to this comment
				if (_allComments.ContainsKey(_currentDiagramId))
				{
					Comment toDelete = _allComments[_currentDiagramId][commentId];
					if (toDelete != null && toDelete.Replies.Count > 0)
					{
						CommentCollection replies = _diagramModel.UserComments[_persistenceManager.UserManager.CurrentUser.Name];

						foreach (Comment reply in toDelete.Replies)
						{
							replies.Remove(reply.Id);
						}
					}
				}

				//finally delete comment
				_diagramModel.UserComments[_persistenceManager.UserManager.CurrentUser.Name].Remove(commentId);
				_persistenceManager.PersistComments(_diagramModel);

				this.RefreshComments();
			}
		}

		/// <summary>
		/// Check if the collection of comments has a comment by his Id
		/// </summary>
		/// <param name="repliedCommentId">replied comment Id</param>
		/// <returns>true if exist</returns>
		private bool ExistRepliedComment(Guid repliedCommentId)
		{
			foreach (KeyValuePair<String, CommentCollection> item in _diagramModel.UserComments)
			{
				foreach (Comment comment in item.Value)
				{
					if (comment.Id.CompareTo(repliedCommentId) == 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Deletes comments earlier than time
		/// </summary>
		/// <param name="userName">owner of the comments</param>
		/// <param name="collection">comment collection</param>
		/// <param name="time">comments limit time</param>
		private void DeleteComments(String userName, CommentCollection collection, DateTime time)
		{
			// Deletes every comment of this user whose time is before the limit. With Everything
			// the limit is now, so all existing comments go. Replies are matched by their own
			// time, not by their parent's.
			List<Comment> toDeleteList = collection.FindAll(value => value.Time < time);

			// FindAll returns an empty list when nothing matches, so the collection is still
			// persisted and the view is refreshed even when nothing was deleted.
			if (toDeleteList != null)
			{
				foreach (Comment comment in toDeleteList)
				{
					collection.Remove(comment);
				}

				_persistenceManager.PersistComments(_diagramModel, userName);

				// The whole marker list is cleared and not rebuilt by the refresh below.
				// LoadAllComments only adds elements, and here it starts from empty, so only
				// elements that still have comments are marked again.
				_elementsWithComments.Clear();

				this.RefreshComments();
			}
		}

		/// <summary>
		/// Filter comments by category
		/// </summary>
		/// <param name="category">category for filtering</param>
		private void FilterComments(Category category)
		{
			// The filter is stored before showing, so later refreshes keep using it. A null filter
			// shows either the whole diagram or the current element again.
			_category = category;

			if (category == null)
			{
				if (_currentElement == null)
				{
					this.LoadShowComments();
				}
				else
				{
					// This reloads comments from persistence and resets _category to null.
					// Filtering a single element with no category therefore always goes through a
					// full reload.
					this.ShowElementComments(_currentDiagramId, _currentElement);
				}
			}
			else
			{
				CommentCollection comments = new CommentCollection();

				if (_currentElement == null)
				{
					if (_allComments.ContainsKey(_currentDiagramId))
					{
						comments = FilterComments(_allComments[_currentDiagramId], category.Color);
					}
				}
				else
				{
					// Filtering works on the cached clones, so the filtered view shows the replies
					// attached during the last load.
					comments = FilterComments(FindComments(_currentDiagramId, _currentElement.Id), category.Color);
				}

				if (comments != null)
				{
					// Sort comments by date(newest first)
					this.SortComments(comments);

					// show comments in control
					this.ShowComments(comments);
				}
			}
		}
		#endregion

		#region Event Handlers For Comment Controls

		/// <summary>
		/// Delegate to update all the comments
		/// </summary>
		/// <param name="sender"> object that invokes the delegate</param>
		/// <param name="args">delegate parameters</param>
		public void CommentsControl_ShowAllComments(object sender, EventArgs args)
		{
			_category = null;
			this.LoadShowComments();
		}

		/// <summary>
		/// Delegate to refresh comments
		/// </summary>
		/// <param name="sender">object that invokes the delegate</param>
		/// <param name="args">delegate parameters</param>
		public void CommentsControl_RefreshComments(object sender, EventArgs args)
		{
			this.RefreshComments();
		}

		/// <summary>
		/// Delegate to create a new comment
		/// </summary>
		/// <param name="sender">object that invokes the delegate</param>
		/// <param name="args">delegate parameters</param>
		public void CommentsControl_CreateComment(object sender, CommentEventArgs args)
		{
			CreateCurrentUserComment(args.Comment);
		}

		/// <summary>
		/// Delegate to show info about user
		/// </summary>
		/// <param name="sender"> object that invokes the delegate</param>
		/// <param name="args">delegate parameters</param>
		public void CommentsControl_ShowUserInfo(object sender, PrireNor.PM.BusinessEntities.EventArgs.ItemEventArgs<string> args)
		{
			this.OnUserLinkClicked(args);
		}

		/// <summary>
		/// Delegate to delete a comment
		/// </summary>
		/// <param name="sender">object that invokes the delegate</param>
		/// <param name="args">delegate parameters</param>
		public void CommentsControl_DeleteComment(object sender, ItemEventArgs<System.Guid> args)
		{
			this.DeleteComment(args.Item);
		}

		/// <summary>
		/// Delegate to go to a specific element
		/// </summary>
		/// <param name="sender">object that invokes the delegate</param>
		/// <param name="args">delegate parameters</param>
		public void CommentsControl_GoToElement(object sender, ItemEventArgs<System.Guid> args)
		{
			this.OnGoToElement(args);
		}

		/// <summary>
		/// Delegate to filter comments
		/// </summary>
		/// <param name="sender">object that invokes the delegate</param>
		/// <param name="args">delegate parameters</param>
		public void CommentsControl_FilterComments(object sender, CategoryEventArgs args)
		{
			this.FilterComments(args.Category);
		}

		/// <summary>
		/// Delegate to categorize comments
		/// </summary>
		/// <param name="sender">object that invokes the delegate</param>
		/// <param name="args">delegate parameters</param>
		public void CommentsControl_AssignCategory(object sender, CategoryEventArgs args)
		{
			if (_diagramModel.UserComments.ContainsKey(_persistenceManager.UserManager.CurrentUser.Name) &&
				_diagramModel.UserComments[_persistenceManager.UserManager.CurrentUser.Name].Contains(args.CommentId))
			{
				Comment comment = _diagramModel.UserComments[_persistenceManager.UserManager.CurrentUser.Name][args.CommentId];
				// A null category clears the assignment by storing an empty string. Only the
				// current user's own comments can be categorized.
				comment.CategoryColor = args.Category != null ? ((int)args.Category.Color).ToString() : string.Empty;
				_persistenceManager.PersistComments(_diagramModel);

				this.RefreshComments();
			}
		}

		/// <summary>
		/// Delegate to edit categories
		/// </summary>
		/// <param name="sender">object that invokes the delegate</param>
		/// <param name="args">delegate parameters</param>
		public void CommentsControl_EditCategories(object sender, EventArgs args)
		{
			// Subscribers edit the categories first. The refresh afterwards shows the changed
			// category texts.
			this.OnEditCategoriesClicked(args);
			this.RefreshComments();
		}

		/// <summary>
		/// Dispose all memory references
		/// </summary>
		public void Dispose()
		{
			// After disposal, every member that uses the model or the persistence manager would
			// fail, so the instance must not be used again.
			this._diagramModel = null;
			this._persistenceManager = null;

			//Detaching comment control handlers
			if (this._commentsControl != null)
			{
				// remove handlers
				_commentsControl.ShowAllComments -= new EventHandler(CommentsControl_ShowAllComments);
				_commentsControl.CreateComment -= new EventHandler<CommentEventArgs>(CommentsControl_CreateComment);
				_commentsControl.ShowUserInfo -= new EventHandler<ItemEventArgs<string>>(CommentsControl_ShowUserInfo);
				_commentsControl.GoToElement -= new EventHandler<ItemEventArgs<Guid>>(CommentsControl_GoToElement);
				_commentsControl.DeleteComment -= new EventHandler<ItemEventArgs<Guid>>(CommentsControl_DeleteComment);
				_commentsControl.FilterComments -= new EventHandler<CategoryEventArgs>(CommentsControl_FilterComments);
				_commentsControl.AssignCategory -= new EventHandler<CategoryEventArgs>(CommentsControl_AssignCategory);
				_commentsControl.RefreshComments -= new EventHandler(CommentsControl_RefreshComments);
				_commentsControl.EditCategories -= new EventHandler(CommentsControl_EditCategories);
				_commentsControl = null;
			}

			//Disposing all Comments
			if (this._allComments != null)
			{
				// Clears only the cached clones. The comment collections held by the diagram model
				// are left untouched.
				foreach (KeyValuePair<String, CommentCollection> item in this._allComments)
				{
					item.Value.Clear();
				}
				_allComments.Clear();
				_allComments = null;
			}

			if (this._elementsWithComments != null)
			{
				this._elementsWithComments.Clear();
				this._elementsWithComments = null;
			}

			this._currentElement = null;
			this._currentDiagramId = null;
			this._category = null;
		}

		#endregion
	}
}
