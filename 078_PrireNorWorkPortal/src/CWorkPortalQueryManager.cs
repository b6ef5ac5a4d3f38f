using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Text;
using System.Xml;

using PrireNor.Cache;

using PrireNor.Defs;
using PrireNor.WorkPortal.DA;
using PrireNor.WorkPortal.ValueObject;

namespace PrireNor.WorkPortal
{
  public class CWorkPortalQueryManager
  {
    #region Contructor

    public CWorkPortalQueryManager()
    {
    }
    #endregion

    /// <summary>
    /// Get WP custom data definitions
    /// </summary>
    /// <returns></returns>
    public ArrayList GetWPDataDictionary()
    {
      ArrayList oDataDictionary;

      // Lookup results are cached in the global cache under region "WKPL" and key
      // "WPDataDictionary", so a later change to the dictionary stays unseen until that cache
      // entry goes away.
      oDataDictionary = (ArrayList)CCacheManager.GlobalCache.GetData("WKPL", "WPDataDictionary");
      if (oDataDictionary == null)
      {
        CFolderDA oFolderDA = new CFolderDA();

        oDataDictionary = oFolderDA.GetFolderDataDictionary();
        // The loaded list is cached whatever it holds, so an empty result is also kept and reused.
        CCacheManager.GlobalCache.Add("WKPL", "WPDataDictionary", oDataDictionary, default(CacheItemPriority));
      }

      return oDataDictionary;
    }

    /// <summary>
    /// Get WP internal data.
    /// This internal data is related to external ids (i.e. role , unit , etc. )
    /// </summary>
    /// <returns></returns>
    public Hashtable GetInternalData(string sInternal, Int32 idApplication)
    {
      Hashtable oDataDictionary;

      // The cache key joins the application id, "IData" and the internal name, e.g. application 3
      // with "Role" gives "3IDataRole"; each pair is cached on its own.
      oDataDictionary = (Hashtable)CCacheManager.GlobalCache.GetData("WKPL", idApplication + "IData" + sInternal);
      if (oDataDictionary == null)
      {
        CFolderDA oFolderDA = new CFolderDA();

        oDataDictionary = oFolderDA.GetInternalData(sInternal, idApplication);
        CCacheManager.GlobalCache.Add("WKPL", idApplication + "IData" + sInternal, oDataDictionary, default(CacheItemPriority));
      }

      return oDataDictionary;
    }

    /// <summary>
    /// Get WP internal data.
    /// This internal data is related to external ids (i.e. role , unit , etc. )
    /// </summary>
    /// <returns></returns>
    public List<Tuple<int, Guid, string>> GetGuidInternalData(string sInternal, int idApplication)
    {
      // The "IDataGUID" part keeps these entries apart from the Hashtable entries of
      // GetInternalData, whose keys are built from the same two values.
      string key = $"{idApplication}IDataGUID{sInternal}";
      List<Tuple<int, Guid, string>> oDataDictionary = (List<Tuple<int, Guid, string>>)CCacheManager.GlobalCache.GetData("WKPL", key);

      if (oDataDictionary == null)
      {
        CFolderDA oFolderDA = new CFolderDA();
        oDataDictionary = oFolderDA.GetGuidInternalData(sInternal, idApplication);
        CCacheManager.GlobalCache.Add("WKPL", key, oDataDictionary, default(CacheItemPriority));
      }

      return oDataDictionary;
    }

    /// <summary>
    /// Save WP folder definition
    /// </summary>
    /// <param name="oWPQuery"></param>
    /// <returns></returns>
    public void SaveWPQuery(WPQueryTO oWPQuery)
    {
      CFolderDA oFolderDA = new CFolderDA();

      oFolderDA.SaveWPQuery(oWPQuery);

      // Save childs
      ArrayList childrenIds = oFolderDA.GetWPChildrenQueries(oWPQuery.getId());
      foreach (int childId in childrenIds)
      {
        // The child is read back from storage after the parent save, so the inherited settings
        // come from the saved parent.
        WPQueryTO child = GetWPQuery(childId);
        SaveWPQuery(child);
      }
    }

    /// <summary>
    /// Save WP folder definition
    /// </summary>
    /// <param name="oWPFolder"></param>
    /// <returns></returns>
    public void SaveWPFolder(WPFolderTO oWPFolder)
    {
      CFolderDA oFolderDA = new CFolderDA();

      oFolderDA.SaveWPFolder(oWPFolder);
    }

    /// <summary>
    /// Get WP folder definition
    /// </summary>
    /// <param name="idWPFoler"></param>
    /// <returns></returns>
    public WPFolderTO GetWPFolderInfo(int idWPFoler)
    {
      CFolderDA oQueryDA = new CFolderDA();

      return oQueryDA.GetWPFolder(idWPFoler);
    }

