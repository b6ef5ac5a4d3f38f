/*
 * Keeps an ordered log of the actions made in one scope and replays them onto entities. add stamps
 * each action with the scope id and a rising order number and stores it in an ActionHash.
 * Checkpoint actions raise a counter that rollback and commit use up. Persisted actions that leave
 * the log are disabled and gathered in removedActions. A serialized flag, cleared by each method
 * that changes the log, lets serialize skip the database write when nothing changed, and the apply
 * methods replay the logs from the root scope down onto an entity, optionally caching the result
 * per scope.
 */
using PrireNor.Cache;
using PrireNor.EntityManager.Persistence;
using PrireNor.Log;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog.listeners;
using PrireNor.Util;
using Prirenor.Interfaces;
using Prirenor.Settings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// <para>
    /// This class is intended as a utility for keeping a log of all the
    /// operations made during an scope execution.
    /// </para>
    /// <para>
    /// Actions can be grouped separating them with checkpoints.
    /// </para>
    /// </summary>
    public class HistoryLog : IHistoryLog
    {
        /// <summary>
        /// Holds the live actions and answers the lookups by attribute, by entity, by checkpoint
        /// and in full that the query methods below unwrap.
        /// </summary>
        private ActionHash actions = new ActionHash();
        /// <summary>
        /// Number of checkpoint actions added and not yet used up by rollback or commit; clear sets
        /// it back to zero.
        /// </summary>
        private int checkpoints;
        /// <summary>
        /// Next order to hand out; clear resets it, so the first action added after a clear gets
        /// order 0 again.
        /// </summary>
        private int nextOrder;
        /// <summary>
        /// True only between a serialize call that finished and the next change to the log.
        /// </summary>
        private bool serialized = false;
        /// <summary>
        /// Persisted actions dropped by rollback, commit or clear, kept disabled and unpersisted;
        /// nothing here ever empties this list.
        /// </summary>
        private List<ScopeAction> removedActions = new List<ScopeAction>();

        /// <summary>
        /// Listeners told before and after each rollback; commit and clear do not notify them.
        /// </summary>
        private List<ScopeTransactionEventListener> observers = new List<ScopeTransactionEventListener>();
        private long idScope;

        private EScopeType _scopeType;

        /// <summary>
        /// Only an id of exactly zero is rejected; any other value, negative ones included, is
        /// accepted.
        /// </summary>
        public HistoryLog (long idScope, EScopeType scopeType)
        {
            if (idScope == 0)
            {
                throw new System.ArgumentException("IdScope must be greater than 0");
            }

            this.idScope = idScope;
            _scopeType = scopeType;
        }

        public virtual void add(IScopeAction action)
        {
            // When the operation cache marks this scope read-only, the action is dropped without
            // an error and no order is used.
            if (IsReadOnly())
            {
                return;
            }

            // Each checkpoint opens a new group that a later rollback or commit will close.
            if (action is CheckpointAction)
            {
                this.checkpoints++;
            }

            // The order comes from a counter that only grows, so orders run 0, 1, 2... in insertion
            // order. rollback and commit rely on that order when they pick the latest checkpoint.
            int order = this.nextOrder++;
            action.setIdScope(idScope);
            action.setOrder(order);

            // The cast requires a ScopeAction; any other IScopeAction implementation throws
            // InvalidCastException here.
            this.actions.put((ScopeAction)action);

            this.serialized = false;
        }

        /// <summary>
        /// The entity argument is ignored; the action is logged exactly as by add(action).
        /// </summary>
        public virtual void add(IBaseEntity entity, IScopeAction action)
        {
            this.add(action);
        }

        /// <summary>
        /// Undoes the newest group. Walking back from the last entry, it collects entries up to and
        /// including the nearest checkpoint. Example: orders 0 A, 1 CP, 2 B, 3 C give C, B, CP, and
        /// A stays. Throws RollbackException when the counter is zero.
        /// </summary>
        public virtual void rollback()
        {
            if (!this.hasCheckPoints())
            {
                throw new RollbackException("There're no checkpoints to rollback to");
            }

            System.Collections.ArrayList acts = this.actions.getActions();
            List<PrireNor.PAL.historylog.ActionHash.Entry> rollbackedActions = new List<PrireNor.PAL.historylog.ActionHash.Entry>();
            // The walk relies on getActions listing entries by insertion order; it stops right
            // after taking the checkpoint.
            for (int i = acts.Count - 1; i >= 0; i--)
            {
                PrireNor.PAL.historylog.ActionHash.Entry entry = (PrireNor.PAL.historylog.ActionHash.Entry)acts[i];
                ScopeAction action = entry.getAction();

                rollbackedActions.Add(entry);
                if (action is CheckpointAction)
                {
                    break;
                }
            }

            // Only persisted actions are reported to listeners, as transfer objects; actions never
            // persisted leave the log without notice.
            List<ScopeActionTO> actionsRollbacked = new List<ScopeActionTO>();
            for (int i = 0; i < rollbackedActions.Count; i++)
            {
                ScopeAction act = rollbackedActions[i].getAction();
                if (act.getPersisted())
                {
                    actionsRollbacked.Add(ScopeActionTOAssembler.getActionTO(act));
                }
            }

            // beforeRollback runs before any entry is removed, so listeners still see the full
            // log.
            for (int i = 0; i < observers.Count; i++)
            {
                ScopeTransactionEventListener observer = observers[i];
                observer.beforeRollback(actionsRollbacked);
            }

            for (int i = 0; i < rollbackedActions.Count; i++)
            {
                PrireNor.PAL.historylog.ActionHash.Entry entry = rollbackedActions[i];
                ScopeAction action = entry.getAction();

                // Each entry is removed by id from the hash and also from the list that getActions
                // returned.
                this.actions.remove(entry.getId());
                if (action.getPersisted())
                {
                    // Persisted actions are kept disabled in removedActions rather than simply
                    // dropped.
                    action.setDisabled(true);
                    action.setPersisted(false);
                    this.removedActions.Add(action);
                }

                acts.Remove(entry);
            }

            for (int i = 0; i < observers.Count; i++)
            {
                ScopeTransactionEventListener observer = observers[i];
                observer.afterRollack(actionsRollbacked);
            }

            // Exactly one checkpoint is used up per rollback.
            this.checkpoints--;

            this.serialized = false;
        }

        public virtual void commit()
        {
            // With no checkpoints the setting EnableTraceCommitHistoryLog decides: missing or 0
            // returns quietly, 1 writes a CommitException to the event log, any other number
            // throws it. A non-numeric value makes Convert.ToInt32 throw.
            if (!this.hasCheckPoints())
            {
                object traceCommit = CSettingsFactory.Settings["EnableTraceCommitHistoryLog"];
                if (traceCommit == null)
                {
                    return;
                }

                int enableTraceCommit = Convert.ToInt32(traceCommit);
                if (enableTraceCommit == 0)
                {
                    return;
                }

                CommitException exceptionCommit = new CommitException("There're no checkpoints to commit");
                if (enableTraceCommit == 1)
                {
                    CEventLog.registerOnEventLog(exceptionCommit, "HistoryLog", EventLogEntryType.Error);
                    return;
                }

                throw exceptionCommit;
            }

            // Commit removes only the latest checkpoint marker, so its actions merge into the
            // group before it. Example: CP1, A, CP2, B becomes CP1, A, B and the counter drops
            // from 2 to 1.
            System.Collections.ArrayList checkpointActions = this.actions.getCheckPointActions();
            if (checkpointActions.Count > 0)
            {
                // The last entry of getCheckPointActions is taken as the newest checkpoint.
                PrireNor.PAL.historylog.ActionHash.Entry last = (PrireNor.PAL.historylog.ActionHash.Entry)checkpointActions[checkpointActions.Count - 1];
                ScopeAction action = this.actions.remove(last.getId());

                if (action.getPersisted())
                {
                    this.removedActions.Add(action);
                    action.setDisabled(true);
                    action.setPersisted(false);
                }

                // The counter drops only when a checkpoint entry was actually found; otherwise it
                // is left as it was.
                this.checkpoints--;
            }

            this.serialized = false;
        }

        public bool hasCheckPoints()
        {
            return this.checkpoints > 0;
        }

        public List<IScopeAction> getAttributeActions(string attributeAction)
        {
            // Each query method turns the ActionHash entries into their actions through
            // getInnerActions.
            return getInnerActions(this.actions.getAttributeActions(attributeAction));
        }

        public List<IScopeAction> getEntityActions(string entName, long surrogateKey)
        {
            return getInnerActions(this.actions.getEntityActions(entName, surrogateKey));
        }

        public List<IScopeAction> getActions()
        {
            return getInnerActions(this.actions.getActions());
        }

        public List<IScopeAction> GetClonedActions()
        {
            return getInnerActions(this.actions.GetClonedActions());
        }

        public List<ScopeAction> getRemovedActions()
        {
            // Returns the live list, not a copy, so callers see later additions.
            return this.removedActions;
        }

        /// <summary>
        /// Each element must be a ScopeAction, or the foreach cast throws. Actions are marked
        /// unpersisted before they are logged, even when a read-only scope makes add drop them.
        /// </summary>
        public void addAll(List<IScopeAction> actions)
        {
            foreach (ScopeAction action in actions)
            {
                action.setPersisted(false);
                this.add(action);
            }

            serialized = false;
        }

        public virtual void clear()
        {
            // Persisted actions are moved to removedActions first. Then every entry in that list,
            // including ones from earlier rollbacks, is disabled and marked unpersisted again.
            foreach (ScopeAction action in this.getActions())
            {
                if (action.getPersisted())
                {
                    this.removedActions.Add(action);
                }
            }

            this.actions.clear();
            foreach (ScopeAction action in this.removedActions)
            {
                action.setDisabled(true);
                action.setPersisted(false);
            }

            this.checkpoints = 0;
            this.nextOrder = 0;

            this.serialized = false;
        }

        public virtual void serialize()
        {
            // Skips the write when nothing changed since the last one. If insertActions throws,
            // the flag stays false and the next call tries again.
            if (this.serialized)
            {
                return;
            }

            HistoryLogDA.insertActions(this.getIdScope(), this);

            this.serialized = true;
        }

        public long getIdScope()
        {
            return this.idScope;
        }

        public EScopeType getScopeType()
        {
            return this._scopeType;
        }

        public void addObserver(ScopeTransactionEventListener o)
        {
            // Duplicates are allowed and are notified once per entry; removeObserver removes only
            // the first match.
            this.observers.Add(o);
        }

        public void removeObserver(ScopeTransactionEventListener o)
        {
            this.observers.Remove(o);
        }

        public int getCheckpointsCount()
        {
            return this.checkpoints;
        }

        public List<IScopeAction> GetAdhocAttributeActions(string surrogateKey)
        {
            return getInnerActions(this.actions.getAdhocAttributeActions(surrogateKey));
        }

        /// <summary>
        /// Replays this log's actions for the entity, looked up by class name and id, one by one
        /// through applyChange.
        /// </summary>
        public virtual void applyChanges(IBaseEntity entity)
        {
            List<IScopeAction> entityActions = this.getEntityActions(entity.getClassName(), entity.getId());
            foreach (ScopeAction action in entityActions)
            {
                this.applyChange(entity, action);
            }
        }

        public virtual void applyChange(IBaseEntity entity, IScopeAction action)
        {
            try
            {
                EntityAction entityAction = action as EntityAction;
                AttributeAction attributeAction = action as AttributeAction;

                DeleteImageAction delImageAction = action as DeleteImageAction;
                bool isDeleteFileUploadAction = action is DeleteRelationAction && delImageAction == null;

                // Only attribute actions that also belong to this entity's class and id go on.
                // Relation adds, collection attachments and relation deletes other than image
                // deletes are left to applyFactChanges, and file-upload records skip their data
                // attribute.
                if (
                    entityAction == null || entityAction.getEntityClassName() != entity.getClassName() //Action must belong to the entity
                    || entityAction.getEntityPrimaryKey() != entity.getId()
                    || attributeAction == null //Action must be an AttributeAction   
                    || (entity is IFileUploadRecord && attributeAction.getAttributeName().Equals("data")) //Fileupload record must not apply the history log nor remove the last image
                    || action is AddRelationAction
                    || action is AttachCollectionItemAction
                    || isDeleteFileUploadAction
                    )
                {
                    return;
                }

                object newValue = attributeAction.getNewValue();
                // List values are skipped here because applyFactChanges rebuilds them. A
                // file-upload value first gets its own history, and any entity value takes over
                // this entity's log and persistence manager.
                if (attributeAction is SetXPathAction)
                {
                    if (newValue is System.Collections.ArrayList)
                    {
                        return;
                    }

                    if (newValue is IFileUploadRecord)
                    {
                        newValue = entity.getPersistenceManager().applyHistoryLog((IBaseEntity)newValue);
                    }

                    IBaseEntity target = newValue as IBaseEntity;
                    if (target != null)
                    {
                        target.setHistoryLog(entity.getHistoryLog());
                        target.setPersistenceManager(entity.getPersistenceManager());
                    }

                    entity.SetPropertyValue(attributeAction.getAttributeName(), newValue);
                    return;
                }

                DeleteImageAction deleteImageAction = attributeAction as DeleteImageAction;
                if (deleteImageAction != null)
                {
                    entity.RemoveImage((IScopeAction)deleteImageAction);
                    return;
                }

                DeleteFileUploadAction deleteFileUploadAction = attributeAction as DeleteFileUploadAction;
                if (deleteFileUploadAction != null)
                {
                    this.removeRelation(entity, deleteFileUploadAction);
                    return;
                }

                if (attributeAction is DeleteEntityAction)
                {
                    entity.delete();
                    return;
                }

                // Any other attribute action type reaches here and raises NotSupportedException.
                throw new System.NotSupportedException("Action not supported. Action: " + attributeAction);
            }
            catch (System.MissingMethodException ex)
            {
                // Reflection errors from setting properties are wrapped in
                // PrireNorRuntimeException.
                throw new PrireNorRuntimeException((System.Exception)ex);
            }
            catch (BABeanUtilsException ex)
            {
                throw new PrireNorRuntimeException((System.Exception)ex);
            }
        }

        /// <summary>
        /// Replays only actions for one fact: attribute actions whose name matches factName
        /// ignoring case, or that have no name. The checks below pick the handler by action type,
        /// in this order.
        /// </summary>
        public virtual void applyFactChanges(IBaseEntity entity, string factName)
        {
            try
            {
                List<IScopeAction> entityActions = this.getEntityActions(entity.getClassName(), entity.getId());
                foreach (ScopeAction action in entityActions)
                {
                    AttributeAction attributeAction = action as AttributeAction;
                    if (attributeAction == null || (attributeAction.getAttributeName() != null && !attributeAction.getAttributeName().Equals(factName, StringComparison.OrdinalIgnoreCase)))
                    {
                        continue;
                    }

                    AddRelationAction addRelationAction = action as AddRelationAction;
                    if (addRelationAction != null)
                    {
                        IBaseEntity relatedEntity = this.addRelation(entity, addRelationAction);

                        // The new related entity gets its own logged changes before it is given
                        // this entity's persistence manager.
                        this.applyChanges(relatedEntity);

                        relatedEntity.setPersistenceManager(entity.getPersistenceManager());
                    }
                    else if (action is AttachCollectionItemAction)
                    {
                        AttachCollectionItemAction attachCollectionItemAction = action as AttachCollectionItemAction;
                        this.attachCollectionItem(entity, attachCollectionItemAction);
                    }
                    else if (action is DeleteRelationAction)
                    {
                        DeleteRelationAction removeRelationAction = (DeleteRelationAction)action;

                        // Before the relation is removed, the related entity gets its history
                        // applied through the persistence manager; the returned entity is not
                        // used.
                        ApplyNullToRightEntityRelationalAttribute(entity, removeRelationAction);

                        this.removeRelation(entity, removeRelationAction);
                    }
                    else if (action is SetXPathAction)
                    {
                        // Rebuilds a list fact. Loaded entities are fetched again with find,
                        // unloaded ones get their history applied, and other values are copied. A
                        // value that is not an ArrayList leaves the fact unchanged.
                        System.Collections.ArrayList value = attributeAction.getNewValue() as System.Collections.ArrayList;

                        if (value != null)
                        {
                            System.Collections.ArrayList newVal = new System.Collections.ArrayList();

                            foreach (object val in value)
                            {
                                IBaseEntity bval = val as IBaseEntity;

                                if (bval != null)
                                {
                                    if (bval.isLoaded())
                                    {
                                        bval = entity.getPersistenceManager().find(bval.getClassName(), bval.getId());
                                    }
                                    else
                                    {
                                        bval = entity.getPersistenceManager().applyHistoryLog(bval);
                                    }

                                    newVal.Add(bval);
                                }
                                else
                                {
                                    newVal.Add(val);
                                }
                            }

                            entity.SetPropertyValue(factName, newVal);
                        }
                    }

                }
            }
            catch (System.MissingMethodException ex)
            {
                throw new PrireNorRuntimeException((System.Exception)ex);
            }
            catch (BABeanUtilsException ex)
            {
                throw new PrireNorRuntimeException((System.Exception)ex);
            }
        }

        private static void ApplyNullToRightEntityRelationalAttribute(IBaseEntity entity, DeleteRelationAction delRel)
        {
            // The path selects the related item by id, for example "lines[id = 42]" for attribute
            // lines and key 42; a null result means nothing is done.
            IBaseEntity relEnt = (IBaseEntity)entity.getXPath(
                delRel.getAttributeName() + "[id = " +
                delRel.getEntityPkDeleted() + "]");

            if (relEnt != null)
            {
                entity.getPersistenceManager().applyHistoryLog(relEnt);
            }
        }

        /// <summary>
        /// Builds the scope view of an entity, caching it in region "SCOPE_ENTITY 7" under key
        /// "Order@42" for scope 7 and an Order with id 42. On a cache miss the fact values are
        /// cleared and the logs are replayed. Caching happens only when EnableScopeEntityCache is
        /// "1", for ScopeEntityCacheTime minutes, 30 when unset; any failure becomes
        /// PrireNorRuntimeException.
        /// </summary>
        public virtual IBaseEntity applyHistoryLog(IScopeable scope, IBaseEntity ent, PersistenceManager pm)
        {
            try
            {
                //Getting entities from cache
                string regionCache = "SCOPE_ENTITY " + scope.Id;
                string itemCache = ent.getClassName() + "@" + ent.getId();

                IBaseEntity cachedEntity = (IBaseEntity)CCacheManager.GlobalCache.GetData(regionCache, itemCache);
                if (cachedEntity == null)
                {
                    //Applying changes by scope
                    ent.ClearFactValues();
                    ent = this.applyChangesByScope(ent, scope);
                    ent.setPersistenceManager(pm);
                    // The entity gets the log that the manager holds for the given scope, which
                    // need not be this instance.
                    ent.setHistoryLog(HistoryLogManager.getCurrentLogHistory(scope.Id, scope.ScopeType));
                    cachedEntity = ent;

                    //Setting entity to cache
                    if (CSettingsFactory.Settings["EnableScopeEntityCache"] == "1")
                    {
                        int scopeEntityCacheTime = CSettingsFactory.Settings["ScopeEntityCacheTime"] == null ? 30 : Convert.ToInt32(CSettingsFactory.Settings["ScopeEntityCacheTime"]);
                        CCacheManager.GlobalCache.Add(regionCache, itemCache, cachedEntity, new TimeSpan(0, scopeEntityCacheTime, 0), CacheItemPriority.Low);
                    }
                }

                return cachedEntity;
            }
            catch (Exception ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
        }

        public virtual IBaseEntity applyChangesByScope(IBaseEntity entity, IScopeable scope)
        {
            return this.applyChangesByScope(entity, scope, null);
        }

        public virtual IBaseEntity applyChangesByScope(IBaseEntity ent, IScopeable scope, string factName)
        {
            // Getting history logs from current scope to root
            ArrayList logs = new ArrayList();
            // Each log is inserted at the front, so the list runs from the root down. Example:
            // scope 3 with parent 2 with parent 1 gives logs 1, 2, 3, and changes in inner scopes
            // are applied last and win.
            IScopeable current = scope;
            do
            {
                IHistoryLog log = HistoryLogManager.getCurrentLogHistory(current.Id, current.ScopeType);
                logs.Insert(0, log);
                current = current.ParentScope;
            }
            while (current != null);

            // Applying changes
            foreach (HistoryLog log in logs)
            {
                if (factName == null)
                {
                    ent.applyChanges(log);
                }
                else
                {
                    ent.applyFactChanges(log, factName);
                }
            }

            return ent;
        }

        /// <summary>
        /// Every element must be an ActionHash.Entry; the new list keeps the order of the source
        /// list.
        /// </summary>
        private static List<IScopeAction> getInnerActions(ArrayList acts)
        {
            List<IScopeAction> response = new List<IScopeAction>();
            foreach (PrireNor.PAL.historylog.ActionHash.Entry entry in acts)
            {
                response.Add(entry.getAction());
            }

            return response;
        }

        private IBaseEntity addRelation(IBaseEntity entity, AddRelationAction action)
        {
            string xpath = action.getAttributeName();
            long primKey = action.getEntityPkAdded();
            // Adds the relation by attribute path and key; attachCollectionItem makes the same
            // call with only the last flag set to true.
            return entity.addRelationWithId(xpath, primKey, false, false, false);
        }

        private void removeRelation(IBaseEntity entity, DeleteRelationAction action)
        {
            // Deletes whatever the path selects, for example "items[id = 7]", and deletes the
            // related entity too when the action says so.
            string xpath = action.getAttributeName() + "[id = " + action.getEntityPkDeleted() + "]";
            bool deleteEntity = action.getDeleteEntity();
            entity.removeRelation(xpath, deleteEntity, false);
        }

        private IBaseEntity attachCollectionItem(IBaseEntity entity, AttachCollectionItemAction action)
        {
            string xpath = action.getAttributeName();
            long primKey = action.getEntityPkAdded();
            return entity.addRelationWithId(xpath, primKey, false, false, true);
        }

        /// <summary>
        /// Checks if the scope is readonly
        /// </summary>
        /// <returns>Returns a value indicating whetever the scope is in readonly mode</returns>
        private bool IsReadOnly()
        {
            // The flag lives in the operation cache under region ReadOnlyScope, keyed by the scope
            // id as text. A missing entry means writable, and a value that is not a Boolean throws
            // InvalidCastException when unboxed.
            Object readOnly = CCacheManager.OperationCache.GetData("ReadOnlyScope", this.idScope.ToString());

            if (readOnly == null)
            {
                return false;
            }

            return (Boolean)readOnly;
        }
    }
}
