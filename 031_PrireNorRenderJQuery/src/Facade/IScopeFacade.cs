/*
 * Declares case and scope operations built on an IWFEFacade. It loads a case by numeric id or
 * guid, creates one from a workflow class id, saves, advances with chosen transition ids and goes
 * back, each returning a CProcess. It also commits or checkpoints scope data and loads an entity
 * into a RequestInfo.
 */
using System;
using System.Collections.Generic;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.PAL;
using PrireNor.WFES;
using PrireNor.Authentication;

namespace PrireNor.Render.JQuery.Facade
{
    /// <summary>
    /// Implements the scope facade factory
    /// </summary>
    public interface IScopeFacade
    {
        CProcess LoadCase(int idCase, IWFEFacade facade, CCredential credential);
        CProcess LoadCase(Guid guid, IWFEFacade facade, CCredential credential);
        CProcess NewCase(int idWfClass, IWFEFacade facade, CCredential credential);
        CProcess SaveCase(CWorkItem workItem, IWFEFacade facade);
        CProcess NextCase(IWFEFacade facade, CWorkItem workItem, List<int> transitionIds);
        CProcess BackCase(CWorkItem workItem, IWFEFacade facade);
        void CommitData(IScopeable scope, IHistoryLogFacade historyLogFacade);
        void CreateCheckPoint(IScopeable scope);
        RequestInfo LoadEntity(RequestInfo requestInfo);
 }
}
