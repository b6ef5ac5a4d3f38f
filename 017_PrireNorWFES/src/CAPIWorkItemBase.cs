/*
 * Implements the scope-facing half of ICAPIWorkItem for work item wrappers, leaving work item and
 * task data abstract. Data calls, such as xpath reads and writes, relations, collections and
 * property values, forward to the Scope property. getXPath and setXPath log failures to the event
 * log before rethrowing them. The constructor builds RuleProperties and a root Context over the
 * initial scope, and createContext can later replace Context with one rooted at a sub-path. A
 * parameterised xpath read places its parameters in the operation cache only for the duration of
 * the scope call.
 */
using System;
using System.Collections;
using Prirenor.UtilCommon;
using PrireNor.Defs;
using PrireNor.PALII;
using PrireNor.PAL;
using PrireNor.Cache;
using Prirenor.UtilCommon.Logger.EventLogCore;

using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES
{
  /// <summary>
  /// Base class for Workflow Engine Services API Workitem implementation
  /// </summary>
  public abstract class CAPIWorkItemBase : PrireNor.WFES.ICAPIWorkItem
  {

    #region Abstract members

    public abstract long Id { get; }
    public abstract int IdCase { get; }
    public abstract DateTime EntryDate { get; set; }
    public abstract int Duration { get; set; }
    public abstract DateTime EstimatedSolutionDate { get; set; }
    public abstract EWorkItemState WorkItemState { get; set; }
    public abstract PrireNor.WFES.ICAPITask Task { get; }
    public abstract PrireNor.WFES.ICAPICase Case { get; }
    public abstract ArrayList Assignees { get; }
    public abstract bool AllowsBack { get; }
    public abstract int ExtendedEstimatedDuration { get; set; }
    public abstract DateTime ExtendedEstimatedSolutionDate { get; set; }
    public abstract int TimerEventDuration { get; set; }
    public abstract object GetXpathValueExpressionRule(string assigneeRuleExpression);
    public abstract ICredential WorkingCredential { get; }
    public abstract int IdApplication { get; }
    public abstract string SurrogateKeyApplication { get; }
    public abstract int CurrentUser { get; }
    public abstract bool IsPlan { get; }
    public abstract bool CanRelease { get; }
    public abstract bool CanCancelCase { get; }


    #endregion


    /// <summary>
    /// Indexer that rules use to read and write attributes; it is built in the constructor over the
    /// initial scope.
    /// </summary>
    public PrireNor.WFES.ICRuleAttributeHashTable RuleProperties { get; private set; }
    /// <summary>
    /// Gets the context.
    /// </summary>
    /// <value>The context.</value>
    public PrireNor.WFES.ICAPIScopeContext Context { get; private set; }

    /// <summary>
    /// Gets or sets the source of scope.
    /// </summary>
    /// <value>The scope.</value>
    public PAL.IScopeable Scope { get; protected set; }

    /// <summary>
    /// Gets a value indicating whether this instance supports scopes.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance supports scopes; otherwise, <c>false</c>.
    /// </value>
    public virtual bool SupportScopes { get { return true; } }

    /// <summary>
    /// Initializes a new instance of the <see cref="CAPIWorkItemBase" /> class.
    /// </summary>
    /// <param name="scope">The scope.</param>
    protected CAPIWorkItemBase(PrireNor.PAL.IScopeable scope)
    {
      // Scope must be set first because RuleProperties and Context are built from it; the rule
      // table receives this before a derived constructor has assigned its own fields, which works
      // because the two-argument table constructor only stores the reference.
      this.Scope = scope;

      //Set the Rules Dictionary
      RuleProperties = new CRuleAttributeHashTable(this, Scope);

      //Add context for attributes
      this.Context = new CAPIScopeContext(this.Scope, "");
    }
    #region ICAPIWorkItem Members
    public object getXPath(string xpath)
    {
      try
      {

        // Failures are logged and then rethrown with a bare throw, which keeps the original stack
        // trace.
        return Scope.getXPath(xpath);
      }
      catch (Exception ex)
      {
        registerEventLog(ex);

        throw;
      }
    }

    /// <summary>
    /// Obtains the value of the attribute using xpath light expressions, with optional parameters
    /// </summary>
    /// <param name="xpath">Xpath expression for attribute value</param>
    /// <param name="parameters">Parameters to build the expression</param>
    /// <returns></returns>
    public object getXPath(string xpath, FilterParameters parameters)
    {
      // Same as getXPathWithParameters; this overload only offers it under the getXPath name.
      return this.getXPathWithParameters(xpath, parameters);
    }
    public object getXPathWithParameters(string xpath, FilterParameters parameters)
    {
      try
      {

        // Publishes the parameters under a fixed key so the xpath evaluation can find them; a null
        // parameters object fails here and is logged like any other error.
        CCacheManager.OperationCache.Add("XPATH_PARAMETER_STACK", "*", parameters.Parameters);
        return Scope.getXPath(xpath);
      }
      catch (Exception ex)
      {
        registerEventLog(ex);

        throw;
      }
      finally
      {
        // Runs on success and failure alike, so the parameters do not outlive this call.
        CCacheManager.OperationCache.Remove("XPATH_PARAMETER_STACK", "*");
      }

    }

    public void setXPath(string xpath, object val)
    {
      try
      {

        Scope.setXPath(xpath, val);
      }

      catch (Exception ex)
      {
        registerEventLog(ex);

        throw;
      }
    }

    public PAL.IBaseEntity addRelation(string xpathRelation)
    {
      // Unlike the reads and writes above, relation and collection calls pass errors through
      // without logging them.
      return Scope.addRelation(xpathRelation);
    }

    public PAL.IBaseEntity addRelation(string xpathRelation, long id)
    {
      return Scope.addRelation(xpathRelation, id);
    }

    public void removeRelation(string xpathRelation, bool deleteEntity)
    {
      Scope.removeRelation(xpathRelation, deleteEntity);
    }

    /// <summary>
    /// Removes the image.
    /// </summary>
    /// <param name="xpathRelation">The xpath relation.</param>
    /// <param name="deleteEntity">if set to <c>true</c> [delete entity].</param>
    public void RemoveImage(string xpathRelation, bool deleteEntity)
    {
      Scope.RemoveImage(xpathRelation, deleteEntity);
    }

    public IBaseEntity newCollectionItem(string path)
    {
      return Scope.newCollectionItem(path);
    }

    public void attachCollectionItem(string path, IBaseEntity item)
    {
      Scope.attachCollectionItem(path, item);
    }

    public void attachCollectionItems(string path, object itemsToAttach)
    {
      Scope.attachCollectionItems(path, itemsToAttach);

    }

    public void detachCollectionItem(string path, IBaseEntity item)
    {
      Scope.detachCollectionItem(path, item);
    }

    public void detachCollectionItems(string path, object itemsToRemove)
    {
      Scope.detachCollectionItems(path, itemsToRemove);

    }

    public void detachAllCollectionItems(string path)
    {
      Scope.detachAllCollectionItems(path);
    }

    public void deleteCollectionItem(string path, IBaseEntity item)
    {
      Scope.deleteCollectionItem(path, item);

    }

    public void deleteCollectionItems(string path, object itemsToDelete)
    {
      Scope.deleteCollectionItems(path, itemsToDelete);
    }

    public void deleteAllCollectionItems(string path)
    {
      Scope.deleteAllCollectionItems(path);
    }

    public object getCollectionItemsFromFilter(string path, string filter)
    {
      return Scope.getCollectionItemsFromFilter(path, filter);
    }

    public void createContext(string xpathContext)
    {
      // Replaces the previous context; the CAPIScopeContext constructor appends the dot, so
      // "Customer" gives a prefix of "Customer." and null or empty gives none.
      Context = new CAPIScopeContext(Scope, xpathContext);


    }
    public void addDeletedEntities(string xpath)
    {
      // Removes the relation at the path and also deletes the related entity, by passing true for
      // deleteEntity.
      Scope.removeRelation(xpath, true);
    }

    public object GetPropertyValue(string propertyName)
    {
      return Scope.GetPropertyValue(propertyName);
    }

    public void SetPropertyValue(string propertyName, object newValue)
    {
      Scope.SetPropertyValue(propertyName, newValue);
    }

    public bool containsAttribute(string name)
    {
      return Scope.containsAttribute(name);
    }

    public void RollBackAllActions()
    {
      Scope.RollBackAllActions();
    }


    #endregion

    #region Private methods
    /// <summary>
    /// Registers the event log.
    /// </summary>
    /// <param name="ex">The ex.</param>
    private void registerEventLog(Exception ex)
    {
      // Flattens the exception to text and writes it as a Warning entry, not an Error, through the
      // event log service obtained from the service locator.
      string exception = UtilServer.ExtractException(ex);
      var eventLogService = ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service;
      eventLogService.WriteErrorInEventLog(exception, System.Diagnostics.EventLogEntryType.Warning);
    }
    #endregion
  }
}
