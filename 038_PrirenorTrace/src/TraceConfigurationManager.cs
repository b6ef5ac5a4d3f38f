/*
 * Converts stored trace settings to and from a tree of Node objects. GetTraceConfiguration reads
 * the execution settings from TraceManager and nests each one under the node of its parent.
 * SaveTraceConfiguration flattens an edited JSON tree back into settings, keeps stored settings
 * the tree left out, and writes the result under the same trace id. The two SOAP setting names
 * take an underscore on the way out and dots again on the way back in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Trace.Model;
using System.Diagnostics;
using Newtonsoft.Json;

namespace Prirenor.Trace
{
    /// <summary>
    /// Registered with singleton lifetime; the class has no fields, so calls share no state through
    /// the instance.
    /// </summary>
    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.Singleton)]
    public class TraceConfigurationManager : ITraceConfigurationManager
    {
        public TreeTrace GetTraceConfiguration()
        {
            TraceVO traces = TraceManager.GetTraceVO(true);
            TreeTrace tree = new TreeTrace();
            if (traces != null)
            {
                List<TraceSettingsObject> keyNodes = TraceManager.GetSpecificSettings(traces, TraceSet.Execution);

                Node node = null;
                // Parents are searched only among nodes already added. A setting whose parent
                // comes later in keyNodes, or whose parent never enters the tree, is left out.
                foreach (TraceSettingsObject tso in keyNodes)
                {
                    // Renamed before getParent runs, so the parent lookup sees the underscore
                    // form; SaveTraceConfiguration maps it back.
                    if (tso.TraceName.Equals("Connectors.Interfaces.Soap.Request"))
                    {
                        tso.TraceName = "Connectors.Interfaces.Soap_Request";
                    }
                    if (tso.TraceName.Equals("Connectors.Interfaces.Soap.Response"))
                    {
                        tso.TraceName = "Connectors.Interfaces.Soap_Response";
                    }
                    TraceSettingsObject parent = tso.getParent(traces.Settings.TraceSettings);

                    //create nodes
                    if (parent == null)
                    {
                        node = new Node();
                        // For example, "Connectors.SAP" gives DisplayName
                        // "Tracing-Connectors-SAP", and TraceLevel.Verbose gives the level
                        // "verbose".
                        node.DisplayName = "Tracing-" + tso.TraceName.Replace(".", "-");
                        node.DataKeyString = tso.TraceName;
                        node.Level = tso.Level.ToString().ToLower();
                        tree.Nodes.Add(node);
                        
                    }
                    else
                    {
                        Node parentNode = null;
                        // Searches each root depth-first and stops at the first tree that holds
                        // the parent key.
                        foreach (Node oNode in tree.Nodes)
                        {
                            parentNode = GetNode(oNode, parent.TraceName);
                            if (parentNode != null)
                            {
                                break;
                            }
                        }
                        if (parentNode != null)
                        {
                            node = new Node();
                            node.DisplayName = "Tracing-" + tso.TraceName.Replace(".", "-");
                            node.DataKeyString = tso.TraceName;
                            node.Level = tso.Level.ToString().ToLower();
                            parentNode.Nodes.Add(node);
                            
                        }

                    }
                }
            }
            return tree;
        }

        public void SaveTraceConfiguration(string jsonTree)
        {
            // get traces
            TraceVO traces = TraceManager.GetTraceVO(true);
            if (traces == null)
                return;

            List<TraceSettingsObject> keyNodes = new List<TraceSettingsObject>();
            Model.TreeTrace tree = JsonConvert.DeserializeObject<Model.TreeTrace>(jsonTree);
            // Enum parsing in GetNodes ignores case, so the lower-case levels written by
            // GetTraceConfiguration read back. An unknown level throws before anything is saved.
            GetNodes(tree.Nodes, keyNodes);
            keyNodes = keyNodes.Select(node =>
                   {
                       if (node.TraceName.Equals("Connectors.Interfaces.Soap_Request"))
                       {
                           node.TraceName = "Connectors.Interfaces.Soap.Request";
                       }
                       if (node.TraceName.Equals("Connectors.Interfaces.Soap_Response"))
                       {
                           node.TraceName = "Connectors.Interfaces.Soap.Response";
                       }
                       return node;
                   }).ToList();
            // Stored settings that are absent from the tree are appended with their old level, so
            // a partial tree does not drop them.
            AddTraceInList(traces, keyNodes);
            TraceConfiguration newSettings = new TraceConfiguration(keyNodes);
            // Make traceVO with new settings
            TraceVO trace = new TraceVO(traces.Id, newSettings);
            // comit changes
            TraceManager.ModifyTrace(trace.Id, trace);
            // A failure in cleanup is swallowed; the change is already committed by ModifyTrace at
            // this point.
            try
            {
                TraceManager.CleanTraces();
            }
            catch
            {
                // do nothing because trace failed
            }
        }
        #region Private Functions
        /// <summary>
        /// Depth-first search that checks a node before its children; returns the first node whose
        /// DataKeyString equals the key, or null.
        /// </summary>
        private Model.Node GetNode(Model.Node oNode, string _sKeyNode)
        {
            if (oNode.DataKeyString == _sKeyNode)
            {
                return oNode;
            }

            foreach (Model.Node node in oNode.Nodes)
            {
                Model.Node found = GetNode(node, _sKeyNode);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
        /// <summary>
        /// Get Keys from Model.Node
        /// </summary>
        private void GetNodes(List<Model.Node> nodes, List<TraceSettingsObject> tsoNodes)
        {
            // Pre-order walk: each node is added before its children, so parents come before
            // children in tsoNodes.
            foreach (Model.Node node in nodes)
            {
                //add data
                TraceSettingsObject tso = new TraceSettingsObject(node.DataKeyString, (TraceLevel)Enum.Parse(typeof(TraceLevel), node.Level, true));
                tsoNodes.Add(tso);
                if (node.Nodes.Count > 0)
                {
                    // read childs
                    this.GetNodes(node.Nodes, tsoNodes);
                }

            }
        }

        /// <summary>
        /// Matches by TraceName only, and only stored settings are checked against the list, so a
        /// name the tree lists twice stays twice.
        /// </summary>
        private void AddTraceInList(TraceVO traces, List<TraceSettingsObject> tsoNodes)
        {
            foreach (TraceSettingsObject item in traces.Settings.TraceSettings)
            {
                if (!tsoNodes.Exists(x => x.TraceName == item.TraceName))
                {
                    tsoNodes.Add(item);
                }
            }
        }
        #endregion Private Functions
    }
}
