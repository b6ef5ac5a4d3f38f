/*
 * Defines the shared base for scopes: named values in a hashtable, an active flag, a parent link
 * and a persisted flag, with the data operations left to subclasses. Deserialize rebuilds that
 * state from a stream and attaches the parent scope through the scope manager. The history-log
 * methods all look up the log by this scope's Id and ScopeType. Checkpoints, commits and rollbacks
 * act on that log, and commit hands it to a persistence manager. MoveAllActionsToParentScope folds
 * a child's log into its parent's log.
 */
using System;
using System.Collections;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog;
using Prirenor.Injection;
using PrireNor.EntityManager.Entities;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.ContextManager
{
    internal abstract class GenericScope
    {
        /// <summary>
        /// Shared by every scope instance and created on first access through
        /// PrirenorContextManager.
        /// </summary>
        private static IBAContextManager _contextManager;
        private bool _active = true;
        /// <summary>
        /// Holds a Hashtable of named values once SetValues or Deserialize has run, and stays null
        /// before that.
        /// </summary>
        private object _values;

        protected GenericScope(long id)
        {
            Id = id;
        }

        public long Id { get; private set; }

        public IScopeable ParentScope { get; protected internal set; }

        internal bool Persisted { get; set; }

        internal static IBAContextManager PrirenorContextManager
        {
            get { return _contextManager ?? (_contextManager = new EntityManager.Entities.BAContextManager()); }
        }

        public abstract EScopeType ScopeType { get; }

        public abstract object GetPropertyValue(string name);

        public abstract object getXPath(string path);

        public abstract void setXPath(string path, object value);

        public abstract IBaseEntity addRelation(string xpathRelation);

        public abstract IBaseEntity addRelation(string xpathRelation, long id);

        public abstract void removeRelation(string xpathRelation, bool deleteEntity);

        public abstract bool containsAttribute(string name);

        public abstract void SetPropertyValue(string name, object value);

        public abstract IBaseEntity newCollectionItem(string path);

        public abstract void attachCollectionItem(string path, IBaseEntity item);

        public abstract void attachCollectionItems(string path, object itemsToAttach);

        public abstract void detachCollectionItem(string path, IBaseEntity item);

        public abstract void detachCollectionItems(string path, object itemsToRemove);

        public abstract void detachAllCollectionItems(string path);

        public abstract void deleteCollectionItem(string path, IBaseEntity item);

        public abstract void deleteCollectionItems(string path, object itemsToDelete);

        public abstract void deleteAllCollectionItems(string path);

        public abstract object getCollectionItemsFromFilter(string path, string filter);

        internal void Disable()
        {
            _active = false;
        }

        /// <summary>
        /// Returns null if neither SetValues nor Deserialize has created the table yet.
        /// </summary>
        protected internal Hashtable GetValues()
        {
            return (Hashtable) _values;
        }

        /// <summary>
        /// Merges into the existing table rather than replacing it, so on a duplicate key the
        /// incoming value wins. Each key is cast to string, so a non-string key throws
        /// InvalidCastException.
        /// </summary>
        protected internal void SetValues(Hashtable values)
        {
            if (_values == null)
            {
                _values = new Hashtable();
            }

            foreach (string key in values.Keys)
            {
                ((Hashtable) _values)[key] = values[key];
            }
        }

        protected internal bool IsActive()
        {
            return _active;
        }

        /// <summary>
        /// Reads fields in a fixed order, which must match the order in which they were written.
        /// Reads whose results are not kept still move the stream forward.
        /// </summary>
        protected internal virtual void Deserialize(BAObjectInputStream inStream)
        {
            try
            {
                object oo = inStream.readObject();
                object ss = inStream.readObject();
                _active = inStream.readBoolean();
                object kk = inStream.readObject();
                object oo2 = inStream.readObject();
                object atributos = inStream.readObject();
                string parentClassName = (string)inStream.readObject();
                object parentIdObj = inStream.readObject();
                // When a parent class name is present, the stream holds the parent's id next. When
                // it is absent, an int is still there and is skipped below.
                if (parentClassName != null)
                {
                    int parentId = inStream.readInt();
                    IScopeable parentScope = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.getScope(parentId);
                    ParentScope = parentScope;
                    // Copy data from root scope to create details scope correctly
                    if (parentClassName.Equals("PrireNor.ContextManager.AutomaticScope") ||
                        parentClassName.Equals("PrireNor.ContextManager.Scope") ||
                        parentClassName.Equals("PrireNor.ContextManager.CaseScope"))
                    {
                        // Copies the parent's cloned attributes into this scope's values, merging
                        // through SetValues.
                        SetValues(((CaseScope)ParentScope).CloneAttributes());
                    }
                }
                else
                {
                    //Leemos el número para avanzar en el stream
                    inStream.readInt();
                    ParentScope = null;
                }
                object tt = inStream.readObject();
                object ww = inStream.readObject();
                Id = inStream.readInt();
                object xkk = inStream.readObject();
                object sdf = inStream.readObject();
                string item;
                //test de recuperación de campos
                item = (string)inStream.readObject();
                // Field entries start with the 11-character prefix <ITEM KEY=". The loop runs
                // until a string without that prefix, or null, shows up.
                bool isItem = item != null && item.StartsWith("<ITEM KEY=\"");

                if (_values == null)
                {
                    _values = new Hashtable();
                }
                Hashtable referencias = new Hashtable();
                while (isItem)
                {
                    // Removes the 11-character prefix and the last two characters. For example,
                    // <ITEM KEY="abc"> is 16 characters long, and Substring(11, 16-2-11) gives
                    // "abc".
                    string nombreCampo = item.Substring(11, item.Length - 2 - 11);
                    // The same references table is passed on every iteration, so all fields in
                    // this stream share one lookup.
                    var valor = ScopeAttribute.ndeserialize(inStream, referencias);
                    ((Hashtable)_values)[nombreCampo] = valor;
                    // Consumes the object that follows each field value before the next key string
                    // is read.
                    inStream.readObject();
                    item = (string) inStream.readObject();
                    isItem = item != null && item.StartsWith("<ITEM KEY=\"");
                }

                object otraCosa2 = inStream.readObject();
                Persisted = inStream.readBoolean();
                object otraCosa3 = inStream.readObject();
                object otraCosa4 = inStream.readObject();
            }
            catch (Exception e)
            {
                // Type-load, scope data-access and IO failures are wrapped in
                // BASerializationException. Any other exception is rethrown with its original
                // stack.
                if (e is TypeLoadException || e is ScopeDAException ||
                    e is System.IO.IOException)
                {
                    throw new PrireNor.PAL.Util.BASerializationException(e);
                }
                throw;
            }
        }

        protected internal virtual PersistenceManager GetPersistenceManager()
        {
            return null;
        }

        public virtual void checkPoint()
        {
            IHistoryLog hl = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
            var ca = ScopeActionFactory.getCheckpointAction();
            hl.add(ca);
        }

        public virtual void commit()
        {
            // Applies the whole current history log through the persistence manager. Only an
            // in-memory log is cleared afterwards.
            var pm = PersistenceManagerFactory.getPersistenceManager(this);
            IHistoryLog hl = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
            pm.apply(hl);
            if (hl is InMemoryHistoryLog)
                hl.clear();
        }

        public virtual void commitData()
        {
            // Commits the log's latest checkpoint level, and persists through commit only once no
            // checkpoints remain.
            IHistoryLog hl = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
            hl.commit();
            if (!hl.hasCheckPoints())
                commit();
        }

        /// <summary>
        /// Persisted is set only after persistScope returns, so a failed persist leaves the flag
        /// false and a later call tries again.
        /// </summary>
        public void Persist()
        {
            if (Persisted)
                return;
            ScopeDA.persistScope(Id, this);
            Persisted = true;
        }

        public virtual void RollBackAll()
        {
            // Rolls back every action in this scope's log.
            HistoryLogManager.RollBackByType(Id, TypeRollBack.All, ScopeType);
        }

        public virtual void RollBackAllCheckpoints()
        {
            HistoryLogManager.RollBackByType(Id, TypeRollBack.All, ScopeType);
        }

        public virtual void RollBack()
        {
            // Rolls back a single step of this scope's log.
            HistoryLogManager.RollBackByType(Id, TypeRollBack.Single, ScopeType);
        }

        public virtual void RollBackAllActions()
        {
            // Clears the log instead of undoing its actions.
            HistoryLogManager.clearHistoryLog(Id, ScopeType);
        }

        public virtual IScopeItemDefinition getItemDefinition(string name)
        {
            return null;
        }

        public virtual void ExecuteWithoutPV(Action action)
        {
            throw new ScopeNotFoundException("Invalid Scope");
        }

        public virtual void useInMemoryHistoryLog()
        {
        }

        /// <summary>
        /// Does nothing without a parent. Otherwise it first commits checkpoints until none are
        /// left, so the actions form a single sequence. It then takes that action list, removes
        /// this scope's log, points each action at the parent's Id and appends them all to the
        /// parent's log.
        /// </summary>
        protected void MoveAllActionsToParentScope()
        {
            var parent = ParentScope;
            if (parent == null)
            {
                return;
            }

            IHistoryLog currentHistoryLog = HistoryLogManager.getCurrentLogHistory(Id,ScopeType);
            // hago secuencial todo el histórico
            while (currentHistoryLog.hasCheckPoints())
            {
                currentHistoryLog.commit();
            }
            // recupero la lista de acciones de este histórico
            var scopeActions = currentHistoryLog.getActions();
            // The parent's log is fetched before this scope's log is removed.
            IHistoryLog parentHistoryLog = HistoryLogManager.getCurrentLogHistory(parent.Id, parent.ScopeType);

            // se queda en este punto con las acciones del log raiz (lo más viejo).
            // y sobre ellas aplica todo el historico nuevo

            // --- elimino el log del hijo ---
            HistoryLogManager.removeHistoryLog(Id);

            // --- reasigna el id de scope a las nuevas acciones ---
            foreach (var scopeAction in scopeActions)
            {
                scopeAction.setIdScope(parent.Id);
            }
            // --- agrega al log del padre las acciones ---
            parentHistoryLog.addAll(scopeActions);
            scopeActions.Clear();
        }
    }
}
