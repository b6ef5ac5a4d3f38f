using System;

namespace PrireNor.WorkPortal.ValueObject
{
  /// <summary>
  /// Process data variables that need to be displayed in the query filters
  /// </summary>
  [Serializable]
  public class WPQueryProcessDataTO
  {
    #region Attributes

    /// <summary>
    /// primary key
    /// </summary>
    private int id;

    /// <summary>
    /// Parent query
    /// </summary>
    private int idWPQuery;

    /// <summary>
    /// Process data variable internal name
    /// </summary>
    private string internalName;

    /// <summary>
    /// Application
    /// </summary>
    private int idApplication;

    /// <summary>
    /// Process
    /// </summary>
    private int idWfClass;

    /// <summary>
    /// Category
    /// </summary>
    private int idCategory;

    /// <summary>
    /// The filter value put into the query string without encoding, and joined with commas when
    /// several rows share an internal name.
    /// </summary>
    private string customData;

    #endregion

    #region Getters

    public int getId()
    {
      return id;
    }

    public int getIdWPQuery()
    {
      return idWPQuery;
    }

    public string getInternalName()
    {
      return internalName;
    }

    public int getIdApplication()
    {
      return idApplication;
    }

    public int getIdWfClass()
    {
      return idWfClass;
    }

    public int getIdCategory()
    {
      return idCategory;
    }

    public string getCustomData()
    {
      return customData;
    }
    #endregion

    #region Setters
    public void setId(int id)
    {
      this.id = id;
    }

    public void setIdWPQuery(int idWPQuery)
    {
      this.idWPQuery = idWPQuery;
    }

    public void setInternalName(string internalName)
    {
      this.internalName = internalName;
    }

    public void setIdApplication(int idApplication)
    {
      this.idApplication = idApplication;
    }

    public void setIdWfClass(int idWfClass)
    {
      this.idWfClass = idWfClass;
    }

    public void setIdCategory(int idCategory)
    {
      this.idCategory = idCategory;
    }

    public void setCustomData(string customData)
    {
      this.customData = customData;
    }
    #endregion
    /// <summary>
    /// Every id starts at -1, meaning not saved or not set; the internal name and the custom data
    /// start null.
    /// </summary>
    public WPQueryProcessDataTO()
    {
      id = -1;
      idWPQuery = -1;
      idApplication = -1;
      idWfClass = -1;
      idCategory = -1;
    }

    /// <summary>
    /// True if the current data has been deleted
    /// </summary>
    private bool deleted;
    public bool getDeleted()
    {
      return deleted;
    }
    /// <summary>
    /// Marks the row only. It stays in the list and UpdateQPQueryString skips it.
    /// </summary>
    public void Delete()
    {
      deleted = true;
    }

    /// <summary>
    /// True if the current process data is inherited from another query
    /// </summary>
    private bool inherit;

    public bool getInherit()
    {
      return inherit;
    }

    /// <summary>
    /// Set by WPQueryTO.InheritFrom on the rows it copies from a parent.
    /// </summary>
    public void setInherit(bool inherit)
    {
      this.inherit = inherit;
    }
  }
}