    /// <summary>
    /// Get WP folder definition
    /// </summary>
    /// <param name="idWPQuery"></param>
    /// <returns></returns>
    public WPQueryTO GetWPQuery(int idWPQuery)
    {
      CFolderDA oQueryDA = new CFolderDA();
      WPQueryTO oQuery;

      oQuery = oQueryDA.GetWPQuery(idWPQuery);

      // A parent id of -1 marks a root query and ends the recursion.
      if (oQuery.getIdParent() != -1)
      {
        WPQueryTO oParentQuery = GetWPQuery(oQuery.getIdParent());

        // The merge overwrites the child's scalar settings with the parent's and appends the
        // parent's process and business data to the child's lists.
        oQuery.InheritFrom(oParentQuery);
      }

      return oQuery;
    }

    /// <summary>
    /// Get list of user queries
    /// </summary>
    /// <param name="idUser"></param>
    /// <returns></returns>
    public ArrayList GetWPQueries(int idUser)
    {
      CFolderDA oQueryDA = new CFolderDA();

      return oQueryDA.GetWPQueries(idUser);
    }

    /// <summary>
    /// Get list of user folders
    /// </summary>
    /// <param name="idUser"></param>
    /// <returns></returns>
    public ArrayList GetWPFolders(int idUser)
    {
      CFolderDA oFD = new CFolderDA();

      return oFD.GetWPFolders(idUser);
    }

    /// <summary>
    /// Obtiene la lista de carpetas asociadas a un caso
    /// </summary>
    /// <param name="idCase"></param>
    /// <returns></returns>
    public ArrayList GetWPFoldersByCase(int idCase)
    {
      CFolderDA oFD = new CFolderDA();

      return oFD.GetWPFoldersByCase(idCase);
    }

    /// <summary>
    /// Get folder cases
    /// </summary>
    /// <param name="idCustomFolder"></param>
    /// <returns></returns>
    public ArrayList GetWPFolderCases(int idCustomFolder)
    {
      CFolderDA oQueryDA = new CFolderDA();

      return oQueryDA.GetWPFolderCases(idCustomFolder);
    }

    /// <summary>
    /// Get the data dictionary by id
    /// </summary>
    /// <param name="idDataDictionary"></param>
    /// <returns></returns>
    public WPQueryDataDictionary GetWPDataDictionary(Guid idDataDictionary)
    {
      WPQueryDataDictionary data = null;

      // Walks the cached dictionary list one item at a time and returns null when no entry has the
      // given id.
      foreach (WPQueryDataDictionary item in this.GetWPDataDictionary())
      {
        if (item.getId() == idDataDictionary)
        {
          data = item;
          break;
        }
      }

      return data;
    }

    /// <summary>
    /// UseAsNewQuery
    /// </summary>
    /// <param name="oldQuery"></param>
    /// <returns></returns>
    public void UseAsNewQuery(WPQueryTO oldQuery)
    {
      WPQueryTO newQuery = oldQuery;

      newQuery.setId(-1);
      foreach (WPQueryProcessDataTO oProcessData in newQuery.getProcessData())
      {
        oProcessData.setId(-1);
        oProcessData.setIdWPQuery(-1);
      }

      foreach (WPQueryBusinessDataTO oBusinessData in newQuery.getBusinessData())
      {
        oBusinessData.setId(-1);
        oBusinessData.setIdWPQuery(-1);
      }
    }

    /// <summary>
    /// MarkWPSmartFolderAsDeleted
    /// </summary>
    /// <param name="idSmartFolder"></param>
    public bool MarkWPSmartFolderAsDeleted(Int32 idSmartFolder)
    {
      // This and the other two delete methods swallow every exception and report it only as false.
      bool bResult = true;

      try
      {
        CFolderDA oFD = new CFolderDA();
        oFD.MarkWPSmartFolderAsDeleted(idSmartFolder);
      }
      catch
      {
        bResult = false;
      }

      return bResult;
    }

    /// <summary>
    /// DeleteWPSmartFolder
    /// </summary>
    /// <param name="idSmartFolder"></param>
    public bool DeleteWPSmartFolder(Int32 idSmartFolder)
    {
      bool bResult = true;

      try
      {
        CFolderDA oFD = new CFolderDA();
        oFD.DeleteWPSmartFolder(idSmartFolder);
      }
      catch
      {
        bResult = false;
      }

      return bResult;
    }
     
    /// <summary>
    /// DeleteWPCustomFolder
    /// </summary>
    /// <param name="idCustomFolder"></param>
    /// <returns></returns>
    public bool DeleteWPCustomFolder(Int32 idCustomFolder)
    {
      bool bResult = true;

      try
      {
        CFolderDA oFD = new CFolderDA();
        oFD.DeleteWPCustomFolder(idCustomFolder);
      }
      catch
      {
        bResult = false;
      }

      return bResult;
    }

