using System;
using System.Collections;
using System.Collections.Generic;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for changes history and managing
    /// </summary>
    public class ActionHash
    {
        /// <summary>
        /// List of changes made
        /// </summary>
        private Dictionary<int, ScopeAction> _scopeActions = new Dictionary<int, ScopeAction>();

        /// <summary>
        /// Dictionary for the changes made
        /// </summary>
        private Dictionary<string, List<int>> _keyMap = new Dictionary<string, List<int>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Next id to hand out. It starts at 0 and only grows, so ids are never reused after remove
        /// or clear.
        /// </summary>
        private int _lastId;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public ActionHash()
        {

        }

        /// <summary>
        /// Returns the amount of changes made
        /// </summary>
        public int size()
        {
            return _scopeActions.Count;
        }

        /// <summary>
        /// Returns if there are no changes made
        /// </summary>
        public bool isEmpty()
        {
            return (this._scopeActions.Count == 0);
        }

        /// <summary>
        /// Stores a new change in changes history
        /// </summary>
        /// <param name="action">New change</param>
        public void put(ScopeAction action)
        {
            // Actions are grouped by a derived key so they can be looked up per record, attribute
            // or checkpoint. The key map ignores case.
            string key = getKey(action);
            List<int> entries = null;

            if (!_keyMap.TryGetValue(key, out entries))
            {
                entries = new List<int>();
                _keyMap.Add(key, entries);
            }
            // The id is stored in both maps before the increment. The key list therefore keeps
            // insertion order, for example ids 0, 1, 2.
            entries.Add(_lastId);
            _scopeActions.Add(_lastId, action);
            ++_lastId;
        }

        /// <summary>
        /// Stores new changes in changes history
        /// </summary>
        /// <param name="actions">Changes to be stored</param>
        public void putAll(ArrayList actions)
        {
            // Every element must be a ScopeAction or the foreach cast throws. One put call is made
            // per element, so each gets its own id.
            foreach (ScopeAction action in actions)
            {
                put(action);
            }
        }

        /// <summary>
        /// Clears change history
        /// </summary>
        public void clear()
        {
            // _lastId is left unchanged, so ids stay unique across clears.
            _scopeActions.Clear();
            _keyMap.Clear();
        }

        /// <summary>
        /// Entry of a change
        /// </summary>
        public class Entry
        {
            private int id;
            private ScopeAction action;

            /// <summary>
            /// Constructor with parameters
            /// </summary>
            /// <param name="id">Id of change</param>
            /// <param name="action">Change</param>
            public Entry(int id, ScopeAction action)
            {
                this.id = id;
                this.action = action;
            }

            /// <summary>
            /// Gets id of change
            /// </summary>
            public int getId()
            {
                return id;
            }

            /// <summary>
            /// Gets change
            /// </summary>
            public ScopeAction getAction()
            {
                return this.action;
            }
        }

        /// <summary>
        /// Gets all changes
        /// </summary>
        public ArrayList getActions()
        {
            Dictionary<int, ScopeAction>.KeyCollection keys = _scopeActions.Keys;
            ArrayList result = new ArrayList();

            // The order follows the dictionary's key enumeration. Ids are never negative, so the
            // check always passes for ids from put.
            foreach (int id in keys)
            {
                if (id > -1)
                {
                    ScopeAction action = _scopeActions[id];
                    result.Add(new Entry(id, action));
                }
            }

            return result;
        }

        /// <summary>
        /// Get the cloned list of actions
        /// </summary>
        public ArrayList GetClonedActions()
        {
            Dictionary<int, ScopeAction>.KeyCollection keys = _scopeActions.Keys;
            ArrayList result = new ArrayList();

            foreach (int id in keys)
            {
                if (id > -1)
                {
                    // Each action is cloned, so the callers' copies are separate from the stored
                    // ones. Entry ids still match the stored ids.
                    ScopeAction action = (ScopeAction)_scopeActions[id].Clone();
                    result.Add(new Entry(id, action));
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the changes of an entity
        /// </summary>
        /// <param name="entClassName">Class name of entity</param>
        /// <param name="surrogateKey">Surrogate key of entity</param>
        /// <returns>Changes of an entity</returns>
        public ArrayList getEntityActions(string entClassName, long surrogateKey)
        {
            // The class name is not lowercased here. The map ignores case, so this still matches
            // the lowercased keys made by getKey.
            string key = entClassName + "@" + surrogateKey;
            return getActionsByKey(key);
        }

        /// <summary>
        /// Gets the changes of an attribute
        /// </summary>
        /// <param name="attributeName">Attribute name</param>
        /// <returns>Changes of an attribute</returns>
        public ArrayList getAttributeActions(string attributeName)
        {
            return getActionsByKey(attributeName);
        }

        /// <summary>
        /// Gets the changes of adhoc entity
        /// </summary>
        /// <param name="surrogateKey">Surrogate key of entity</param>
        /// <returns>Changes of an attribute</returns>
        public ArrayList getAdhocAttributeActions(string surrogateKey)
        {
            string key = "GenericBaseEntity" + "@" + surrogateKey;
            return getActionsByKey(key);
        }

        /// <summary>
        /// Gets the check point action
        /// </summary>
        /// <returns>Check point action</returns>
        public ArrayList getCheckPointActions()
        {
            return getActionsByKey("checkpointaction");
        }

        /// <summary>
        /// Returns entries in insertion order for the key. An unknown key gives an empty list,
        /// never null.
        /// </summary>
        private ArrayList getActionsByKey(string key)
        {
            List<int> entries = null;
            if (_keyMap.TryGetValue(key, out entries))
            {
                ArrayList result = new ArrayList(entries.Count);
                for (int i = 0; i < entries.Count; i++)
                {
                    int id = entries[i];
                    // This assumes every id in the key list is still in _scopeActions. remove
                    // keeps the two maps in step.
                    result.Add(new Entry(id, _scopeActions[id]));
                }
                return result;
            }

            return new ArrayList();
        }

        /// <summary>
        /// Gets the key of a change to be saved
        /// </summary>
        /// <param name="action">Change to search</param>
        /// <returns>Search key</returns>
        private static string getKey(ScopeAction action)
        {
            // The order of these checks matters. Adhoc actions and entity actions also derive from
            // AttributeAction, so they must be matched first.
            if (action is AdhocAttributeAction)
            {
                //it's a adHocEntity attribute
                AdhocAttributeAction attr = action as AdhocAttributeAction;
                return "GenericBaseEntity" + "@" + attr.BusinessKey;
            }
            else if (action is EntityAction)
            {
                //it's an action on an entity
                EntityAction ea = action as EntityAction;
                // A null entity class name throws here, so entity actions need a class name before
                // put.
                return ea.getEntityClassName().ToLower() + "@" + ea.getEntityPrimaryKey();
            }
            else if (action is PropertyAction)
            {
                //it's an action on a property, use a generic key
                return "propertyAction";
            }
            else if (action is AttributeAction)
            {  //it's an attribute action
                AttributeAction attributeAction = action as AttributeAction;
                // Plain attribute actions are grouped by lowercased attribute name, shared across
                // all records.
                return attributeAction.getAttributeName().ToLower();
            }
            else if (action is CheckpointAction)
            {
                //it's a check point action
                return "checkpointaction";
            }

            // Any other ScopeAction type is rejected, so it is never stored.
            throw new System.ArgumentException();
        }

        /// <summary>
        /// Removes a change
        /// </summary>
        public ScopeAction remove(int id)
        {
            // An unknown id throws KeyNotFoundException. The key is rebuilt from the action, so
            // the fields that form the key must not change after put.
            ScopeAction action = _scopeActions[id];
            _scopeActions.Remove(id);
            string key = getKey(action);
            List<int> entries = null;
            _keyMap.TryGetValue(key, out entries);
            if (entries != null)
            {
                // An emptied list stays in _keyMap, so lookups simply return an empty result.
                entries.Remove(id);
            }

            return action;
        }

    }
}
