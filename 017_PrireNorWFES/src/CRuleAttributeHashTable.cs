/*
 * Lets rules read and write case attributes by key through a Hashtable indexer. On each access it
 * picks between the work item's scope and the case's application properties, based on the work
 * item's SupportScopes. Null values are translated between the two sides.
 */
using System;
using System.Collections;
using PrireNor.PAL;

using PrireNor.EntityManager;

using PrireNor.Web.Interfaces;
using Prirenor.UtilCommon;

namespace PrireNor.WFES
{
  public class CRuleAttributeHashTable : Hashtable, ICRuleAttributeHashTable
  {
    private IXPathable m_context;
    private ICAPIWorkItem Me;

    public CRuleAttributeHashTable(ICAPIWorkItem Me)
    {
      // A null work item leaves both fields null, and the indexer then fails on first use.
      if (Me != null)
      {
        this.m_context = Me.Scope;
        this.Me = Me;
      }
    }

    public CRuleAttributeHashTable(ICAPIWorkItem Me, PrireNor.PAL.IXPathable context)
    {
      if (Me != null)
      {
        this.Me = Me;
      }
      this.m_context = context;
    }



    #region Hashtable Overridable Members

    public override object this[object oKey]
    {
      get
      {
        if (Me.SupportScopes)
        {

          object oValue = m_context.getXPath(oKey.ToString());

          if (UtilCommons.IsNull(oValue))
          {
            // Values that UtilCommons.IsNull reports are returned as DBNull.
            oValue = DBNull.Value;
          }

          return oValue;
        }
        else
        {
          //hack to remove .id suffix if exist
          if (oKey.ToString().EndsWith(".id"))
          {
            // Drops a trailing ".id", so "Customer.id" is looked up as "Customer".
            oKey = oKey.ToString().Substring(0, oKey.ToString().Length - 3);
          }
          return ((PrireNor.WFES.CAPICase)Me.Case).Properties[oKey.ToString()];
        }
      }

      set
        {

          if (Me.SupportScopes)
          {
            var profileValue = value;
            // DBNull coming from rules is written to the scope as null, the reverse of the read
            // conversion.
            if (profileValue is System.DBNull)
            {
              profileValue = null;
            }
            m_context.setXPath(oKey.ToString(), profileValue);
          }
          else
          {
            ((PrireNor.WFES.CAPICase)Me.Case).Properties[oKey.ToString()] = value;
          }
        }
      }
    #endregion
  }
}
