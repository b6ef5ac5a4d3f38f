using System;
using PrireNor.PAL;
using PrireNor.PAL.Util;

namespace PrireNor.PAL.historylog.listeners
{
	/// <summary>
	/// This class converts any instance of type ScopeAction to
	/// ScopeActionTO (DTO). It is used by the scopeTransactionEventAdapter
	/// in order to call the event handlers (with TO's as params) 
	/// implemented by any component.
	/// </summary>
	public class ScopeActionTOAssembler
	{
		/// <summary>
		/// Converts the specified action in the corresponding ScopeActionTO.
		/// </summary>
		/// <param name="action">The action to convert.</param>
		/// <returns>The <see cref="ScopeActionTO"/> that represents the specified action.</returns>
		public static ScopeActionTO getActionTO(ScopeAction action)
		{
			ScopeActionTO to = new ScopeActionTO();
			
			// The checks run in this order and the first match wins, so a type deriving from two
			// listed types gets the earlier one.
			if(action is DeleteRelationAction)
			{
				to.setActionType(ScopeActionType.DELETERELATIONACTION);
			}else if (action is CheckpointAction)
			{
				to.setActionType(ScopeActionType.CHECKPOINT);
			}else if (action is AddRelationAction)
			{
				to.setActionType(ScopeActionType.ADDRELATIONACTION);
			}else if (action is SetXPathAction)
			{
				to.setActionType(ScopeActionType.SETXPATHACTION);
			}else if (action is DeleteEntityAction)
			{
				to.setActionType(ScopeActionType.DELETEENTITYACTION);
			}else if(action is DeleteEntityEntityAction)
			{
				to.setActionType(ScopeActionType.DELETEENTITYENTITYACTION);
			}else if(action is AttachCollectionItemEntityAction)
			{
				to.setActionType(ScopeActionType.ATTACHCOLLECTIONITEMENTITYACTION);
			}else
			{
				// Any other action type is rejected, including ones handled by the deserializers
				// such as DeleteFileUploadAction.
				throw new ArgumentException("Invalid scope action type");			
			}
			
			// These checks are independent of the type chain above, so an action can fill both the
			// attribute and the entity fields.
			if(action is AttributeAction)
			{	
				AttributeAction attrAction = (AttributeAction)action;
				to.setAttributeName(attrAction.getAttributeName());
				to.setNewValue(attrAction.getNewValue());
				to.setOldValue(attrAction.getOldValue());
			}
			
			if(action is EntityAction)
			{
				EntityAction entityAction = (EntityAction)action;
				to.setEntityClassName(entityAction.getEntityClassName());
				Int64 pk = entityAction.getEntityPrimaryKey();
				to.setEntityPK(pk);
			}
			
			return to;
		}
	}
}
