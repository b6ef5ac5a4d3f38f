/*
 * Declares the custom result column operations. They configure a work-item query's columns and
 * fetch column sets by process id, by process and application GUIDs, by workflow class GUID or
 * from query output. They also expand a column set into per-column results, attributes and display
 * names.
 */
using System;
using System.Collections.Generic;
using PrireNor.EntityManager;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Workportal.CustomColumns;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using PrireNor.EntityManager.Util;
using PrireNor.Log;
using PrireNor.Web.Interfaces.QueryEngine.Model;

namespace PrireNor.WFES.Query.Facade
{
    public interface ICustomColumnFacade
    {
        void ConfigureColumns(IWorkItemQuery oWIQuery);
        CAttribute GetAttribute(CustomizedColumnResult customizedColumn);
        /// <summary>
        /// Overloaded: given query output this returns one CustomColumn, while the overload two
        /// lines down expands a CustomColumn into a list of per-column results.
        /// </summary>
        CustomColumn GetCustomizedColumnResult(IQueryOutputResults oWIQuery);
        CustomColumn GetProcessCustomizedResult(int idProcess);
        List<CustomizedColumnResult> GetCustomizedColumnResult(CustomColumn customColumn, bool isSubProcess);
        CustomColumn GetCustomColumn();
        CustomColumn GetProcessCustomizedResult(Guid guid, Guid guidApplication);
        CustomColumn GetApplication(Guid guidApplication);
        string ResolveMultiLanguageSpecificColumnDisplayName(Guid attrib, string displayName);
        CustomColumn GetCustomizedColumn(Guid wfClassGuid, bool isSmartInbox);
        bool HasCustomizedColumnsConfigured(Guid wfClassGuid);
    }
}
