using System;

namespace PrireNor.WorkPortal.ValueObject
{
  /// <summary>
  /// Business data object
  /// </summary>
  [Serializable]
  public class WPQueryBusinessDataTO
  {
    #region Attributes

    /// <summary>
    /// Primary key
    /// </summary>
    private int id;

    /// <summary>
    /// Parent query
    /// </summary>
    private int idWPQuery;

    /// <summary>
    /// Data dictionary id
    /// </summary>
    private Guid idBADefinition;

    /// <summary>
    /// custom value (internal name, not display name )
    /// </summary>
    private string customValue;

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

    public Guid getIdBADefinition()
    {
      return idBADefinition;
    }

    public string getCustomValue()
    {
      return customValue;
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

    public void setIdBADefinition(Guid idBADefinition)
    {
      this.idBADefinition = idBADefinition;
    }

    public void setCustomValue(string customValue)
    {
      this.customValue = customValue;
    }
    #endregion


    /// <summary>
    /// Default constructor
    /// </summary>
    public WPQueryBusinessDataTO()
    {
      // Only the id gets -1; idWPQuery defaults to 0, unlike WPQueryProcessDataTO, which sets it
      // to -1.
      id = -1;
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
    /// Marks the row only. UpdateQPQueryString skips marked rows, but they stay in the list.
    /// </summary>
    public void Delete()
    {
      deleted = true;
    }

    /// <summary>
    /// True if the current process data is inherited from another query
    /// </summary>
    private bool inherit;

    /// <summary>
    /// WPQueryTO.InheritFrom sets this on the rows it copies from a parent query.
    /// </summary>
    public bool getInherit()
    {
      return inherit;
    }

    public void setInherit(bool inherit)
    {
      this.inherit = inherit;
    }
  }
}
