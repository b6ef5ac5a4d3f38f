/*
 * Keeps a linear undo/redo history of ICommand objects, where _currentIndex marks the last applied
 * command and any entries after it form the redo tail. Add disposes that tail before it appends.
 * DoUndo and DoRedo move the index one step, but only when the command reports success. Every
 * index change goes through SetCurrentIndex, which raises ListModified.
 */
using System;
using System.Collections;
using PrireNor.PM.BusinessEntities;
using System.Diagnostics;


namespace PrireNor.PM.BusinessLogic.Command
{
    public class UndoCommandList:ReadOnlyCollectionBase,IDisposable
	{
		private int _currentIndex;
		/// <summary>
		/// Set to true only while a command's Execute or Undo runs, so Add, Clear, DoUndo and
		/// DoRedo calls made during it do nothing.
		/// </summary>
		private bool _readOnly;
		public UndoCommandList()
			: base()
		{
			// -1 means nothing can be undone.
			_currentIndex = -1;
			_readOnly = false;
		}

		#region ListModified event

		public event EventHandler ListModified;

		protected virtual void OnListModified()
		{
			if (ListModified != null) 
				ListModified(this, EventArgs.Empty);
		}
		#endregion

		public bool CanRedo
		{
			get { return _currentIndex + 1 < Count; }
		}

		public bool CanUndo
		{
			get { return _currentIndex > -1; }
		}

		public bool ReadOnly
		{
			get { return _readOnly; }
		}

		public ICommand RedoCommand
		{
			get { return (_currentIndex + 1 < Count)? (ICommand)(this.InnerList[_currentIndex + 1]) : null; }
		}

		public ICommand UndoCommand
		{
			get { return (_currentIndex == -1) ? null :  (ICommand)(this.InnerList[_currentIndex]); }
		}

		public void Add(ICommand item)
		{
			if (!_readOnly)
			{
				// Example: with three commands and index 0, entries 1 and 2 are removed and
				// disposed, then the new item lands at 1 and the index becomes 1.
				while(this.InnerList.Count > _currentIndex + 1)
				{
					//Get & remove the next redo item in the list
					ICommand last = (ICommand)this.InnerList[_currentIndex + 1];
					this.InnerList.Remove(last);
					last.Dispose();
				}
				this.InnerList.Add(item);
				SetCurrentIndex(_currentIndex + 1);
			}
		}

		public void Clear()
		{
			if (!_readOnly)
			{
				// Clearing an already empty list raises no ListModified event.
				if (InnerList.Count > 0)
				{
					foreach(ICommand commandItem in InnerList)
					{
						commandItem.Dispose();
					}
					InnerList.Clear();
					SetCurrentIndex(-1);
				}
			}
		}

		public bool DoRedo()
		{
			if (!_readOnly)
			{	
				if (CanRedo)
				{
					ICommand commandItem = (ICommand) InnerList[_currentIndex + 1];
					_readOnly = true; //works like a lock
					try
					{
						if (commandItem.Execute())
						{
							SetCurrentIndex(_currentIndex + 1);
							return true;
						}
					}
					catch (Exception e)
					{
						// If the command throws, the index stays unchanged and the method returns
						// false, the same as a failed Execute.
						Trace.WriteLine(e.Message + Environment.NewLine + e.StackTrace);
					}
					finally
					{
						_readOnly = false;
					}
				}
			}
			return false;
		}

        public bool DoUndo()
        {
            if (!_readOnly)
            {
                if (this.CanUndo)
                {
                    ICommand commandItem = this.UndoCommand;
                    if (commandItem != null)
                    {
                        _readOnly = true; //works like a lock
                        try
                        {
                            // A false result or any exception leaves the index where it is, and
                            // the method returns false.
                            if (commandItem.Undo())
                            {
                                SetCurrentIndex(_currentIndex - 1);
                                return true;
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            _readOnly = false;
                        }
                    }
                }
            }
            return false;
        }

		private void SetCurrentIndex(int value)
		{
			_currentIndex = value;
			OnListModified();
		}

		protected virtual void Dispose(Boolean disposing)
		{
			// Clear disposes every held command, but does nothing while a command is running.
			if (disposing) this.Clear();
		}

		#region IDisposable Members
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion


	}
}
