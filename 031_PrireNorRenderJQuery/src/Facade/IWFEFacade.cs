/*
 * Declares the workflow engine operations the render layer calls. It fetches processes and work
 * items under a credential, and one work item fetch takes no credential. Save, process, back and
 * new-case operations return the resulting CProcess. One ProcessCase overload returns nothing and
 * takes the scope, transition ids, actions and constructors together.
 */
using System;
using System.Collections.Generic;
using PrireNor.WFES;
using PrireNor.Authentication;
using PrireNor.Rules;
using PrireNor.PAL;
using PrireNor.Defs;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Web.Interfaces.Entities.Model;

namespace PrireNor.Render.JQuery.Facade
{
    /// <summary>
    /// Facade for WFE services
    /// </summary>
    public interface IWFEFacade
    {
        CProcess GetProcess(CCredential credential, int idCase);
        CProcess GetProcess(CCredential credential, Guid guid);
        CWorkItem GetWorkItem(CCredential credential, int process, long workitem);
        CWorkItem GetWorkItemWithoutAuthorization(int process, long workitem);
        CProcess SaveCase(CWorkItem cWorkItem);
        CProcess ProcessCase(CWorkItem cWorkItem);
        CProcess ProcessCase(CWorkItem wi, List<int> transitionIds);
        CProcess BackWorkItem(CWorkItem cWorkItem);
        CProcess NewCase(CCredential credential, int idWFClass);
        List<CWorkItem> GetCurrentWorkItems(CCredential credential, CProcess process);
        void ProcessCase(CWorkItem workItem, IScopeable scope, List<int> transitionsIds, List<ActionTO> actions, List<ConstructorTO> constructors);
    }
}
