/*
 * Tracks which child entities were created or attached under registered parent entity instances
 * while scope actions run. addDependency registers a parent by entity name and key with an empty
 * Dependency. validateDependency then inspects each action and records a child on that Dependency,
 * but only when the action's entity was registered. getDependencies returns the record, or null. A
 * parent must be registered before its actions are validated, or they are ignored. It must be
 * registered under the short class name, because validateDependency strips everything up to the
 * last dot before the lookup.
 */
using System;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.EntityManager;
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
    internal class DependencyManager {
        /// <summary>
        /// Maps a parent entity name to a second dictionary, which maps the parent's primary key to
        /// the Dependency that collects its children.
        /// </summary>
        private Dictionary<string, Dictionary<long, Dependency>> _newEntities = new Dictionary<string, Dictionary<long, Dependency>>();

        public DependencyManager() {
        }

        /// <summary>
        /// Registering the same parent name and key again keeps the existing Dependency, so
        /// children already recorded for it are not lost.
        /// </summary>
        public void addDependency(string parentEntName, long key, ScopeAction action) {
            Dictionary<long, Dependency> entityItems = null;
            if (_newEntities.TryGetValue(parentEntName, out entityItems))
            {
                // A name present with a null inner dictionary gets a new dictionary, so the key
                // check below never dereferences null.
                if (entityItems == null)
                {
                    _newEntities[parentEntName] = entityItems = new Dictionary<long, Dependency>();
                }
            }
            else
            {
                entityItems = new Dictionary<long, Dependency>();
                _newEntities.Add(parentEntName, entityItems);
            }

            if (!entityItems.ContainsKey(key)) {
                entityItems.Add(key, new Dependency());
            }
        }

        /// <summary>
        /// Handles three kinds of entity action: setting an XPath value to a new entity, adding a
        /// relation, and attaching a collection item. Any other action, and any action on an
        /// unregistered parent, leaves the dependencies unchanged.
        /// </summary>
        public void validateDependency(ScopeAction action, PersistenceManagerLog.EntitiesMap entitiesMap) {
            EntityAction entAction = action as EntityAction;
            if (entAction != null) {
                string className = entAction.getEntityClassName();
                // Keeps only the text after the last dot, e.g. "a.b.Invoice" becomes "Invoice".
                // With no dot, LastIndexOf returns -1, so Substring(0) keeps the whole name.
                className = className.Substring(className.LastIndexOf('.') + 1);
                long pkEntity = entAction.getEntityPrimaryKey();
                Dictionary<long, Dependency> items = null;
                _newEntities.TryGetValue(className, out items);
                if (items != null) {
                    Dependency dependencies = null;
                    items.TryGetValue(pkEntity, out dependencies);
                    if (dependencies != null) {
                        SetXPathEntityAction xpathAction = action as SetXPathEntityAction;
                        if (xpathAction != null) {
                            BaseEntity entityValue = xpathAction.getNewValue() as BaseEntity;
                            // Only a BaseEntity value that is still new is recorded as a child.
                            // Existing entities and non-entity values are skipped.
                            if (entityValue != null && entityValue.isNew()) {
                                string xmlClassName = entityValue.getEntityName();
                                if (xmlClassName.IndexOf('.') > -1) {
                                    xmlClassName = xmlClassName.Substring(xmlClassName.LastIndexOf('.') + 1);
                                }
                                // Builds the lookup key from the upper-cased short name and the
                                // id, e.g. entity "x.Customer" with id 5 gives "CUSTOMER@5". When
                                // entitiesMap already contains it, the method returns without
                                // recording. Otherwise the full, unshortened entity name is
                                // stored.
                                string key = xmlClassName.ToUpper()+"@"+entityValue.getId();
                                if (entitiesMap.ContainsKey(key)) {
                                    return;
                                }
                                dependencies.addElement(entityValue.getEntityName(), entityValue.getId());
                            }
                        } else {
                            AddRelationEntityAction addRelationAction = action as AddRelationEntityAction;
                            if (addRelationAction != null) {
                                // Resolves the relation's attribute name to a fact of the parent
                                // entity, trying the name as given and then its property-method
                                // form. The added key is recorded under the fact's right entity
                                // name. Nothing is recorded when neither name is a fact.
                                CEntity entity = CEntityManager.GetEntity(className);
                                string propertyName = addRelationAction.getAttributeName();
                                if (!entity.Facts.ContainsKey(propertyName)) {
                                    propertyName = PrireNor.PAL.BeanUtils.BAPropertyUtils.getPropertyMethodName(propertyName);
                                }
                                if (entity.Facts.ContainsKey(propertyName)) {
                                    CFact fact = entity.Facts[propertyName];
                                    dependencies.addElement(fact.RightEntity.Name, addRelationAction.getEntityPkAdded());
                                }
                            } else {
                                AttachCollectionItemEntityAction attachCollectionItemAction = action as AttachCollectionItemEntityAction;
                                if (attachCollectionItemAction != null) {
                                    ValidateAttachCollectionItemEntityActionDependency(dependencies, attachCollectionItemAction, className);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same two-step fact lookup as the add-relation branch, recording the attached
        /// item's key under the related entity's name.
        /// </summary>
        private static void ValidateAttachCollectionItemEntityActionDependency(Dependency dependencies, AttachCollectionItemEntityAction action, String parentEntityName) {
            CEntity entity = CEntityManager.GetEntity(parentEntityName);
            String propertyName = action.getAttributeName();
            if (!entity.Facts.ContainsKey(propertyName)) {
                propertyName = PrireNor.PAL.BeanUtils.BAPropertyUtils.getPropertyMethodName(propertyName);
            }
            if (entity.Facts.ContainsKey(propertyName)) {
                CFact fact = entity.Facts[propertyName];
                dependencies.addElement(fact.RightEntity.Name, action.getEntityPkAdded());
            }
        }

        /// <summary>
        /// Returns null when the parent name or key was never registered.
        /// </summary>
        public Dependency getDependencies(string parentEntityName, long pkParentEntity) {
            Dictionary<long, Dependency> entityItems = null;
            _newEntities.TryGetValue(parentEntityName, out entityItems);
            if (entityItems != null) {
                Dependency dependencies = null;
                entityItems.TryGetValue(pkParentEntity, out dependencies);
                return dependencies;
            }
            return null;
        }
    }
}
