/*
 * Rebuilds an in-memory view of one fact's related records by replaying pending history-log
 * actions over records loaded from the database. The caller supplies the parent entity, its scope
 * and the fact. applyChangesByScopeForFactToRecords first collects the ids it may touch, then
 * replays the log of each scope from the outermost parent down to the given scope, adding,
 * attaching or removing records in _baseRecords. GetSpecificItemsFromFactValues separately narrows
 * a list to the ids named in a filter.
 */
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog;
using PrireNor.Cache;
using PrireNor.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PrireNor.EntityManager.EntityManager.Entities
{
    class InMemoryFactUtils
    {
        private PersistenceManager _persistenceManager;
        private PrireNor.PAL.IBaseEntity _parentFactEntity;
        private PrireNor.PAL.IScopeable _scope;
        private CFact _fact;
        /// <summary>
        /// This is the working list that replay changes. It is the list passed in, not a copy, so
        /// the caller sees the added and removed records.
        /// </summary>
        private ArrayList _baseRecords;
        /// <summary>
        /// Holds the ids an action may refer to: the loaded records' ids plus any ids parsed from
        /// the filter.
        /// </summary>
        private List<long> _recordsIdsList;

        public InMemoryFactUtils(PersistenceManager persistenceManager, 
                                            PrireNor.PAL.IBaseEntity parentFactEntity, 
                                            PrireNor.PAL.IScopeable scope, 
                                            CFact fact, 
                                            ArrayList recordsFromDB)
        {
            _persistenceManager = persistenceManager;
            _parentFactEntity = parentFactEntity;
            _scope = scope;
            _fact = fact;
            _baseRecords = recordsFromDB;
            if (_baseRecords == null)
                _baseRecords = new ArrayList();

            _recordsIdsList = new List<long>();
        }

        /// <summary>
        /// This method applies all the changes to the recoreds received (_baseRecords).
        /// </summary>
        public void applyChangesByScopeForFactToRecords(string factName, string filter)
        {
            // Ids are gathered before replay, so records added during replay do not widen the set
            // of actions that apply.
            FillRecordsIdsList(filter);

            ArrayList historyLogList = new ArrayList();
            
            IScopeable itScope = _scope;
            // Inserting at index 0 while walking up the parents puts the outermost scope first.
            // For scope C under B under A the list is A, B, C, so inner scopes' changes are
            // applied after their parents' changes.
            do
            {
                IHistoryLog currentHistoryLog = HistoryLogManager.getCurrentLogHistory(itScope.Id, itScope.ScopeType);
                historyLogList.Insert(0, currentHistoryLog);
                itScope = itScope.ParentScope;
            }
            while (itScope != null);

            foreach(HistoryLog currentHistoryLog in historyLogList)
                ApplyFactChangesToRecords(currentHistoryLog, factName, filter);
        }

        /// <summary>
        /// Returns only the records specified by the filter
        /// </summary>
        /// <param name="factValues">Records from DB</param>
        /// <param name="filter">Filter expression expected: id = 100   (where 100 is the id of the record)</param>
        /// <returns></returns>
        public ArrayList GetSpecificItemsFromFactValues(ArrayList factValues, string filter)
        {
            ArrayList returnList = new ArrayList();
            // Items keep their original order; each item must be a NonGeneratedEntity or the cast
            // throws.
            List<long> filterRecordsIds = GetRecordIdFromFilter(filter);
            foreach(object item in factValues)
            {
                NonGeneratedEntity newItem = (NonGeneratedEntity)item;
                if (filterRecordsIds.Contains(newItem.id))
                    returnList.Add(item);
            }

            return returnList;
        }

        /// <summary>
        /// This method applies all the changes to the recoreds received (_baseRecords).
        /// </summary>
        /// <param name="historyLog">HistoryLog object whit all the actions</param>
        private void ApplyFactChangesToRecords(IHistoryLog historyLog, string factName, string filter)
        {           
            try
            {
                List<IScopeAction> actions = historyLog.getEntityActions(_parentFactEntity.getClassName(), _parentFactEntity.getId());
                foreach (IScopeAction currentAction in actions)
                {
                    if (!(currentAction is AttributeAction))
                        continue;

                    // An action with no attribute name, or one naming this fact in any letter
                    // case, applies; actions on other attributes are skipped.
                    if (((AttributeAction)currentAction).getAttributeName() == null
                        || ((AttributeAction)currentAction).getAttributeName().Equals(factName, StringComparison.OrdinalIgnoreCase))
                    {
                        // Each action type acts only when its entity id is among the collected
                        // ids. An added relation loads or creates the entity and then replays this
                        // log on it; an attached item is only loaded and added to the list,
                        // without replay.
                        if (currentAction is AddRelationAction && ActionIdIsInBaseList(((AddRelationAction)currentAction).getEntityPkAdded()))
                        {
                            AddRelationAction addRelationAction = (AddRelationAction)currentAction;

                            IBaseEntity newObject = addRelationWithId(historyLog, addRelationAction.getAttributeName(), addRelationAction.getEntityPkAdded(), false, false, false);
                            newObject.applyChanges(historyLog);
                            newObject.setPersistenceManager(_persistenceManager);
                        }
                        else if (currentAction is AttachCollectionItemAction
                            && ActionIdIsInBaseList(((AttachCollectionItemAction)currentAction).getEntityPkAdded()))
                        {
                            AttachCollectionItemAction attachAction = (AttachCollectionItemAction)currentAction;
                            addRelationWithId(historyLog, attachAction.getAttributeName(), attachAction.getEntityPkAdded(), false, false, false);
                        }
                        else if (currentAction is DeleteRelationAction
                            && ActionIdIsInBaseList(((DeleteRelationAction)currentAction).getEntityPkDeleted()))
                        {
                            // A deleted relation removes every record with that id from the list.
                            DeleteRelationAction removeAction = (DeleteRelationAction)currentAction;
                            removeRelation(removeAction);
                        }
                    }
                }

                // When the EnableScopeEntityCache setting is not "1", the log held any actions for
                // the parent, and a REFRESHGRIDCELL marker is cached, the cached result for this
                // scope is dropped. Its key has the form Class-Fact-Id, such as Order-Lines-42.
                if (actions.Count > 0 && Prirenor.Settings.CSettingsFactory.Settings["EnableScopeEntityCache"] != "1")
                {
                    object facheGridRow = CCacheManager.OperationCache.GetData("REFRESHGRIDCELL","REFRESHGRIDCELL");
                    if (facheGridRow != null)
                    {
                        CCacheManager.OperationCache.Remove("APPLYFACTCHANGES@" + historyLog.getIdScope(), _parentFactEntity.getClassName() + "-" + factName + "-" + _parentFactEntity.getId());
                    }
                }
            }
            catch (MissingMethodException e)
            {
                // Failures here, including those addRelationWithId wraps as BABeanUtilsException,
                // reach the caller as PrireNorRuntimeException.
                throw new PrireNorRuntimeException(e);
            }
            catch (BABeanUtilsException e)
            {
                throw new PrireNorRuntimeException(e);
            }
        }

        /// <summary>
        /// Helper method. Fills the array of ids of all the records.
        /// </summary>
        private void FillRecordsIdsList(string filter)
        {
            foreach(IBaseEntity rec in _baseRecords)
                _recordsIdsList.Add(rec.getId());

            _recordsIdsList.AddRange(GetRecordIdFromFilter(filter));
        }

        /// <summary>
        /// Returns the id of a records depeding on the filter. Usually used when the filter comes with the syntax: id = 100
        /// </summary>
        private List<long> GetRecordIdFromFilter(string filter)
        {
            List<long> ids = new List<long>();
            // Allows at most one whitespace character on each side of '='. The filter id = 1 OR
            // id=2 yields 1 and 2, after spaces and "id=" are stripped from each match.
            Regex regex = new Regex(@"id[\s]?=[\s]?[\d]+");
            filter = filter.Trim();
            foreach (Match m in regex.Matches(filter))
            {
                ids.Add(Convert.ToInt64(m.Value.Replace(" ", "").Replace("id=", "")));
            }

            return ids;
        }

        private PrireNor.PAL.IBaseEntity addRelationWithId(IHistoryLog historyLog,  string path, long id, bool createBackRelationScopeAction, bool createHistoryLogActions, bool isAttach = true)
        {
            try
            {
                BaseEntity entity = null;
                // Id 0 creates a fresh instance of the fact's right-hand entity; any other id is
                // looked up by its full type name under PrireNor.EntityManager.Entities.
                if (id == 0)
                {
                    entity = (BaseEntity)BAPropertyUtils.createEntityInstance(_fact.RightEntity.Name);
                }
                else
                {
                    entity = (BaseEntity)_persistenceManager.find("PrireNor.EntityManager.Entities." + _fact.RightEntity.Name, id);
                }

                // A deleted entity is still prepared and returned but is not added to the list,
                // and an entity already in the list is not added again.
                if (entity != null && !entity.isDeleted() && !_baseRecords.Contains(entity))
                        _baseRecords.Add(entity);

                if (entity == null)
                    throw new BABeanUtilsException("Path not found. Path:" + path);

                entity.setHistoryLog(historyLog);
                entity.setPersistenceManager(_persistenceManager);
                return entity;
            }
            catch (Exception e)
            {
                // Every failure, including the not-found case above, is rethrown wrapped in
                // BABeanUtilsException.
                throw new BABeanUtilsException(e);
            }
        }

        private void removeRelation(DeleteRelationAction removeAction)
        {
            //Find the records to remove
            var recsToRemove = _baseRecords.Cast<IBaseEntity>().Where(r => r.getId() == removeAction.getEntityPkDeleted());
            if (recsToRemove.Count() > 0)
            {
                //Remove record (there should be only one)
                IBaseEntity[] thisRecs = new IBaseEntity[recsToRemove.Count()];
                // Matches are copied to an array first because the Where query reads _baseRecords
                // lazily, and removing from the list while enumerating it would throw.
                recsToRemove.ToList().CopyTo(thisRecs);
                foreach(IBaseEntity record in thisRecs)
                    _baseRecords.Remove(record);
            }
        }

        private bool ActionIdIsInBaseList(long actionId)
        {
            // Duplicate ids coming from both the loaded records and the filter do not change the
            // result.
            return _recordsIdsList.Where(r => r == actionId).Count() > 0;
        }
    }
}
