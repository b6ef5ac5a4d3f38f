using System;
using PrireNor.PAL;
using PrireNor.Util;

namespace PrireNor.PAL.historylog.listeners
{
    /// <summary>
    /// This class represent a DTO for the ScopeActions.<br/>
    /// This class is used as a data interface between the engine 
    /// and the implementation of the ScopeTransactionEventListener.
    /// </summary>
    public class ScopeActionTO
    {
        /// <summary>
        /// Fields stay unset for actions that are not attribute or entity actions.
        /// </summary>
        private ScopeActionType actionType;
        private Object newValue;
        private Object oldValue;
        private String attributeName;
        /// <summary>
        /// Holds the key boxed as Int64 when set by ScopeActionTOAssembler.
        /// </summary>
        private Object entityPK;
        private String entityClassName;

        #region Constructor
        /// <summary>
        /// Creates a new instance of the ScopeActionTO class.
        /// </summary>
        public ScopeActionTO()
        {
        }
        #endregion

        #region getter and setter methods
        /// <summary>
        /// Returns the action type.
        /// </summary>
        /// <returns> The action type.</returns>
        public ScopeActionType getActionType()
        {
            return actionType;
        }

        /// <summary>
        /// Sets the action type.
        /// </summary>
        /// <param name="actionType">The action type.</param>
        public void setActionType(ScopeActionType actionType)
        {
            this.actionType = actionType;
        }

		/// <summary>
		/// Returns the new value.
		/// </summary>
		/// <returns>The new value.</returns>
		public Object getNewValue()
		{
		    return newValue;
		}

		/// <summary>
		/// Sets the new value.
		/// </summary>
		/// <param name="newValue">The new value.</param>
		public void setNewValue(Object newValue)
		{
		    this.newValue = newValue;
		}
		
		/// <summary>
		/// Returns the old value.
		/// </summary>
		/// <returns>The old value.</returns>
		public Object getOldValue()
		{
		    return oldValue;
		}

		/// <summary>
		/// Sets the old value.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		public void setOldValue(Object oldValue)
		{
		    this.oldValue = oldValue;
		}
		
		/// <summary>
		/// Returns the attribute name. 
		/// </summary>
		/// <returns>The attribute name.</returns>
		public String getAttributeName()
		{
		    return attributeName;
		}

		/// <summary>
		/// Sets the attribute name. 
		/// </summary>
		/// <param name="attributeName">The attribute name.</param>
		public void setAttributeName(String attributeName)
		{
		    this.attributeName = attributeName;
		}		

		/// <summary>
		/// Returns the entitiy primary key.
		/// </summary>
		/// <returns>The entitiy primary key.</returns>
		public Object getEntityPK()
		{
		    return entityPK;
		}

		/// <summary>
		/// Sets the entitiy primary key.
		/// </summary>
		/// <param name="entityPK">The entitiy primary key.</param>
		public void setEntityPK(Object entityPK)
		{
		    this.entityPK = entityPK;
		}

		/// <summary>
		/// Returns the entitiy class name.
		/// </summary>
		/// <returns>The entitiy class name.</returns>
		public String getEntityClassName()
		{
		    return entityClassName;
		}

		/// <summary>
		/// Sets the entitiy class name.
		/// </summary>
		/// <param name="entityClassName">The entitiy class name.</param>
		public void setEntityClassName(String entityClassName)
		{
		    this.entityClassName = entityClassName;
		}

		#endregion
	}	
}
