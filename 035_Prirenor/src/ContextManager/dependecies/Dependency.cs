/*
 * Records, for one parent entity instance, the keys of child entities grouped by entity name, and
 * turns them into name/key pairs. addElement adds keys one at a time, and getChildEntities reads
 * them back as a flat list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Interfaces;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog;
using Prirenor.DA.Defs;
using Prirenor.BusinessEntities.Forms;
using Prirenor.DA;
using Prirenor.BusinessEntities.Entities;
using Prirenor.Expression;

namespace PrireNor.ContextManager.dependecies {
    internal class Dependency {

        /// <summary>
        /// Maps each entity name to the keys recorded for it. A set is created the first time a
        /// name is added.
        /// </summary>
        private Dictionary<string, TreeSet<long>> _elements = new Dictionary<string, TreeSet<long>>();

        internal void addElement(string entName, long pk) {
            if (!_elements.ContainsKey(entName))
                _elements.Add(entName, new TreeSet<long>());
            TreeSet<long> ts = _elements[entName];
            // Handles a name that maps to a null set by replacing the null with a new set instead
            // of dereferencing it.
            if (ts == null) {
                ts = new TreeSet<long>();
                _elements[entName] = ts;
            }
            ts.Add(pk);
        }
        private bool contains(string entName, long pk) {
            TreeSet<long> ts;
            _elements.TryGetValue(entName, out ts);
            return ts != null && ts.Contains(pk);
        }
        public class ChildEntity {
            public string entName;
            public long key;
            public ChildEntity() { }
            public ChildEntity(string entityName, long entityKey) {
                entName = entityName;
                key = entityKey;
            }
        }

        /// <summary>
        /// Produces one ChildEntity for each stored key, with the names in dictionary enumeration
        /// order. Returns an empty list when nothing was added.
        /// </summary>
        public List<ChildEntity> getChildEntities() {
            List<ChildEntity> childs = new List<ChildEntity>();
            foreach (string entName in _elements.Keys) {
                childs.AddRange(from pk in _elements[entName].Items
                                select new ChildEntity(entName, pk));
            }
            return childs;
        }
    }
}