    /// <summary>
    /// DeleteWPFolderCase
    /// </summary>
    /// <param name="idCustomFolder"></param>
    /// <returns></returns>
    public bool DeleteWPFolderCase(Int32 idCustomFolder, Int32 idCase)
    {
      CFolderDA oFD = new CFolderDA();

      return oFD.DeleteWPFolderCase(idCustomFolder, idCase);
    }

    /// <summary>
    /// AddWPFolderCase
    /// </summary>
    /// <param name="idCustomFolder"></param>
    /// <returns></returns>
    public EAddFolderStatus AddWPFolderCase(Int32 idCustomFolder, Int32 idCase)
    {
      CFolderDA oFolderDA = new CFolderDA();
      return oFolderDA.AddWPFolderCase(idCustomFolder, idCase);
    }

    /// <summary>
    /// Call the update Query String
    /// </summary>
    /// <param name="oWPQuery"></param>
    public void UpdateQPQueryString(WPQueryTO oWPQuery)
    {
      StringBuilder oQuery = new StringBuilder();
      // The query id and the query name go into the address as they are, without URL encoding.
      oQuery.AppendFormat("../ListaDetalle/WPQueryDetail.aspx?h_WPFolder={0}&h_Location={1}", oWPQuery.getId(), oWPQuery.getName());

      // Properties and values used to build the query string
      Hashtable oProperties = new Hashtable();
      // A current-cases query filters only on running cases and skips the user, open-cases and
      // date range filters.
      if (oWPQuery.getCurrentCases())
      {
        oProperties.Add("I_PROCESSSTATE", "Running");
      }
      else
      {
        // add user
        oProperties.Add("I_IDPREVASSIGNED", oWPQuery.getIdUser() == -1 ? "${IDUSER}" : oWPQuery.getIdUser().ToString());

        if (oWPQuery.getOpenCases()) // Only if the open cases is true
          oProperties.Add("I_PROCESSSTATE", "Running");

        // range
        if (oWPQuery.getMonths() != -1)
        {
          // Gives, e.g., I_From__CreationDate=[Months:3-Days:10] for 3 months and 10 days; a month
          // value of -1 means no date range.
          oProperties.Add("I_From__CreationDate", "[Months:" + oWPQuery.getMonths() + "-Days:" + oWPQuery.getDays() + "]");
        }
      }

      // Add Application
      if (oWPQuery.getIdApplication() != -1)
      {
        oProperties.Add("I_IDAPPLICATION", oWPQuery.getIdApplication().ToString());
      }

      // process data
      foreach (WPQueryProcessDataTO oWPQueryProcessData in oWPQuery.getProcessData())
      {
        // Rows flagged as deleted stay in the list until saved, so they must be skipped here.
        if (oWPQueryProcessData.getDeleted())
          continue;
        else if (oProperties["I_" + oWPQueryProcessData.getInternalName()] != null)
          oProperties["I_" + oWPQueryProcessData.getInternalName()] = oProperties["I_" + oWPQueryProcessData.getInternalName()] + "," + oWPQueryProcessData.getCustomData();
        else
          oProperties.Add("I_" + oWPQueryProcessData.getInternalName(), oWPQueryProcessData.getCustomData());
      }

      // business data
      if (oWPQuery.getBusinessData().Count > 0)
      {
        foreach (WPQueryBusinessDataTO oWPQueryBusinessData in oWPQuery.getBusinessData())
        {
          if (oWPQueryBusinessData.getDeleted())
            continue;

          // This relies on the business data's dictionary id being in the cached dictionary,
          // because oDataDictionary is used without a null check.
          WPQueryDataDictionary oDataDictionary = GetWPDataDictionary(oWPQueryBusinessData.getIdBADefinition());
          // The value is passed through XmlConvert.EncodeName, so characters not allowed in an XML
          // name are escaped in _xHHHH_ form.
          string queryValue = XmlConvert.EncodeName(oWPQueryBusinessData.getCustomValue());
          // Business data keys are the dictionary path itself, with no "I_" prefix.
          if (oProperties[oDataDictionary.getPath()] != null)
            oProperties[oDataDictionary.getPath()] = oProperties[oDataDictionary.getPath()] + "," + queryValue;
          else
            oProperties.Add(oDataDictionary.getPath(), queryValue);
        }
      }

      // Build the URL based on the properties
      IEnumerator itKeys = oProperties.Keys.GetEnumerator();
      while (itKeys.MoveNext())
      {
        oQuery.Append("&");
        oQuery.Append(itKeys.Current.ToString());
        oQuery.Append("=");
        oQuery.Append((oProperties[itKeys.Current]).ToString());
      }
      oWPQuery.setQueryString(oQuery.ToString());
    }
  }
}
