/*
 * Presents a wrapped scope as if it were rooted at a sub-path, prefixing xpath arguments with a
 * stored context string before forwarding them. The constructor normalises the context so that it
 * ends in a dot when it is not empty. getXPath also unwraps angle brackets and places the prefix
 * inside a leading aggregate function call. Transaction and property calls such as checkPoint,
 * commit or GetPropertyValue go to the scope unchanged. setXPathContext can swap the prefix later,
 * and it stores the value exactly as given.
 */
using System;

using PrireNor.Web.Interfaces.ContextManager;

using PrireNor.PAL;
namespace PrireNor.WFES
{
  public class CAPIScopeContext :
    PrireNor.WFES.ICAPIScopeContext, IScopeable
  {

    /// <summary>
    /// Prefix joined to xpaths; it ends with a dot unless it is empty, except when set through
    /// setXPathContext.
    /// </summary>
    private string xpathContext;
    private IScopeable scope;

    public long Id
    {
      get
      {
        return this.scope.Id;
      }
    }

    public int IdCase
    {
      get
      {
        return this.scope.IdCase;
      }
    }

    public IScopeDefinition Definition
    {
      get
      {
        return this.scope.Definition;
      }
    }

    public IScopeable ParentScope
    {
      get
      {
        return this.scope.ParentScope;
      }
    }

    public EScopeType ScopeType
    {
      get
      {
        return this.scope.ScopeType;
      }
    }

    public CAPIScopeContext(IScopeable scope, string spathContext)
    {

      // A null context is treated as empty, so the length check below cannot fail.
      if (spathContext == null)
      {
        spathContext = "";
      }
      this.xpathContext = spathContext;
      // Adds the separator so later concatenation reads as a child path: "Customer" becomes
      // "Customer.", while an empty context stays empty and leaves xpaths unchanged.
      this.xpathContext += spathContext.Length > 0 ? "." : "";
      this.scope = scope;
    }

    public string getXPathContext()
    {
      return this.xpathContext;
    }

    /// <summary>
    /// Stores the value verbatim with no trailing dot added, so the caller must include the
    /// separator if it wants one.
    /// </summary>
    public void setXPathContext(string xPathContext)
    {
      this.xpathContext = xPathContext;
    }

    public object getXPath(string xpath)
    {
      string xpathContextual = xpath;
      // Strips one leading "<" and one trailing ">" independently, so "<Name>" becomes "Name" and
      // an unbalanced "<Name" also becomes "Name".
      if (xpathContextual.StartsWith("<"))
      {
        xpathContextual = xpathContextual.Substring(1);
      }
      if (xpathContextual.EndsWith(">"))
      {
        xpathContextual = xpathContextual.Substring(0, xpathContextual.Length - 1);
      }
      string xpathOperationKeyWord = this.getXpathOperationKeyWord(xpathContextual);
      if (!xpathOperationKeyWord.Equals(string.Empty))
      {
        // Puts the prefix right after the first occurrence of the found keyword: with context
        // "Customer.", "<sum(Orders.Amount)>" becomes "sum(Customer.Orders.Amount)".
        int insertIndex = xpathContextual.IndexOf(xpathOperationKeyWord) + xpathOperationKeyWord.Length;
        xpathContextual = xpathContextual.Insert(insertIndex, this.xpathContext);
      }
      else
      {
        // Plain paths are simply prefixed: with context "Customer.", "Name" becomes
        // "Customer.Name".
        xpathContextual =  this.xpathContext+xpathContextual;
      }
      
      return this.scope.getXPath(xpathContextual);

    }

    /// <summary>
    /// Returns the first keyword, in list order, that appears anywhere in the xpath, or an empty
    /// string; matching is by substring, so a keyword deep inside the expression is still found.
    /// </summary>
    private string getXpathOperationKeyWord(string xpath)
    {
      string[] operationsKeyWords = { "sum(",
                                      "min(",
                                      "max(",
                                      "count(",
                                      "avg(",
                                      "empty(",
                                      "distinct-values(",
                                      "index-of(",
                                      "remove(",
                                      "exists("
                                    };

      foreach (string keyword in operationsKeyWords)
      {
        if (xpath.IndexOf(keyword) >= 0)
        {
          return keyword;
        }
      }
      return  string.Empty;

    }

    public void setXPath(string xpath, object val)
    {
      // Unlike getXPath, this prefixes the path as given, without bracket stripping or keyword
      // handling.
      this.scope.setXPath(this.xpathContext + xpath, val);
    }

    public IBaseEntity addRelation(string xpathRelation)
    {
      // Relation and collection calls take the same plain prefix as setXPath.
      return this.scope.addRelation((xpathContext + xpathRelation));
    }

    public IBaseEntity addRelation(string xpathRelation, long id)
    {
      return this.scope.addRelation((xpathContext + xpathRelation), id);
    }



    public IBaseEntity newCollectionItem(string path)
    {
      return this.scope.newCollectionItem((xpathContext + path));
    }

    public void attachCollectionItem(string path, IBaseEntity item)
    {
      this.scope.attachCollectionItem((xpathContext + path), item);
    }

    public void attachCollectionItems(string path, System.Object itemsToAttach)
    {
      this.scope.attachCollectionItems((xpathContext + path), itemsToAttach);
    }

    public void detachCollectionItem(string path, IBaseEntity item)
    {
      this.scope.detachCollectionItem((xpathContext + path), item);
    }

    public void detachCollectionItems(string path, System.Object itemsToRemove)
    {
      this.scope.detachCollectionItems((xpathContext + path), itemsToRemove);
    }

    public void detachAllCollectionItems(string path)
    {
      this.scope.detachAllCollectionItems((xpathContext + path));
    }

    public void deleteCollectionItem(string path, IBaseEntity item)
    {
      this.scope.deleteCollectionItem((xpathContext + path), item);
    }

    public void deleteCollectionItems(string path, System.Object itemsToDelete)
    {
      this.scope.deleteCollectionItems((xpathContext + path), itemsToDelete);
    }

    public void deleteAllCollectionItems(string path)
    {
      this.scope.deleteAllCollectionItems((xpathContext + path));
    }

    public System.Object getCollectionItemsFromFilter(string path, string filter)
    {
      return this.scope.getCollectionItemsFromFilter(path, filter);
    }

    public void removeRelation(string xpathRelation, bool deleteEntity)
    {
      this.scope.removeRelation((this.xpathContext + xpathRelation), deleteEntity);

    }

    /// <summary>
    /// Removes the image.
    /// </summary>
    /// <param name="xpathRelation">The xpath relation.</param>
    /// <param name="deleteEntity">if set to <c>true</c> [delete entity].</param>
    public void RemoveImage(string xpathRelation, bool deleteEntity)
    {
      this.scope.RemoveImage((this.xpathContext + xpathRelation), deleteEntity);
    }

    public IScopeItemDefinition getItemDefinition(string name)
    {
      return null;
    }

    public bool containsAttribute(string name)
    {
      return scope.containsAttribute(name);
    }

    public void checkPoint()
    {
      this.scope.checkPoint();
    }

    public void RollBack()
    {
      this.scope.RollBack();
    }

    public void commitData()
    {
      this.scope.commitData();
    }

    public void commit()
    {
      this.scope.commit();
    }
    
    public IBaseEntity getBaseEntity(bool throwOnError  = true)
    {
      // Passes the caller's choice on to the scope.
      return this.scope.getBaseEntity(throwOnError);
    }

    public void ExecuteWithoutPV(Action method)
    {
      scope.ExecuteWithoutPV(method);
    }


    public void RollBackAll()
    {
      this.scope.RollBackAll();
    }

    public void RollBackAllCheckpoints()
    {
      this.scope.RollBackAll();
    }

    public void Persist()
    {
      this.scope.Persist();
    }

    public object GetPropertyValue(string propertyName)
    {
      return scope.GetPropertyValue(propertyName);
    }

    public void SetPropertyValue(string propertyName, object newValue)
    {
      scope.SetPropertyValue(propertyName, newValue);
    }

    public void RollBackAllActions()
    {
      scope.RollBackAllActions();
    }

    public void useInMemoryHistoryLog()
    {
      this.scope.useInMemoryHistoryLog();
    }
  }
}
