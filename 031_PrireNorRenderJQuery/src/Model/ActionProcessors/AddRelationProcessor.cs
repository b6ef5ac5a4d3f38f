/*
 * Adds a new child entity under a relation path of the current scope. It then points the request's
 * XPath context at that child, so later handlers address it directly. The relation path is
 * appended to the request's existing XPath context before the child is created.
 */
using System;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    internal class AddRelationProcessor : ActionHandler
    {
        private static readonly RenderTrace log = new RenderTrace(typeof(AddRelationProcessor));

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("Execute", requestInfo);
            // The hard cast requires a RelationRequestInfo; any other request type throws
            // InvalidCastException.
            RelationRequestInfo descriptionObject = (RelationRequestInfo)requestInfo;

            // Get the current scope  
            RequestContext requestContext = descriptionObject.RequestContext;
            string xpathToBeUsed = XPathUtil.ConcatXPath(descriptionObject.XPathContext, descriptionObject.RelationXpath);

            // New child is added
            IScopeable scopeEntity = requestContext.CurrentScopeContext.CurrentScope;
            // Adhoc case scopes create the child through AddRelationFile, but only for ADDFILE;
            // every other scope or action calls addRelation with the same path.
            IBaseEntity entityCreated = null;

            // Support creation of documents inside BPM Cloud
            if (scopeEntity is IAdhocCaseScope && requestInfo.Action == Actions.ADDFILE)
            {
                // Call the entity addition
                entityCreated = ((IAdhocCaseScope)scopeEntity).AddRelationFile(xpathToBeUsed);
            }
            else
            {
                entityCreated = scopeEntity.addRelation(xpathToBeUsed);
            }

            // The as-cast leaves Entity null when the created entity is not a BaseEntity, but the
            // XPath context below is still set.
            descriptionObject.Entity = entityCreated as BaseEntity;
            // A child whose id is still 0 is addressed by its GUID in quotes, otherwise by its
            // numeric id. With path P, id 0 and GUID g this gives P[id='g']; with id 42 it gives
            // P[id=42].
            requestInfo.XPathContext = entityCreated.getId() == 0
                                           ? string.Format("{0}[id='{1}']", xpathToBeUsed, entityCreated.GetGuid())
                                           : string.Format("{0}[id={1}]", xpathToBeUsed, entityCreated.getId());
            log.LogReturnValue("Execute", requestInfo);

            return requestInfo;
        }
    }
}
