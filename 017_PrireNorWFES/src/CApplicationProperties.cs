using System;
using System.Collections;
using PrireNor.EntityManager;

namespace PrireNor.WFES
{
	/// <summary>
	/// Encapsulates Application Entity property persistence over EM
	/// </summary>
	public class CApplicationProperties : Hashtable, IDisposable
	{
    #region Private members
    private  PrireNor.EntityManager.CEntity appEntity;
    bool disposed;
    #endregion


    #region Properties
    /// <summary>
    /// Exposes ApplicationEntity , the underlying Entity in EM
    /// </summary>
    public PrireNor.EntityManager.CEntity ApplicationEntity
    {
      get
      {
        return appEntity;
      }
      set
      {
        appEntity = value;
      }
    }
    #endregion
    #region Constructors
    public CApplicationProperties()
    {
    }
    public CApplicationProperties(PrireNor.EntityManager.CEntity appEntity)
    {
      this.appEntity = appEntity;
    }
    #endregion


    #region Hashtable Overridable Members
    public override object this[object oKey]
    {
      get
      {
        //Return a value in the key that works over the underlying structure
        //in EM architecture

        //if the data comes from another entity not directly related from the ApplicationEntity , then use the path
        if (oKey.ToString().IndexOf(".") >= 0)
          return CEntityManager.getAttrib(appEntity.Name, appEntity.SurrogateKeyValue, oKey.ToString());
        //else get the value from the entity's attribute
        else
        {
          // A null attribute value is returned as DBNull.Value, matching the scope path.
          if (appEntity.Attributes[oKey].Value == null)
            return DBNull.Value;
          else
            return appEntity.Attributes[oKey].Value;
        }
      }
      // Dotted keys are written through the entity manager by surrogate key; plain keys change the
      // in-memory attribute only.
      set
      {
        //Set a value in the key that works over the underlying structure
        //in EM architecture

        //sets a value through the cominaton of the surrogate key and the path stored in the ic_cases table,
        //this alows to keep data enter in the appEntity properties marked as done 
        if (oKey.ToString().IndexOf(".") >= 0)
          CEntityManager.setAttrib(appEntity.Name, appEntity.SurrogateKeyValue, oKey.ToString(), value);
        //else set the value in the entity's attribute
        else
          appEntity.Attributes[oKey].Value = value;
      }
    }

    public override int Count
    {
      get
      {
        //Count number of attributes in Application Entity
        return appEntity.Attributes.Count;
      }
    }

    public override ICollection Keys
    {
      get
      {
        //Gets the enumeration collection for Application Entity attribs, only for read
        return appEntity.Attributes.Keys;
      }
    }

    public override ICollection Values
    {
      get
      {
        //Gets the attribute values collection for Application Entity attribs, only for read 
        return appEntity.Attributes.Values;
      }
    }

    public override bool Contains(object oKey)
    {
      // Wrapper to inner entity contains
      return appEntity.Attributes.Contains(oKey);
    }

    public override bool ContainsKey(object oKey)
    {
      // Wrapper to inner entity contains
      return appEntity.Attributes.ContainsKey(oKey);
    }

    public override bool ContainsValue(object oValue)
    {
      // Wrapper to inner entity contains
      return appEntity.Attributes.ContainsValue(oValue);
    }
    public override IDictionaryEnumerator GetEnumerator()
    {     
      return appEntity.Attributes.GetEnumerator();
    }

    #endregion


    #region IDispose 
    /// <summary>
    ///  Release Allocation Resources Implementation
    /// </summary>
    public void Dispose()
    {

      // Only drops the entity reference; any later indexer or count call then throws
      // NullReferenceException.
      if (!disposed)
      {
        if (appEntity != null)
          appEntity = null;
        disposed = true;
      }

    }

    #endregion
  }
}
