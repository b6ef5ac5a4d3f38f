using System;
using System.Collections.Generic;
using PrireNor.Util;

namespace PrireNor.PAL.historylog.listeners
{
	/// <summary>
	/// <p>
	/// This class represents an abstract listerner. 
	/// Any component on the engine that requires an extra transaction 
	/// on the scope (apart from the SetEntity one) 
	/// must extend this class and implement the respective methods that 
	/// handle events.
	/// </p>
	/// 
	/// <para>
	/// The Action list contains transport objects with information regarding 
	/// the actions performed on the scope. You can check the ActionType from the returned
	/// TO.
	/// </para>
	/// 
	/// <para>
	/// After implementing the class, you need to go to the CustomerConfiguration and
	/// register your implementation (Only one instance of any implementation must be registered)
	/// by using the method ScopeTransactionEventAdapter.Instance.registerListener(
	/// </para>
	/// 
	/// <pre>
	/// <![CDATA[
	///		ScopeTransactionEventAdapter.Instance.registerListener(new MyTransactionEventListener(),scope);
	/// ]]>
	/// </pre>
	/// 
	/// </summary>
	public abstract class ScopeTransactionEventListener
	{
		/// <summary>
		/// This method handles the event before the commit.
		/// </summary>
		/// <param name="actionList"> The action list, this parameter can be null.</param>
		public void beforeCommit(List<ScopeActionTO> actionList)
		{
		    // Calling this throws until a subclass hides it; the method is not virtual, so an
		    // override only runs through a reference of the subclass type.
		    throw new System.NotSupportedException("Not yet implemented");
		}

		/// <summary>
		/// This method handles the event after the commit.
		/// </summary>
		/// <param name="actionList">The action list, this parameter cannot be null.</param>
		public void afterCommit(List<ScopeActionTO> actionList)
		{
		    // Throws the same way as beforeCommit.
		    throw new System.NotSupportedException("Not yet implemented");
		}

		/// <summary>
		/// This method handles the event before the rollback.
		/// </summary>
		/// <param name="actionList">The action list, this parameter cannot be null.</param>
		public virtual void beforeRollback(List<ScopeActionTO> actionList)
		{
		}

		/// <summary>
		/// This method handles the event after the rollback.
		/// </summary>
		/// <param name="actionList">The action list, this parameter cannot be null.</param>
		public virtual void afterRollack(List<ScopeActionTO> actionList)
		{
		}
	}
}
