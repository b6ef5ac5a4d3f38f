using System;
using 
System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Commons.Interfaces;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.SystemEntities;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;


namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.ManagerVOs
{
    /// <summary>
    /// Class that converts an object of the type XPathComplexVO or string into a complex string, and vice versa.
    /// </summary>
    public class XPathComplexManagerVO : IReusableValueObjetcManager<XPathComplexVO, string>
    {
        #region IReusableValueObjectManager Members

        /// <summary>
        /// Converts a string of complex xpaths results into a XPathComplexVO value object.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="valueLob">The value lob.</param>
        /// <param name="persistenceManager">The persistence manager.</param>
        /// <param name="errorList">The error list.</param>
        /// <param name="innerAdvise">The inner advise.</param>
        /// <returns>XPathComplexVO</returns>
        public XPathComplexVO Deserialize(
            IReusableValueObjectWrapper wrapper,
            string valueLob,
            IPersistenceManager persistenceManager,
            AdviseDictionary errorList,
            Information innerAdvise)
        {
            //String is empty
            if (valueLob == null || string.IsNullOrEmpty(valueLob.Trim()))
            {
                // Null, empty and whitespace-only text all give a null value object, with no error
                // recorded.
                return null;
            }

            // The cast throws InvalidCastException unless the wrapper is an XPathComplexWrapper;
            // this manager is only meant to be driven by that wrapper type.
            XPathComplexWrapper filterWrapper = (XPathComplexWrapper)wrapper;
            Entity contextEntity = filterWrapper.ContextEntity;
            Entity globalContextEntity = filterWrapper.GlobalContextEntity;
            Task contextTask = filterWrapper.ContextTask;
            Workflow contextWorkflow = filterWrapper.ContextWorkflow;
            // A task takes precedence: its own workflow replaces the one the wrapper holds, so
            // task and workflow always agree when the path is parsed.
            if (contextTask != null)
            {
                contextWorkflow = contextTask.Workflow;
            }

            //Validate Parent Node
            INode parentNode;
            // TryParsing records its own errors in errorList; when it fails, control falls through
            // to the unparsed value object below without adding a second error.
            if (XPathComplexHelper
                .TryParsing(valueLob, contextEntity, globalContextEntity, contextTask, contextWorkflow, persistenceManager, errorList, innerAdvise, out parentNode))
            {
                // The parse can succeed yet hold no XPath node anywhere in the tree (for example a
                // tree of other node kinds), which is reported below as an invalid filter.
                XPathNode xpathNode = GetFirstXPathNode(parentNode);
                if (xpathNode != null)
                {
                    // The task constructor is chosen whenever a task exists, so the value object
                    // then carries the task and leaves its workflow null.
                    if (contextTask != null)
                        return new XPathComplexVO(contextEntity, contextTask, parentNode, xpathNode);
                    else
                        return new XPathComplexVO(contextEntity, contextWorkflow, parentNode, xpathNode);
                }

                //Add xpath filter error
                Error error = new Error(string.Format(PrirenorObjectsErrorMessages.XPathComplexFilterManager_InvalidXPathFilter, valueLob));
                // Linking the inner advise lets the error point back to the place that owns this
                // value.
                error.InnerAdvise = innerAdvise;
                errorList.Add(error);
            }

            // Reached on a parse failure or on a missing XPath node; the raw text is kept so it
            // can still be stored, and the object reports IsParsedWithErrors.
            if (contextTask != null)
                return new XPathComplexVO(contextEntity, contextTask, valueLob);
            else
                return new XPathComplexVO(contextEntity, contextWorkflow, valueLob);
        }


        /// <summary>
        /// Converts an XPathComplexVO into a string.
        /// </summary>
        /// <param name="valueObject">XPathComplexVO to convert.</param>
        /// <returns>XPathComplexVO value as string.</returns>
        public string Serialize(XPathComplexVO valueObject)
        {
            // A null value object becomes null text, the mirror of Deserialize turning empty text
            // into null.
            if (valueObject == null)
            {
                return null;
            }

            // A value object that was built from unparsed text has a null root; its kept text is
            // written back as it was.
            if (valueObject.IsParsedWithErrors)
            {
                return valueObject.UnparsedXpathText;
            }

            // The whole root is written, not just the first XPath node, so any wrapping nodes
            // survive a round trip.
            return XPathComplexHelper.ToString(valueObject.RootNode);
        }

        /// <summary>
        /// Depth-first, pre-order search: the first XPath node met in child order wins, and the
        /// root itself is checked before its children.
        /// </summary>
        private static XPathNode GetFirstXPathNode(INode rootNode)
        {
            INode node = rootNode;

            if (node == null)
            {
                return null;
            }

            if (node.NodeType == NodeType.XPath)
            {
                return (XPathNode) node;
            }

            // Leaf nodes may report null children (XPathNode always does), so null must be checked
            // before the loop.
            if (node.Children == null)
            {
                return null;
            }

            foreach (INode child in node.Children)
            {
                INode newNode = GetFirstXPathNode(child);
                if (newNode != null)
                {
                    return (XPathNode) newNode;
                }
            }

            return null;
        }

        #endregion
    }
}
