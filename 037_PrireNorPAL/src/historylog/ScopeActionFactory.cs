/*
 * Builds every kind of history log action and gives each an id from the "SCOPEACTION" key
 * sequence. Before an attribute value is stored, transform replaces entity values, and every item
 * of an ArrayList, with a new instance. That instance carries only the identity plus the loaded
 * and new flags, in place of the original object. Relation, deletion, checkpoint and file actions
 * take only keys and names and skip that step. Conversion failures surface as
 * PrireNorRuntimeException.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog;
using PrireNor.PAL.Util;
using PrireNor.PALII.PrireNor.PAL.historylog;
using PrireNor.Util;

namespace PrireNor.PAL.historylog
{
	public class ScopeActionFactory
    {
		/// <summary>
		/// Turns an entity into a fresh instance carrying only its identity plus loaded/new flags.
		/// Letter upload records pass through unchanged. Any failure is rethrown as
		/// PrireNorRuntimeException.
		/// </summary>
		private static object transformEntity(object newValue)
        {
            try
            {
                if (!(newValue is ILetterUploadRecord))
                {
                    // baseEntity is null for values that are not IBaseEntity, and any later member
                    // call on it then fails inside the try.
                    IBaseEntity baseEntity = newValue as IBaseEntity;

                    IBaseEntity newEntity = null;

                    if (!(newValue is IFileUploadRecord))
                    {
                        // Type checks go by full-name suffix, so any class whose name ends this
                        // way takes this branch.
                        if (newValue.GetType().FullName.EndsWith("GenericBaseEntity"))
                        {
                            // Rebuilt from getGuidEnt and GetGuid.
                            newEntity = BAPropertyUtils.createEntityInstance(baseEntity.getGuidEnt(), baseEntity.GetGuid(), false);
                        }
                        else if (newValue.GetType().FullName.EndsWith("GenericFileUploadRecord"))
                        {
                            // Needs a public parameterless constructor, and only the GUID is
                            // copied.
                            newEntity = (IBaseEntity)Activator.CreateInstance(newValue.GetType());
                            newEntity.SetGuid(baseEntity.GetGuid());
                        }
                        else
                        {
							// Any other entity is recreated by name and primary key. GetEntityName
							// decides which name is used.
							newEntity = BAPropertyUtils.createEntityInstance(GetEntityName(newValue), baseEntity.getId());
						}
                    }
                    else
                    {
                        // File upload records keep their runtime type and only their id.
                        newEntity = (IBaseEntity)Activator.CreateInstance(newValue.GetType());
                        newEntity.setId(baseEntity.getId());
                    }

                    // Flags are copied in every branch, so a recreated entity still reports
                    // whether it was loaded and whether it is new.
                    newEntity.setLoaded(baseEntity.isLoaded());
                    newEntity.setNew(baseEntity.isNew());


                    newValue = newEntity;
                }

                return newValue;
            }
            catch (Exception e)
            {
                throw new PrireNorRuntimeException(e);
            }
        }

		private static string GetEntityName(object newValue)
		{
			// When this feature flag is on, the runtime full type name is used. Otherwise
			// getClassName is used, which requires the value to be an IBaseEntity.
			if (Prirenor.Settings.CSettingsFactory.GetBoolean("Feature.DisableNonGeneratedEntities"))
				return newValue.GetType().FullName;

			return ((IBaseEntity)newValue).getClassName();
		}
		private static object transform(object newValue)
		{
            // Only values whose full type name starts with the entities namespace or ends with one
            // of the two generic suffixes are converted. Strings, numbers and null pass through
            // unchanged; transform(null) returns null.
            if (newValue != null &&
                (newValue.GetType().FullName.StartsWith("PrireNor.EntityManager.Entities") ||
                 newValue.GetType().FullName.EndsWith("GenericBaseEntity") ||
                 newValue.GetType().FullName.EndsWith("GenericFileUploadRecord")))
            {
                newValue = transformEntity(newValue);
            }

            else if (newValue is ArrayList)
            {
                ArrayList newValueArray = (ArrayList)newValue;
                ArrayList newArray = new ArrayList();

                // Every item is converted as an entity whatever its type. A null item, or one that
                // is neither an entity nor a letter upload record, makes the call fail with
                // PrireNorRuntimeException.
                for (int i = 0; i < newValueArray.Count; i++)
                {
                    object newArrayItem = newValueArray[i];
                    newArrayItem = transformEntity(newArrayItem);

                    // The converted item is also written back into the caller's list, so the input
                    // list and the returned copy hold the same items.
                    newValueArray[i] = newArrayItem;

                    newArray.Add(newArrayItem);
                }

                newValue = newArray;
            }

			return newValue;

		}

        /// <summary>
        /// Any failure while creating the predefined instance is rethrown as
        /// PrireNorRuntimeException.
        /// </summary>
        private static object transformPredefinedEntity(string property, object newValue)
        {
            try
            {
                IBaseEntity baseEntity = newValue as IBaseEntity;
                IGenericBaseEntity obj = BAPropertyUtils.createPredefinedEntityInstance(baseEntity.getGuidEnt(),
                                                                                        baseEntity.GetGuid(), property);
                return newValue;
            }
            catch (Exception e)
            {
                throw new PrireNorRuntimeException(e);
            }
        }

		/// <summary>
		/// Only the new value is transformed; the old value is stored as given, as in the other
		/// attribute factories below.
		/// </summary>
		public static SetXPathAction getSetXPathAction(string attributeName, object newValue, object oldValue) 
		{
			newValue = transform(newValue);

			SetXPathAction action = new SetXPathAction(
				attributeName,
				newValue,
				oldValue
				);

		    int key = ScopeActionFactory.GetActionKeyId();
			action.setId(key);

			return action;
		}

        public static KeyValueAction getKeyValueAction(string attributeName, object newValue, object oldValue)
        {
            newValue = transform(newValue);

            KeyValueAction action = new KeyValueAction(
                attributeName,
                newValue,
                oldValue
                );

            int key = ScopeActionFactory.GetActionKeyId();
            action.setId(key);

            return action;
        }

		public static SetXPathEntityAction getSetXPathEntityAction(string entityClassName, long entityPk, string attributeName, object newValue, object oldValue) 
		{
			newValue = transform(newValue);

			SetXPathEntityAction action = new SetXPathEntityAction(
                entityClassName,
				entityPk,
				attributeName,
				newValue,
				oldValue
				);

		    int key = ScopeActionFactory.GetActionKeyId();
			action.setId(key);

			return action;
		}

		public static SetXPathAdhocEntityAction getSetXPathAdhocEntityAction(Guid entityGuid, string businessKey, string attributeName, object newValue, object oldValue)
		{

			// Check Predefined entities
			if (newValue != null && newValue.GetType().FullName.EndsWith("GenericBaseEntity") && ((IGenericBaseEntity)newValue).HasPredefinedValues())
			{
			    // A generic entity with predefined values goes to transformPredefinedEntity and is
			    // not reduced by transform. Anything else goes through transform.
			    newValue = transformPredefinedEntity(attributeName, newValue);
			}
			else
			{
				newValue = transform(newValue);
			}

		    SetXPathAdhocEntityAction action = new SetXPathAdhocEntityAction(
				entityGuid,
				businessKey,
				attributeName,
				newValue,
				oldValue
				);

		    int key = ScopeActionFactory.GetActionKeyId();
			action.setId(key);

			return action;
		}

		public static AdhocCollectionAction getAdhocCollectionAction(string businessKey, string attributeName, object newValue, bool delete)
		{
			// Deletions store the value untransformed, while additions are reduced by transform
			// first.
			if (delete)
			{
				AdhocCollectionAction actionDelete = new AdhocCollectionAction(
					businessKey,
					attributeName,
					newValue,
					true
					);

			    int key = ScopeActionFactory.GetActionKeyId();
				actionDelete.setId(key);

				return actionDelete;
			}

			newValue = transform(newValue);

            AdhocCollectionAction action = new AdhocCollectionAction(
				businessKey,
				attributeName,
				newValue,
				false
				);

		    int actionKey = ScopeActionFactory.GetActionKeyId();
			action.setId(actionKey);

			return action;
		}

		/// <summary>
		/// This and the relation, deletion, checkpoint and file factories below only construct the
		/// action and assign an id. Their arguments pass through unchanged.
		/// </summary>
		public static DeleteRelationAction getDeleteRelationAction(long entityPkDeleted , string attributeName, bool deleteEntity)
		{
			DeleteRelationAction action = new DeleteRelationAction(
				entityPkDeleted,
				attributeName,
				deleteEntity
				);

		    int key = ScopeActionFactory.GetActionKeyId();
			action.setId(key);

			return action;
		}

		public static DeleteRelationEntityAction getDeleteRelationEntityAction(string entityClassName, long entityPk, long entityPkDeleted , string attributeName, bool deleteEntity)
		{
			DeleteRelationEntityAction action = new DeleteRelationEntityAction(
                entityClassName,
				entityPk,
				entityPkDeleted,
				attributeName,
				deleteEntity
				);

		    int key = ScopeActionFactory.GetActionKeyId();
			action.setId(key);

			return action;
		}

		public static AddRelationAction getAddRelationAction(long entityPkAdded , string attributeName)
		{
			AddRelationAction action = new AddRelationAction(
				entityPkAdded,
				attributeName
				);

		    int key = ScopeActionFactory.GetActionKeyId();
			action.setId(key);

			return action;
		}

		public static AddRelationEntityAction getAddRelationEntityAction(string entityClassName, long entityPk, long entityPkAdded , string attributeName)
		{
			AddRelationEntityAction action = new AddRelationEntityAction (
                entityClassName,
				entityPk,
				entityPkAdded,
				attributeName
				);

		    int key = ScopeActionFactory.GetActionKeyId();
			action.setId(key);

			return action;
		}

		public static AttachCollectionItemAction getAttachCollectionItemAction(long entityPkAdded , string attributeName)
		{
			AttachCollectionItemAction action = new AttachCollectionItemAction(
				entityPkAdded,
				attributeName
				);

		    int key = ScopeActionFactory.GetActionKeyId();
			action.setId(key);

			return action;
		}

		public static AttachCollectionItemEntityAction getAttachCollectionItemEntityAction(string entityClassName, long entityPk, long entityPkAdded , string attributeName)
		{
			AttachCollectionItemEntityAction action = new AttachCollectionItemEntityAction(
                entityClassName,
				entityPk,
				entityPkAdded,
				attributeName
				);

		    int key = ScopeActionFactory.GetActionKeyId();
			action.setId(key);

			return action;
		}

        /// <summary>
        /// Declared to return the ScopeAction base type even though it builds a
        /// DeleteEntityEntityAction.
        /// </summary>
        public static ScopeAction getDeleteEntityAction(string entityClassName, long entityPk, string attributeName)
        {
            DeleteEntityEntityAction action = new DeleteEntityEntityAction(
                entityClassName,
                entityPk,
                attributeName
                );

            int key = ScopeActionFactory.GetActionKeyId();
            action.setId(key);

            return action;
        }

		public static CheckpointAction getCheckpointAction()
		{
			// A checkpoint carries no data beyond its id.
			CheckpointAction action = new CheckpointAction();

		    int key = ScopeActionFactory.GetActionKeyId();
			action.setId(key);

			return action;
		}

		public static DeleteFileUploadAction getDeleteFileUploadAction(string entityClassName, long entityPk, long entityPkDeleted, string attributeName, string fileName, int idAttrib)
		{
			DeleteFileUploadAction action = new DeleteFileUploadAction(
                entityClassName, 
				entityPk,
				entityPkDeleted,
				attributeName,
				fileName,
				idAttrib
				);

		    int key = ScopeActionFactory.GetActionKeyId();
			action.setId(key);

			return action;
		}

		public static DeleteImageAction GetDeleteImageAction(string entityClassName, long entityPk, long entityPkDeleted, string attributeName, string fileName, int idAttrib)
		{
			DeleteImageAction action = new DeleteImageAction(
				entityClassName,
				entityPk,
				entityPkDeleted,
				attributeName,
				fileName,
				idAttrib
				);

		    int key = ScopeActionFactory.GetActionKeyId();
			action.setId(key);

			return action;
		}

		public static DeleteAdhocFileUploadAction GetDeleteAdhocFileUploadAction(string instance, string attributeName, string recordId)
		{
			// Identifies the upload by instance, attribute and record id strings rather than
			// numeric keys.
			DeleteAdhocFileUploadAction action = new DeleteAdhocFileUploadAction(instance, attributeName, recordId);

		    int key = ScopeActionFactory.GetActionKeyId();
		    action.setId(key);

		    return action;
		}


	    internal static int GetActionKeyId()
	    {
		    // Keeps the low 32 bits of the generated key and casts them to int. For example,
		    // 4294967301 (2^32 + 5) gives 5, and a low half of 0xFFFFFFFF gives -1 in an unchecked
		    // context.
		    var id = (int)(BAKeyGenerator.getKey("SCOPEACTION") & 0xFFFFFFFF);
		    return id;
	    }

	}

}
