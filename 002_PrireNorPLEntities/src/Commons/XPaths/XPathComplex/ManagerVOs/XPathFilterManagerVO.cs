/*
 * Turns stored filter text into an XPathFilterVO and back again. Deserialize reads the context
 * entity, global context entity, task and workflow from an XPathFilterWrapper and requires both
 * entities. It then parses the text with XPathComplexHelper.TryParsing and searches the tree for
 * the first filter node. If a check fails, the value object keeps the raw text and an error goes
 * into errorList. Serialize writes that raw text back for objects flagged with parse errors, and
 * otherwise renders the first child of the root filter node.
 */
using System;
using 
System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Commons.Interfaces;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;


namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.ManagerVOs
{
    /// <summary>
    ///   DESIGN NOTES: DESIGN NOTES: A Value Object Manager works with Value Objects, persists them, serializes and deserializes them.
    /// </summary>
    public class XPathFilterManagerVO : IReusableValueObjetcManager<XPathFilterVO, string>
    {
        #region IReusableValueObjectManager Members

        /// <summary>
        /// Converts a string filter xpath into a XPathFilterVO value object.
        /// </summary>
        /// <param name="wrapper">The xpath wrapper object.</param>
        /// <param name="valueLob">The Xpath representation.</param>
        /// <param name="persistenceManager">The persistence manager.</param>
        /// <param name="errorList">The error list reference.</param>
        /// <param name="innerAdvise">The inner advise.</param>
        /// <returns>XPathFilterVO</returns>
        public XPathFilterVO Deserialize(
            IReusableValueObjectWrapper wrapper,
            string valueLob,
            IPersistenceManager persistenceManager,
            AdviseDictionary errorList,
            Information innerAdvise)
        {
            //String is empty
            if (valueLob == null || string.IsNullOrEmpty(valueLob.Trim()))
            {
                // Null, empty or whitespace-only text gives null rather than a value object, and
                // no error is recorded.
                return null;
            }

            // The cast throws InvalidCastException for any wrapper that is not an
            // XPathFilterWrapper.
            XPathFilterWrapper filterWrapper = (XPathFilterWrapper)wrapper;
            Entity contextEntity = filterWrapper.ContextEntity;
            Entity globalContextEntity = filterWrapper.GlobalContextEntity;
            PrireNor.PL.Entities.PrireNorObjects.Processes.Task contextTask = filterWrapper.ContextTask;
            Workflow contextWorkflow = filterWrapper.ContextWorkflow;

            // Without a context entity, parsing is not attempted. The raw text is kept with the
            // wrapper's workflow, even when the wrapper also holds a task.
            if (contextEntity == null)
            {
                //Add xpath filter error
                Error error = new Error(string.Format(PrirenorObjectsErrorMessages.XPathComplexFilterManager_InvalidContextEntity, valueLob));
                error.InnerAdvise = innerAdvise;
                errorList.Add(error);
                return new XPathFilterVO(contextEntity, globalContextEntity, contextWorkflow, valueLob);
            }

            // The same early exit applies when the global context entity is missing, and it is
            // checked only after the context entity.
            if (globalContextEntity == null)
            {
                //Add xpath filter error
                Error error =new Error(string.Format(PrirenorObjectsErrorMessages.XPathComplexFilterManager_InvalidGlobalContextEntity, valueLob));
                error.InnerAdvise = innerAdvise;
                errorList.Add(error);
                return new XPathFilterVO(contextEntity, globalContextEntity, contextWorkflow, valueLob);
            }

            // A task's own workflow replaces the wrapper's workflow, so parsing and the raw-text
            // fallback use the task's workflow.
            if (contextTask != null)
            {
                contextWorkflow = contextTask.Workflow;
            }

            //Validate Parent Node
            INode parentNode;
            // When TryParsing returns false, no error is added here and control goes straight to
            // the raw-text value object below.
            if (XPathComplexHelper
                .TryParsing(valueLob, contextEntity, globalContextEntity, contextTask, contextWorkflow, persistenceManager, errorList, innerAdvise, out parentNode))
            {
                // The parse tree may wrap the filter inside other nodes. Only the first filter
                // found is stored in the value object; the rest of the tree is dropped.
                FilterXPathNode filterNode = GetFirstFilterNode(parentNode);
                if (filterNode != null)
                {
                    // A task takes precedence over a workflow when choosing the constructor.
                    if (contextTask != null)
                        return new XPathFilterVO(contextEntity, globalContextEntity, contextTask, filterNode);
                    else
                        return new XPathFilterVO(contextEntity, globalContextEntity, contextWorkflow, filterNode);
                }

                //Add xpath filter error
                Error error = new Error(string.Format(PrirenorObjectsErrorMessages.XPathComplexFilterManager_InvalidXPathFilter, valueLob));
                // Parsing succeeded but the tree holds no filter node, so an invalid-filter error
                // is recorded and the text falls through to the raw-text value object.
                error.InnerAdvise = innerAdvise;
                errorList.Add(error);
            }

            // Reached when parsing fails or when no filter node was found.
            if (contextTask != null)
                return new XPathFilterVO(contextEntity, globalContextEntity, contextTask, valueLob);
            else
                return new XPathFilterVO(contextEntity, globalContextEntity, contextWorkflow, valueLob);
        }


        /// <summary>
        /// Converts a XPathFilterVO into a string.
        /// </summary>
        /// <param name="valueObject">XPathFilterVO to convert.</param>
        /// <returns>XPathFilterVO value as string.</returns>
        public string Serialize(XPathFilterVO valueObject)
        {
            if (valueObject == null)
            {
                return null;
            }

            // A value object built from raw text has no filter node; its kept text is written back
            // as it was.
            if (valueObject.IsParsedWithErrors)
            {
                return valueObject.UnparsedXpathText;
            }

            // This expects the root filter node to have at least one child. When RootFilterNode is
            // null, null is passed to ToString.
            INode root = null;
            if (valueObject.RootFilterNode != null)
                root = valueObject.RootFilterNode.Children[0];

            return XPathComplexHelper.ToString(root);
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first node whose NodeType is Filter. A
        /// node with null Children, such as XPathNode, ends its branch. For example, for a root
        /// with children [XPathNode, filter], the XPathNode branch gives null and the filter is
        /// returned.
        /// </summary>
        private static FilterXPathNode GetFirstFilterNode(INode rootNode)
        {
            INode node = rootNode;

            if (node == null)
            {
                return null;
            }

            if (node.NodeType == NodeType.Filter)
            {
                return (FilterXPathNode) node;
            }

            if (node.Children == null)
            {
                return null;
            }

            foreach (INode child in node.Children)
            {
                INode newNode = GetFirstFilterNode(child);
                if (newNode != null)
                {
                    return (FilterXPathNode) newNode;
                }
            }

            return null;
        }

        #endregion
    }
}
