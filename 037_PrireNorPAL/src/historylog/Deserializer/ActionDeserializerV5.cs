/*
 * Rebuilds scope actions from a version 5 history log with the same loop and field order as
 * version 4, with these differences: entity and relation keys are read as long, an adhoc block
 * follows the entity block, and DeleteImageAction fields come last. Each action is marked
 * persisted, then added to actionsMap under its id, or, when disabled, removes the entry with that
 * id.
 */
using System;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.Util;
using Prirenor.DA.Defs;

namespace PrireNor.PAL.historylog.Deserializer
{
    internal class ActionDeserializerV5 : IActionDeserializerGenerator
    {
        public void DeserializeActions(
            byte[] historyLog,
            int version,
            LinkedHashtable<IScopeAction> actionsMap)
        {
            var deserializer = new BAObjectInputStream(historyLog, false);
            var count = deserializer.readInt();
            for (var i = 0; i < count; i++)
            {
                var action = (ScopeAction)Activator.CreateInstance(Type.GetType(deserializer.readString()));
                action.setId(deserializer.readInt());
                action.setOrder(deserializer.readInt());
                action.setDisabled(deserializer.readBoolean());

                // Check if it is a entity action
                if (action is EntityAction)
                {
                    var entity = (EntityAction)action;
                    entity.setEntityClassName(deserializer.readString());
                    // Version 5 stores the entity primary key as a long, eight bytes instead of
                    // the four used in version 4.
                    entity.setEntityPrimaryKey(deserializer.readLong());
                }

                // IsAdhocAction tests only for AdhocAttributeAction, so the inner blocks run only
                // for actions that are also of that type; their reads happen in the order written
                // here.
                if (IsAdhocAction(action))
                {
                    if (action is AdhocAttributeAction adhocAttributeAction)
                    {
                        adhocAttributeAction.BusinessKey = deserializer.readString();
                    }

                    if (action is SetXPathAdhocEntityAction setXPathAdhocEntityAction)
                    {
                        // readString returns "" for a missing value, and Guid.Parse throws
                        // FormatException on an empty or malformed string.
                        setXPathAdhocEntityAction.SetEntityGuid(Guid.Parse(deserializer.readString()));
                    }

                    if (action is AdhocCollectionAction adhocCollectionAction)
                    {
                        adhocCollectionAction.Delete = deserializer.readBoolean();
                    }

                    if (action is DeleteAdhocFileUploadAction deleteAdHocFileUploadAction)
                    {
                        deleteAdHocFileUploadAction.RecordId = deserializer.readString();
                    }
                }

                if (action is AttributeAction)
                {
                    var attribute = (AttributeAction)action;
                    attribute.setAttributeName(deserializer.readString());
                    var oldValue = deserializer.readBytes();
                    attribute.setOldValue(CommonUtil.GetValue(oldValue, version));
                    if (attribute.getAttributeName() != 
                        "data" || 
                        (attribute.getAttributeName() == "data" &&
                        !(action is EntityAction) ||
                        attribute.getAttributeName() == "data" &&
                        action is EntityAction &&
                        !((EntityAction)action).getEntityClassName().Equals("PrireNor.EntityManager.Entities.FileUploadRecord") && !((EntityAction)action).getEntityClassName().Equals("PrireNor.EntityManager.Entities.LetterUploadRecord")||
                        version == 1))
                    {
                        var newValue = deserializer.readBytes();
                        attribute.setNewValue(CommonUtil.GetValue(newValue, version));
                    }
                }

                if (action is AddRelationAction)
                {
                    var addRelation = (AddRelationAction)action;
                    // The relation keys in this format are longs as well.
                    addRelation.setEntityPkAdded(deserializer.readLong());
                }

                if (action is DeleteRelationAction)
                {
                    var deleteRelation = (DeleteRelationAction)action;
                    deleteRelation.setDeleteEntity(deserializer.readBoolean());
                    deleteRelation.setEntityPkDeleted(deserializer.readLong());
                }

                if (action is DeleteFileUploadAction)
                {
                    var deleteUpload = (DeleteFileUploadAction)action;
                    // The attribute id of a file upload deletion is still an int in this format.
                    deleteUpload.setIdAttrib(deserializer.readInt());
                    deleteUpload.setFileName(deserializer.readString());
                }

                if(action is AttachCollectionItemAction)
                {
                    var attachCollectionItemAction = (AttachCollectionItemAction)action;
                    attachCollectionItemAction.setEntityPkAdded(deserializer.readLong());
                }

                // This block is read after all the others, so its fields are the last ones stored
                // for the action.
                if (action is DeleteImageAction)
                {
                    var deleteImageAction = (DeleteImageAction)action;
                    deleteImageAction.SetIdAttrib(deserializer.readInt());
                    deleteImageAction.SetFileName(deserializer.readString());
                }

                action.setPersisted(true);

                if (action.isDisabled())
                {
                    actionsMap.Remove((long)action.getId());
                }
                else
                {
                    // The key is the int id widened to long.
                    actionsMap.Add((long)action.getId(), action);
                }
            }
        }

        private bool IsAdhocAction(ScopeAction action)
        {
            return action is AdhocAttributeAction;
        }
    }
}
