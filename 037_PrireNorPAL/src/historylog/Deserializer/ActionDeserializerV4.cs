/*
 * Rebuilds scope actions from a version 4 history log: an int count, then for each action its type
 * name, id, order and disabled flag, followed by extra fields for each action type it matches. The
 * sequence of is checks defines the layout, so an action matching several types reads each block
 * in that order. Each action is marked persisted, and it is either added to actionsMap under its
 * id or removes the entry with that id when disabled.
 */
using System;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.Util;
using Prirenor.DA.Defs;

namespace PrireNor.PAL.historylog.Deserializer
{
    internal class ActionDeserializerV4 : IActionDeserializerGenerator
    {
        public void DeserializeActions(
            byte[] historyLog,
            int version,
            LinkedHashtable<IScopeAction> actionsMap)
        {
            // Passing false selects the MemoryStream reading path.
            var deserializer = new BAObjectInputStream(historyLog, false);
            var count = deserializer.readInt();
            for (var i = 0; i < count; i++)
            {
                // The type name comes from the log; if Type.GetType cannot resolve it, it returns
                // null and Activator.CreateInstance throws.
                var action = (ScopeAction)Activator.CreateInstance(Type.GetType(deserializer.readString()));
                action.setId(deserializer.readInt());
                action.setOrder(deserializer.readInt());
                action.setDisabled(deserializer.readBoolean());
                // Check if it is a entity action
                if (action is EntityAction)
                {
                    var entity = (EntityAction)action;
                    entity.setEntityClassName(deserializer.readString());
                    // In this format the entity primary key is an int.
                    entity.setEntityPrimaryKey(deserializer.readInt());
                }

                if (action is AttributeAction)
                {
                    var attribute = (AttributeAction)action;
                    attribute.setAttributeName(deserializer.readString());
                    // The old value is a length-prefixed byte block that CommonUtil.GetValue
                    // decodes according to the log version.
                    var oldValue = deserializer.readBytes();
                    attribute.setOldValue(CommonUtil.GetValue(oldValue, version));
                    // The new value is skipped only for an attribute named "data" on an entity
                    // action whose class is FileUploadRecord or LetterUploadRecord, and only when
                    // version is not 1. For example, "data" on FileUploadRecord with version 4
                    // stores only the old value, so the next field read is the next block.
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
                    addRelation.setEntityPkAdded(deserializer.readInt());
                }

                if (action is DeleteRelationAction)
                {
                    var deleteRelation = (DeleteRelationAction)action;
                    deleteRelation.setDeleteEntity(deserializer.readBoolean());
                    deleteRelation.setEntityPkDeleted(deserializer.readInt());
                }

                if (action is DeleteFileUploadAction)
                {
                    var deleteUpload = (DeleteFileUploadAction)action;
                    deleteUpload.setIdAttrib(deserializer.readInt());
                    deleteUpload.setFileName(deserializer.readString());
                }

                if(action is AttachCollectionItemAction)
                {
                    var attachCollectionItemAction = (AttachCollectionItemAction)action;
                    attachCollectionItemAction.setEntityPkAdded(deserializer.readInt());
                }

                // Marks each action as already persisted, since it was loaded from the log.
                action.setPersisted(true);

                if (action.isDisabled())
                {
                    // A disabled action is not added and removes any action already stored under
                    // the same id, converted to long.
                    actionsMap.Remove((long)action.getId());
                }
                else
                {
                    actionsMap.Add((long)action.getId(), action);
                }
            }
        }
    }
}
