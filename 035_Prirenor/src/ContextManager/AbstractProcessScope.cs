/*
 Base class for ProcessScope Local and Remote
 Xpath Resolver
 */

using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog;
using PrireNor.PAL.Util;
using PrireNor.PAL.XPath;
using PrireNor.PALII.PrireNor.PAL.historylog;
using PrireNor.Util;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.UtilCommon;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.ContextManager
{
    /// <summary>
    /// Base class for ProcessScope Local and Remote
    /// This class concentrates all the common xpath resolving.
    /// </summary>
    abstract class AbstractProcessScope : GenericScope, IScopeable
    {
        #region Fields

        private readonly IScopeManager _scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;

        #endregion Fields

        #region Constructors

        protected AbstractProcessScope(long idScope) : base(idScope)
        {
            // This runs before any derived constructor body, so the scope is registered before
            // subclass fields are set.
            _scopeManager.addToOperationalCache(this);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Id of the class of the current scope, used in order to check the states of the BAs to be loaded
        /// </summary>
        public abstract int IdWfClass { get; set; }

        /// <summary>
        /// Id of the case of the current scope, used in order to check the states of the BAs to be loaded
        /// </summary>
        public abstract int IdCase { get; set; }

        /// <summary>
        /// Id of the WorkflowNumber, used in order to check the states of the BAs to be loaded
        /// </summary>
        public abstract int IdWorkflow { get; set; }

        #endregion Properties

        #region Abstract methods

        /// <summary>
        /// gets the IBasEntity Binded with the Scope. For Local Scope the Binding is implemented using the regular BaseEntity. For The
        /// Remote Scope The BaseEntu Binding is implemented using an Adapter Object that is an IBaseEntity.
        /// </summary>
        /// <param name="throwOnError">true to let the method throw an exception false to dissable the throw and only return null. </param>
        /// <returns></returns>
        public abstract IBaseEntity getBaseEntity(bool throwOnError = true);
        #endregion Abstract methods

        #region Interface BAManagament

        /// <summary>
        /// This method Return the Null Based definition for the current Scope. FOR NOW All Xpath expresions SHould be
        /// adjucted acording to the Null Based Definitions.
        /// </summary>
        public Web.Interfaces.ContextManager.IScopeDefinition Definition { get; protected internal set; }

        /// <summary>
        /// The default implementation for the getItemDefinition method looks for the item to resolve
        /// into the current scope definition. If the item is not contained in the current definition
        /// the method look for the item to resolve in the next possible scope definition. ( Scope Order ):
        /// Local Scope -> (Parent) Local Scope-> RootScope
        /// </summary>
        /// <param name="name">The item to Resolve into a scope definition</param>
        /// <returns>The IScopeItemDefinition Containing the item to resolve</returns>
        public override IScopeItemDefinition getItemDefinition(string name)
        {
            // Only the segment before the first dot is looked up. For example, "Customer.Name"
            // resolves the item "Customer".
            int dot = name.IndexOf('.');

            if (dot > -1) { name = name.Substring(0, dot); }

            var currentScope = (IScopeable)this;

            while (currentScope != null)
            {
                var scopeDefinition = currentScope.Definition;

                foreach (ScopeItemDefinition itemDefinition in scopeDefinition.getItems())
                {
                    // The match ignores case. The nearest scope that defines the name wins, so a
                    // child scope's item shadows a parent's item of the same name.
                    if (itemDefinition.getName().Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        return itemDefinition;
                    }
                }

                currentScope = currentScope.ParentScope;
            }

            // The method never returns null. An unknown name throws instead.
            throw new AttributeNotFoundException("The attribute " + name + " was not found in the current Scope.");
        }

        /// <summary>
        /// Gets the value of an Xpath Expression declared String[Variable.Attributename], EntityClassName[IdDasCase].Attributename,
        /// EntityClassName[IdDasCase].Attributename.Email and so on
        /// </summary>
        /// <param name="xpath">The Xpath definition</param>
        /// <returns>The Object for the attribute of the definition</returns>
        override public Object getXPath(string xpath)
        {
            return XPathUtil.evaluateXPath((IXPathable)this, xpath);
        }

        /// <summary>
        /// Assign a value to a specified Xpath
        /// </summary>
        /// <param name="path">: The String Path To resolve FOT EXAMPLE: Var.VariableString or Case[1000].Name </param>
        /// <param name="value">: The Target Value To Assign To The Xpath Resolved </param>
        public override void setXPath(string path, object value)
        {
            //Set by automatic logic BpmSkin
            if (this.IsKeyValueContext(path, value))
            {
                return;
            }

            try
            {
                //BUSINESS_LOGIC_TRACE
                string propiedad = "TST";
                // Trace logging happens only when the global cache holds an entry for this case.
                // ArrayList values are never logged.
                if (CCacheManager.GlobalCache.GetData(propiedad, IdCase.ToString(CultureInfo.InvariantCulture)) != null)
                {
                    if (!(value is ArrayList))
                    {
                        this.LogXpathLog(path, value, false);
                    }
                }

                string attribute;
                string pathToSet;
                var dot = path.IndexOf('.');

                if (dot > -1)
                {
                    attribute = path.Substring(0, dot);
                    pathToSet = path.Substring(dot + 1);
                }
                else
                {
                    attribute = path;
                    pathToSet = "";
                }

                //Gets the base att new value.
                var attributeToSolve = attribute;

                // The index part is stripped only from the name used to find the definition. For
                // example, "Case[1000]" gives attribute "Case", while attributeToSolve keeps
                // "Case[1000]" to read the current value.
                var bracket = attribute.IndexOf("[", StringComparison.OrdinalIgnoreCase);
                if (bracket > -1)
                {
                    attribute = attribute.Substring(0, bracket);
                }

                //Gets the old base entity
                var itemDef = getItemDefinition(attribute);
                var actualValue = BAPropertyUtils.getPropertyXPath(this, attributeToSolve);
               
                if (itemDef == null)
                {
                    return;
                }

                // With a sub-path, the value is written on the nested object, not on the scope
                // attribute itself.
                if (pathToSet.Length > 0)
                {
                    // A missing nested object is created first: an entity for item type 1, a
                    // LetterUploadRecord for item type 2 with LETTERREF display. Any other type
                    // throws.
                    if (actualValue == null)
                    {
                        if (itemDef.getItemType() == 1)
                        {
                            //The case when is only described the entity and not the specific attribute but the idcasedas is assigned
                            //But the bizagicontext attribute is not Initialized.
                            actualValue = BAPropertyUtils.createEntityInstance(itemDef.getEntityName());
                            (actualValue as BaseEntity).setHistoryLog(HistoryLogManager.getCurrentLogHistory(Id, ScopeType));
                            (actualValue as BaseEntity).setPersistenceManager(PersistenceManagerFactory.getPersistenceManager(this));
                        }
                        else if (itemDef.getItemType() == 2 && (int)itemDef.getDisplayType() == (int)EAttributeType.Letter)
                        {
                            actualValue = new LetterUploadRecord();
                        }
                        else
                        {
                            throw new AttributeNotFoundException("Attribute path for " + path + " was not found");
                        }

                        // The new object is stored on the scope before the nested write, so the
                        // write lands on the instance the scope holds.
                        BAPropertyUtils.setPropertyXPath(this, attribute, actualValue);
                    }

                    BAPropertyUtils.setPropertyXPath(actualValue, pathToSet, value);
                }
                else
                {
                    // Null values and entity values are stored unchanged. Other values are
                    // interpreted according to the item type.
                    if (!UtilCommons.IsNull(value) &&
                        !(value is BaseEntity))
                    {
                        switch (itemDef.getItemType())
                        {
                            case 1:
                                // For item type 1 the value is taken as an entity id and the
                                // entity is loaded. A non-numeric value throws, and that is
                                // rethrown as AttributeException.
                                var idResolve = Convert.ToInt32(value);
                                actualValue = PersistenceManagerFactory.getPersistenceManager(this).find("PrireNor.EntityManager.Entities." + itemDef.getEntityName(), idResolve);
                                break;

                            case 2:
                                var displayType = itemDef.getDisplayType();
                                if (displayType == EAttributeType.Letter)
                                {
                                    actualValue = BAPropertyUtils.getPropertyXPath(this, attribute) ?? 
                                        BAPropertyUtils.createUploadInstance(this, attribute);
                                    BAPropertyUtils.setPropertyXPath(actualValue, "idTemplate", value);
                                }
                                else if (displayType == EAttributeType.Upload)
                                {
                                    actualValue = BAPropertyUtils.getPropertyXPath(this, attribute) ??
                                        BAPropertyUtils.createUploadInstance(this, attribute);
                                }
                                else
                                {
                                    actualValue = value;
                                }
                                break;

                            default:
                                actualValue = value;
                                break;
                        }
                    }
                    else
                    {
                        actualValue = value;
                    }

                    BAPropertyUtils.setPropertyXPath(this, attribute, actualValue);
                }

                //Ensure the Set Property in this scope
                if (itemDef.getItemType() != 3 ||
                    actualValue is ArrayList)
                {
                    SetPropertyValue(attribute, actualValue);
                }
            }
            catch (InvalidSetXpathException)
            {
                // Rethrown with the path and value attached so the caller can report them.
                throw new InvalidSetXpathException(BaseApplicationException.ENumberError.INVALID_SETXPATH,
                    String.Format("Cannot perform setxpath for a parameter entity, xpath={0} value={1}", path, value))
                {
                    Xpath = path,
                    Value = value,
                };
            }
            catch (BABeanUtilsException exc)
            {
                throw new AttributeException(exc);
            }
            catch (Exception exc)
            {
                throw new AttributeException(exc);
            }
        }

        #endregion Interface BAManagament

        #region Relation Management

        /// <summary>
        /// Adds an Item to a collection
        /// </summary>
        /// <param name="xpathRelation">The collection path</param>
        /// <returns>The new added item</returns>
        public override IBaseEntity addRelation(string xpathRelation)
        {
            return this.addRelation(xpathRelation, 0);
        }

        /// <summary>
        /// Adds an Item to a collection overrides the id
        /// </summary>
        /// <param name="xpathRelation">The collection path</param>
        /// <param name="id">the id to assign to the new entity</param>
        /// <returns>The new added item</returns>
        public override IBaseEntity addRelation(string xpathRelation, long id)
        {
            IBaseEntity returnObject;

            try
            {
                // Passing true creates missing intermediate entities along the path.
                object[] param = this.SolveDestinationBean(xpathRelation, true);

                //set parameters to the SolveDestinationBeanMethod
                var beanDestinationPath = param[0];
                xpathRelation = (string)param[1];

                var history = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);

                // When the path has a single token, the destination is this scope. The item is
                // added through the bound base entity, then given this scope's history log and
                // persistence manager.
                if (beanDestinationPath is AbstractProcessScope)
                {
                    // An id of 0 means no id override.
                    returnObject = id == 0 ? getBaseEntity().addRelation(xpathRelation) : getBaseEntity().addRelation(xpathRelation, id);
                    returnObject.setHistoryLog(history);
                    returnObject.setPersistenceManager(PersistenceManagerFactory.getPersistenceManager(this));
                }
                else
                {
                    var bean = beanDestinationPath as BaseEntity;

                    if (bean == null)
                    {
                        throw new ArgumentException("This type of bean is not supported. Bean: " + beanDestinationPath.GetType());
                    }

                    returnObject = id == 0 ? bean.addRelation(xpathRelation) : bean.addRelation(xpathRelation, id);
                }
            }
            catch (EntityNotFoundException exc)
            {
                throw new BABeanUtilsException(exc);
            }
            return returnObject;
        }

        /// <summary>
        /// Removes/detaches an entity from a collection
        /// </summary>
        /// <param name="xpathRelation">The path of the collection where the item is going to be removed/detached</param>
        /// <param name="deleteEntity">Defines if the entity in the collection should be removed or detached.</param>
        public override void removeRelation(string xpathRelation, bool deleteEntity)
        {
            try
            {
                object[] param = SolveDestinationBean(xpathRelation, false);

                //set parameters to the SolveDestinationBeanMethod
                var beanDestinationPath = param[0];
                xpathRelation = (string)param[1];

                if (beanDestinationPath is AbstractProcessScope)
                {
                    // For scope-level collections the current items are read and removed from the
                    // scope attribute's list one by one, each removal logged.
                    var items = BAPropertyUtils.getValueAsCollection(getXPath(xpathRelation));

                    var attributeName = xpathRelation;

                    // The index part is stripped, because scope attributes are keyed by the plain
                    // name.
                    if (attributeName.IndexOf('[') > -1)
                        attributeName = attributeName.Substring(0, attributeName.IndexOf('['));

                    RemoveScopeCollectionElements(attributeName, items, deleteEntity);
                }
                else
                {
                    var bean = beanDestinationPath as BaseEntity;

                    if (bean != null)
                    {
                        bean.removeRelation(xpathRelation, deleteEntity);
                    }
                    else
                    {
                        var entities = beanDestinationPath as ArrayList;

                        if (entities != null)
                        {
                            foreach (object value in entities)
                            {
                                var beanCollection = value as BaseEntity;

                                if (beanCollection != null)
                                {
                                    beanCollection.removeRelation(xpathRelation, deleteEntity);
                                }
                                else
                                {
                                    throw new ArgumentException("The type of the xpathrelation is not supported. Bean: " + beanDestinationPath);
                                }
                            }
                        }
                        else
                        {
                            throw new ArgumentException("The type of the xpathrelation is not supported. Bean: " + beanDestinationPath);
                        }
                    }
                }
            }
            catch (ArgumentException)
            {
                
            }
        }

        /// <summary>
        /// Removes a reference to an image entity from another entity
        /// </summary>
        /// <param name="xpathRelation">The xpath where the image is contained</param>
        /// <param name="deleteEntity">Flag to delete the image or only remove the reference</param>
        public void RemoveImage(string xpathRelation, bool deleteEntity)
        {
            try
            {
                object[] param = SolveDestinationBean(xpathRelation, false);

                //set parameters to the SolveDestinationBeanMethod
                var beanDestinationPath = param[0];
                xpathRelation = (string)param[1];

                var bean = beanDestinationPath as BaseEntity;

                bean?.RemoveImage(xpathRelation, deleteEntity);
            }
            catch (BABeanUtilsException exc)
            {
                throw new PrireNorRuntimeException(exc);
            }
            catch (MissingFieldException exc)
            {
                throw new PrireNorRuntimeException(exc);
            }
            catch (MemberAccessException exc)
            {
                throw new PrireNorRuntimeException(exc);
            }
        }

        /// <summary>
        /// Creates a new element in the destination collection using the criteria pased as a parameter
        /// </summary>
        /// <param name="path">The path of the new item that is going to be created</param>
        /// <returns>The created item</returns>
        public override IBaseEntity newCollectionItem(string path)
        {
            return this.addRelation(path);
        }

        /// <summary>
        /// Attaches an item to the destination collection using the xpath criteria
        /// </summary>
        /// <param name="path">The destination collection</param>
        /// <param name="item">The items to be attached</param>
        public override void attachCollectionItem(string path, IBaseEntity item)
        {
            try
            {
                {
                    object[] param = SolveDestinationBean(path, true);

                    //set parameters to the SolveDestinationBeanMethod
                    var beanDestinationPath = param[0];
                    var xpathRelation = (string)param[1];

                    var history = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);

                    if (beanDestinationPath is AbstractProcessScope)
                    {
                        getBaseEntity().attachCollectionItem(xpathRelation, item);
                        item.setHistoryLog(history);
                        item.setPersistenceManager(PersistenceManagerFactory.getPersistenceManager(this));
                    }
                    else
                    {
                        var bean = beanDestinationPath as IBaseEntity;

                        if (bean == null)
                        {
                            throw new ArgumentException("This type of bean is not supported. Bean: " + beanDestinationPath);
                        }

                        bean.attachCollectionItem(xpathRelation, item);
                    }
                }
            }
            catch (EntityNotFoundException exc)
            {
                throw new BABeanUtilsException(exc);
            }
        }

        /// <summary>
        /// Attach items collection in the defined collection
        /// </summary>
        /// <param name="path">The path of the destination collection</param>
        /// <param name="itemsToAttach">The items collection to attach to the destination collection</param>
        public override void attachCollectionItems(string path, object itemsToAttach)
        {
            try
            {
                {
                    object[] param = SolveDestinationBean(path, true);

                    //set parameters to the SolveDestinationBeanMethod
                    var beanDestinationPath = param[0];
                    var xpathRelation = (string)param[1];

                    var history = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);

                    if (beanDestinationPath is AbstractProcessScope)
                    {
                        getBaseEntity().attachCollectionItems(xpathRelation, itemsToAttach);
                        foreach (IBaseEntity item in ValidateAndBuildItemList(itemsToAttach))
                        {
                            item.setHistoryLog(history);
                            item.setPersistenceManager(PersistenceManagerFactory.getPersistenceManager(this));
                        }
                    }
                    else
                    {
                        var bean = beanDestinationPath as IBaseEntity;

                        if (bean == null)
                        {
                            throw new ArgumentException("This type of bean is not supported. Bean: " + beanDestinationPath.GetType());
                        }

                        bean.attachCollectionItems(xpathRelation, itemsToAttach);
                    }
                }
            }
            catch (EntityNotFoundException exc)
            {
                throw new BABeanUtilsException(exc);
            }
        }

        /// <summary>
        /// Detaches an Item of a collection without remove it from the database. 
        /// This is used basically to remove an association in a 1:n between 
        /// a parent entity and his child entities.
        /// </summary>
        /// <param name="path">The path where the item to be detached is. for example Case[2].Customers</param>
        /// <param name="item"> The item to detach of the collection</param>
        public override void detachCollectionItem(string path, IBaseEntity item)
        {
            {
                object[] param = SolveDestinationBean(path, false);

                //set parameters to the SolveDestinationBeanMethod
                var beanDestinationPath = param[0];
                var xpathRelation = (string)param[1];

                if (beanDestinationPath is AbstractProcessScope)
                {
                    // The single item is wrapped in a list to reuse the collection removal.
                    // Passing false detaches without deleting.
                    ArrayList items = new ArrayList(new IBaseEntity[] { item });

                    var attributeName = xpathRelation;

                    if (attributeName.IndexOf('[') > -1)
                        attributeName = attributeName.Substring(0, attributeName.IndexOf('['));

                    RemoveScopeCollectionElements(attributeName, items, false);
                }
                else
                {
                    // The destination may be a single entity or an ArrayList of entities. Each one
                    // receives the detach.
                    foreach (object value in ValidateAndBuildItemList(beanDestinationPath))
                    {
                        var bean = (IXPathable)(value as IBaseEntity);

                        if (bean == null)
                        {
                            throw new ArgumentException("The type of the xpathrelation is not supported. Bean: " + beanDestinationPath);
                        }

                        bean.detachCollectionItem(xpathRelation, item);
                    }
                }
            }
        }

        
        /// <summary>
        /// Detaches a collection of Items of a collection without remove it from the database. 
        /// This is used basically to remove an association in a 1:n between 
        /// a parent entity and his child entities.
        /// </summary>
        /// <param name="path">The path where the item to be detached is. for example Case[2].Customers</param>
        /// <param name="itemsToRemove"> The items collection to detach of the collection</param>
        public override void detachCollectionItems(string path, object itemsToRemove)
        {
            {
                object[] param = SolveDestinationBean(path, false);

                //set parameters to the SolveDestinationBeanMethod
                var beanDestinationPath = param[0];
                var xpathRelation = (string)param[1];

                if (beanDestinationPath is AbstractProcessScope)
                {
                    var items = BAPropertyUtils.getValueAsCollection(itemsToRemove);

                    var attributeName = xpathRelation;

                    if (attributeName.IndexOf('[') > -1)
                        attributeName = attributeName.Substring(0, attributeName.IndexOf('['));

                    RemoveScopeCollectionElements(attributeName, items, false);
                }
                else
                {
                    foreach (object value in ValidateAndBuildItemList(beanDestinationPath))
                    {
                        var bean = (IXPathable)(value as IBaseEntity);

                        if (bean == null)
                        {
                            throw new ArgumentException("The type of the xpathrelation is not supported. Bean: " + beanDestinationPath);
                        }

                        bean.detachCollectionItems(xpathRelation, itemsToRemove);
                    }
                }
            }
        }

        /// <summary>
        /// Detaches all the collection items from the entity
        /// </summary>
        /// <param name="path">The collection to remove the items</param>
        public override void detachAllCollectionItems(string path)
        {
            this.removeRelation(path, false);
        }

        
        /// <summary>
        /// Delete a Collection Item from the collection. This method deletes the collection Item in the database.
        /// </summary>
        /// <param name="path">The path of the collection containing the item to delete like Cases[100001].RelatedBusines</param>
        /// <param name="item">The item that is going to be deleted.</param>
        public override void deleteCollectionItem(string path, IBaseEntity item)
        {
            object[] param = SolveDestinationBean(path, false);

            //set parameters to the SolveDestinationBeanMethod
            var beanDestinationPath = param[0];
            var xpathRelation = (string)param[1];

            if (beanDestinationPath is AbstractProcessScope)
            {
                // Passing true marks the relation removal as a delete in the logged action.
                var items = new ArrayList(new IBaseEntity[] { item });

                var attributeName = xpathRelation;

                if (attributeName.IndexOf('[') > -1)
                    attributeName = attributeName.Substring(0, attributeName.IndexOf('['));

                RemoveScopeCollectionElements(attributeName, items, true);
            }
            else
            {
                foreach (object value in ValidateAndBuildItemList(beanDestinationPath))
                {
                    var bean = value as IBaseEntity;

                    if (bean == null)
                    {
                        throw new ArgumentException("The type of the xpathrelation is not supported. Bean: " + beanDestinationPath);
                    }

                    bean.deleteCollectionItem(xpathRelation, item);
                }
            }
        }

        /// <summary>
        /// Delete a collection of Items the Collection
        /// </summary>
        /// <param name="path">The path of the collection</param>
        /// <param name="itemsToDelete">The items to be deleted</param>
        public override void deleteCollectionItems(string path, object itemsToDelete)
        {
            object[] param = SolveDestinationBean(path, false);

            //set parameters to the SolveDestinationBeanMethod
            var beanDestinationPath = param[0];
            var xpathRelation = (string)param[1];

            if (beanDestinationPath is AbstractProcessScope)
            {
                var items = BAPropertyUtils.getValueAsCollection(itemsToDelete);

                var attributeName = xpathRelation;

                if (attributeName.IndexOf('[') > -1)
                    attributeName = attributeName.Substring(0, attributeName.IndexOf('['));

                RemoveScopeCollectionElements(attributeName, items, true);
            }
            else
            {
                foreach (object value in ValidateAndBuildItemList(beanDestinationPath))
                {
                    var bean = value as IBaseEntity;

                    if (bean == null)
                    {
                        throw new ArgumentException("The type of the xpathrelation is not supported. Bean: " + beanDestinationPath);
                    }

                    bean.deleteCollectionItems(xpathRelation, itemsToDelete);
                }
            }
        }

        /// <summary>
        /// Deletes all items from the collection
        /// </summary>
        /// <param name="path">The path to the collection</param>
        public override void deleteAllCollectionItems(string path)
        {
            this.removeRelation(path, true);
        }
        
        /// <summary>
        /// Gets a Collection of items fileter by some Criteria
        /// </summary>
        /// <param name="path">The Path that Define The Collection</param>
        /// <param name="filter">the filter sql statement expression</param>
        /// <returns>THe collection of items</returns>
        public override object getCollectionItemsFromFilter(string path, string filter)
        {
            try
            {
                object[] param = SolveDestinationBean(path, true);

                //set parameters to the SolveDestinationBeanMethod
                var beanDestinationPath = param[0];
                var xpathRelation = (string)param[1];
                var history = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);

                if (beanDestinationPath is AbstractProcessScope)
                {
                    return getBaseEntity().getCollectionItemsFromFilter(xpathRelation, filter);
                }
                
                var bean = beanDestinationPath as IBaseEntity;

                if (bean == null)
                {
                    throw new ArgumentException("This type of bean is not supported. Bean: " + beanDestinationPath.GetType());
                }

                return bean.getCollectionItemsFromFilter(xpathRelation, filter);
            }
            catch (EntityNotFoundException exc)
            {
                throw new BABeanUtilsException(exc);
            }
        }

        #endregion Relation Management

        #region Utilitary Methods

        /// <summary>
        /// Validates an object to be added as a collection of items
        /// if the object itemStoAttached is null returns an empty array list
        /// if the object is an Array list returns it as Collection
        /// if the object is a IBaseEntity returns it as a collection containing the passed Entity
        /// </summary>
        /// <param name="itemStoAttached">object to Encapsulate like a collection of IBase Entities</param>
        /// <returns>An ArrayList containing the passed object, only if the object is a IBaseEntity</returns>
        private static ArrayList ValidateAndBuildItemList(Object itemsToRemove)
        {
            // Null yields an empty list, so callers loop zero times.
            if (itemsToRemove == null)
            {
                return new ArrayList();
            }

            var items = itemsToRemove as ArrayList;

            if (items == null)
            {
                var bean = itemsToRemove as IBaseEntity;

                if (bean != null)
                {
                    items = new ArrayList(new[] { bean });
                }
                else
                {
                    throw new ArgumentException("the ItemList is neither a collection nor an Entity");
                }
            }

            return items;
        }

        /// <summary>
        /// Searches about the attribute with the port given in the existing chain of scopes of the current execution
        /// if exists in the path of scopes
        /// </summary>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public override bool containsAttribute(string name)
        {
            GenericScope currentScope = this;
            ScopeAttribute localAttribute = null;

            // The walk goes from this scope up through its parents, stops at the first scope whose
            // keys contain the name (ignoring case), and returns false past the root.
            while (currentScope != null && localAttribute == null)
            {
                foreach (String key in currentScope.GetValues().Keys)
                {
                    if (string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
                    {
                        localAttribute = (ScopeAttribute)currentScope.GetValues()[key]; ;
                        break;
                    }
                }

                if (localAttribute == null)
                {
                    currentScope = ((GenericScope)currentScope.ParentScope);
                }
            }

            return localAttribute != null;
        }

        #endregion Utilitary Methods

        #region Reserved Key Words

        /// <summary>
        /// Gets the object for a specific scope attribute
        /// </summary>
        /// <param name="propertyName">Name of the property to resolve into the scope hierarchy</param>
        /// <returns>The value of the scope property following the scope hierarchy resolution</returns>
        public override object GetPropertyValue(string propertyName)
        {
            // Reserved words are not scope attributes. They are loaded fresh on each call and
            // bound to this scope's history log.
            if (BAContextManager.ReservedWords.Contains(propertyName))
            {
                //Prirenor Context Manager
                var value = PrirenorContextManager.LoadBAContext(GetPersistenceManager(), propertyName);
                var history = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
                value.setHistoryLog(history);

                return value;
            }
            else
            {
                return GetScopeAttribute(propertyName).getOValue();
            }
        }

        /// <summary>
        /// Sets the specific scope propertyName to the value given
        /// </summary>
        /// <param name="propertyName">The property name to change his value</param>
        /// <param name="newValue">the new Value to set in the desired scope property</param>
        public override void SetPropertyValue(string propertyName, object newValue)
        {
            // The attribute is marked Changed whenever it is set, even if the value is equal.
            var attribute = (ScopeAttribute)GetScopeAttribute(propertyName);

            attribute.setStatus(EAttributeStatus.MODIFIED);

            attribute.setOValue(newValue);
        }

        #endregion Reserved Key Words

        #region Properties Definition

        internal void MergeAttriburtes(ScopeDefinition definition)
        {
            // Attributes are rebuilt before the new definition becomes visible.
            this.RefreshAttributes(definition);

            this.Definition = definition;
        }

        /// <summary>
        /// Gets the ScopeAttribute from the Scope Hierarchy
        /// </summary>
        /// <param name="name">The name of the attribute to resolve in the scope hierarchy</param>
        /// <returns>The ScopeAttribute that contains attribute definition and the real value ( Object[] )</returns>
        internal ScopeAttribute FindScopeAttribute(string name)
        {
            GenericScope currentScope = this;

            ScopeAttribute localAttribute = null;

            while (currentScope != null && localAttribute == null)
            {
                foreach (string key in currentScope.GetValues().Keys)
                {
                    if (string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
                    {
                        localAttribute = (ScopeAttribute)currentScope.GetValues()[key];

                        break;
                    }
                }

                // The parent is checked only when the current scope lacks the name, so the nearest
                // definition wins.
                if (localAttribute == null)
                {
                    currentScope = ((GenericScope)currentScope.ParentScope);
                }
            }

            if (localAttribute == null)
            {
                throw new AttributeNotFoundException("Attribute " + name + " not found in the Scope chain");
            }

            return localAttribute;
        }

        #endregion Properties Definition

        #region IBABaseObject Members

        protected internal override void Deserialize(BAObjectInputStream inStream)
        {
            try
            {
                base.Deserialize(inStream);
            }
            catch (IOException exc)
            {
                throw new BASerializationException(exc);
            }
            catch (TypeLoadException exc)
            {
                throw new BASerializationException(exc);
            }
        }
        #endregion IBABaseObject Members

        #region PRIVATE METHODS

        private void RemoveScopeCollectionElements(string attributeName, ArrayList elementsToRemove, bool deleteEntity)
        {
            var history = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
            var items = (ArrayList)GetScopeAttribute(attributeName).getOValue();
            foreach (BaseEntity entityToRemove in elementsToRemove)
            {
                // Position of the first element whose id equals the id of the entity to remove,
                // counted from the start. For example, with ids 7, 9 and 12, removing 9 gives
                // index 1.
                int actualIndex = items.Cast<BaseEntity>().TakeWhile(element => !entityToRemove.getId().Equals(element.getId())).Count();
                if (history != null)
                {
                    ScopeAction action;
                    var file = entityToRemove as FileUploadRecord;
                    if (file != null)
                        action = ScopeActionFactory.getDeleteFileUploadAction(file.getParentEntity().getClassName(), file.getParentEntity().getId(), file.getId(), attributeName, file.getFileName(), file.getIdAttrib());
                    else
                        action = ScopeActionFactory.getDeleteRelationAction(entityToRemove.getId(), attributeName, deleteEntity);
                    history.add(entityToRemove, action);
                }
                items.RemoveAt(actualIndex);
            }
        }

        /// <summary>
        /// Resolves the bean that holds the last token of the given path
        /// </summary>
        /// <param name="xpathRelation">The path to resolve</param>
        /// <param name="createPath">Creates the missing intermediate entities when true</param>
        /// <returns>The destination bean and the last token of the path</returns>
        private object[] SolveDestinationBean(string xpathRelation, Boolean createPath)
        {
            // The last token is never resolved; it is returned for the caller to act on. For
            // example, "Case.Customers" returns the Case entity and "Customers". A single-token
            // path returns this scope.
            object bean = this;

            //Solve the path for the destination bean
            var pathTokenizer = new PropertyTokenizer(xpathRelation);

            string token = xpathRelation;

            while (pathTokenizer.hasMoreTokens())
            {
                token = pathTokenizer.nextToken();

                if (pathTokenizer.hasMoreTokens())
                {
                    object result = BAPropertyUtils.getPropertyXPath(bean, token);

                    if (result == null)
                    {
                        if (createPath)
                        {
                            // A created entity receives this scope's history log and persistence
                            // manager, so later changes on it are tracked.
                            result = BAPropertyUtils.setDefaultBaseEntity(bean, token, false, null);

                            ((BaseEntity)result).setHistoryLog(HistoryLogManager.getCurrentLogHistory(this.Id, this.ScopeType));
                            ((BaseEntity)result).setPersistenceManager(PersistenceManagerFactory.getPersistenceManager(this));

                        }
                        else
                        {
                            // Without createPath, a null intermediate value stops the operation.
                            throw new ArgumentException("The path leads to a null value");
                        }
                    }

                    bean = result;
                }
            }

            return new object[] { bean, token };
        }

        private void LogXpathLog(string path, Object value, bool b)
        {
        }

        /// <summary>
        /// Relfreshes the scope attributes with the information of the scope definition
        /// </summary>
        private void RefreshAttributes(ScopeDefinition definition)
        {
            // Replacing the table discards every current attribute value. Each attribute starts
            // Unchanged, with an empty ArrayList for type 3 and null otherwise.
            this.SetValues(new Hashtable());

            ArrayList items = new ArrayList(definition.getItems());

            foreach (ScopeItemDefinition itemDef in items)
            {
                ScopeAttribute scopeAttribute = new ScopeAttribute(this, itemDef);
                scopeAttribute.setName(itemDef.getName());

                //Sets status without changes
                scopeAttribute.setStatus(EAttributeStatus.NOTCHANGED);

                //Set Defualt Values of the scope attribute
                scopeAttribute.setOValue(itemDef.getItemType() == 3 ? new ArrayList() : null);
                scopeAttribute.setStatus(EAttributeStatus.NOTCHANGED);

                this.GetValues()[scopeAttribute.getName()] = scopeAttribute;
            }
        }

        /// <summary>
        /// Gets the Scope Attribute ready to be usable
        /// </summary>
        /// <param name="scopeAttribute"></param>
        /// <returns></returns>
        private ScopeAttribute ApplyChanges(ScopeAttribute scopeAttribute)
        {
            try
            {
                var objectCacheManager = ObjectCacheManager.getInstance(Id);

                ScopeAttribute temporal = (ScopeAttribute)objectCacheManager.getObject(scopeAttribute.getName());

                // A cached attribute whose item is a temporal value is returned as is, without
                // rebuilding it from the logs.
                if (temporal != null && temporal.getItemDefinition().isTemporalValue()) return temporal;

                var persistenceManager = PersistenceManagerFactory.getPersistenceManager(this);

                // The rebuild works on a clone, so replaying logged changes does not alter the
                // attribute stored in the scope values.
                scopeAttribute = (ScopeAttribute)scopeAttribute.clone(new Hashtable());
                scopeAttribute.setHistoryLog(HistoryLogManager.getCurrentLogHistory(this.Id, this.ScopeType));
                scopeAttribute.setPersistenceManager(PersistenceManagerFactory.getPersistenceManager(this));

                //Caso Especial de PrirenorContext
                if (scopeAttribute.getItemDefinition().isTemporalValue() == false)
                {
                    // Non-temporal values are read from the bound base entity. Passing false
                    // leaves the value untouched when no entity is bound, instead of throwing.
                    var baseEntity = this.getBaseEntity(false) as BaseEntity;

                    if (baseEntity != null)
                    {
                        scopeAttribute.setOValue(baseEntity.getXPath(scopeAttribute.getName()));
                    }
                }
                else if (scopeAttribute.getItemDefinition().getItemType() == 1)
                {
                    //Entity-Scalar
                    IBaseEntity entity = scopeAttribute.getBaseEntityValue();

                    // Only loaded entities are re-read from persistence. Unloaded ones keep their
                    // in-memory state.
                    if (entity != null && entity.isLoaded())
                    {
                        entity = persistenceManager.find(entity.getClassName(), entity.getId());
                        scopeAttribute.setOValue(entity);
                    }
                }

                //First Build the history chain following the scopes hierarchy
                ArrayList histories = new ArrayList();
                IScopeable currentScope = this;

                do
                {
                    var history = HistoryLogManager.getCurrentLogHistory(currentScope.Id, currentScope.ScopeType);

                    // Inserting at the front puts the root scope's log first and this scope's log
                    // last. Changes from inner scopes are then applied after those of outer scopes
                    // and take precedence.
                    histories.Insert(0, history);

                    currentScope = currentScope.ParentScope;
                } while (currentScope != null);

                //Then I rebuild the current value adding all the modifications
                foreach (var t in histories)
                {
                    var log = (HistoryLog)t;
                    scopeAttribute.applyChanges(log);
                }

                //Finally, I need to refresh all the needed Entities contained in the Attribute in case
                //there isn't any ChangedAction
                IBaseEntity oValue = scopeAttribute.getOValue() as BaseEntity;

                if (oValue != null)
                {
                    // Letter upload records are kept as is rather than refreshed.
                    if (!(oValue is LetterUploadRecord))
                    {
                        oValue = RefreshEntity(oValue, histories);
                    }
                    scopeAttribute.setOValue(oValue);
                }
                else if (scopeAttribute.getOValue() is ArrayList)
                {
                    // The loop works on a copy, so the list held by the attribute is not modified
                    // while it is read.
                    ArrayList items = new ArrayList((ArrayList)scopeAttribute.getOValue());
                    for (int i = 0; i < items.Count; i++)
                    {
                        var item = items[i];
                        var entity = item as BaseEntity;
                        if (entity != null && !(entity is FileUploadRecord))
                        {
                            //If i didn't do some actions in the item but the another parts of the list
                            //Then I need to refresh the other entities in the list
                            items[i] = RefreshEntity(entity, histories);
                        }
                    }
                    scopeAttribute.setOValue(items);
                }

                // Cached under the attribute name. Later calls return this cached copy directly
                // only for temporal items.
                objectCacheManager.addObject(scopeAttribute.getName(), scopeAttribute);

                return scopeAttribute;
            }
            catch (BABeanUtilsException exc)
            {
                throw new PrireNorRuntimeException(exc);
            }
            catch (Exception exc)
            {
                throw new PrireNorRuntimeException(exc);
            }
        }

        private IBaseEntity RefreshEntity(IBaseEntity ent, ArrayList histLogs)
        {
            var persistenceManager = PersistenceManagerFactory.getPersistenceManager(this);

            // Loaded entities are fetched fresh. Others are cloned and rebuilt by replaying the
            // logs in the given order, root scope first.
            if (ent.isLoaded())
            {
                ent = persistenceManager.find(ent.getClassName(), ent.getId());
            }
            else
            {
                //if it isn't loaded then I need to build the entity manualy
                ent = ent.clone(new Hashtable());
                ent.setPersistenceManager(persistenceManager);
                ent.setHistoryLog(HistoryLogManager.getCurrentLogHistory(this.Id, this.ScopeType));

                foreach (HistoryLog history in histLogs)
                {
                    ent.applyChanges(history);
                }
            }

            return ent;
        }

        #endregion PRIVATE METHODS

        /// <summary>
        /// Every read rebuilds the attribute through ApplyChanges, so the result reflects all
        /// changes logged so far.
        /// </summary>
        protected IScopeAttribute GetScopeAttribute(string name)
        {
            var localAttribute = FindScopeAttribute(name);
            return ApplyChanges(localAttribute);
        }

        private bool IsKeyValueContext(string path, object value)
        {
            bool setXPathIsKeyValue = false;
            var prefix = "@KeyValue";
            // Paths starting with "@KeyValue" are recorded only as key-value actions in the
            // history log. setXPath returns before any attribute lookup.
            if (path.StartsWith(prefix))
            {
                var attibuteName = path.Replace("@KeyValue.", string.Empty);
                // The name "All" is reserved and cannot be set.
                if (attibuteName.Equals("All", StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidSetXpathException(BaseApplicationException.ENumberError.INVALID_SETXPATH,
                    String.Format("Reserved attribute name value={0} in xpath={1} ", value, path));
                }

                var history = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
                var keyValuePreviousAction = FindOldKeyValueActionValue(history, attibuteName);
                if (keyValuePreviousAction == null)
                {
                    history.add(ScopeActionFactory.getKeyValueAction(attibuteName, value, null));
                }
                else
                {
                    // The existing key-value action is reused. Its previous new value becomes the
                    // old value, and it is marked unpersisted so it is written again. Only the
                    // first KeyValueAction found for the name is updated.
                    keyValuePreviousAction.setOldValue(keyValuePreviousAction.getNewValue());
                    keyValuePreviousAction.setNewValue(value);
                    keyValuePreviousAction.setPersisted(false);
                }

                setXPathIsKeyValue = true;
            }

            return setXPathIsKeyValue;
        }

        private static KeyValueAction FindOldKeyValueActionValue(IHistoryLog history, string attributeName)
        {
            KeyValueAction keyValue = null;
            var actions = history.getAttributeActions(attributeName);
            foreach (var scopeAction in actions)
            {
                if (scopeAction is KeyValueAction)
                {
                    keyValue = (KeyValueAction)scopeAction;
                    break;
                }
            }

            return keyValue;
        }

        protected virtual IHistoryLog GetCurrentLogHistory()
        {
            IHistoryLog history = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);

            return history;
        }

        protected internal override PersistenceManager GetPersistenceManager()
        {
            return PersistenceManagerFactory.getPersistenceManager(this);
        }
    }
}
