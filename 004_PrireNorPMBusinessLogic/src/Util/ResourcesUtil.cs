using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.BusinessLogic.Util
{
    /// <summary>
    /// Implements Resources Util interface.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ResourcesUtil : IResourcesUtil
    {
        #region Interface implementation

        /// <summary>
        /// Updates the diagram references with the resources removed.
        /// </summary>
        /// <param name="diagramModel"></param>
        /// <param name="resourcesRemoved"></param>
        public void UpdateModelResourcesRemoved(DiagramModel diagramModel, List<Resource> resourcesRemoved)
        {
            // A null or empty list leaves the model untouched.
            if (resourcesRemoved == null || resourcesRemoved.Count < 1)
            {
                return;
            }

            //Step 1: delete the resource from the model
            RemoveResourceFromModel(diagramModel, resourcesRemoved);

            //Step 2: delete resources roles from the model assignations
            RemoveResourceRolesFromModel(diagramModel, resourcesRemoved);

            //Step 3: update simulation resources
            List<Scenario> scenarios = GetScenarios(diagramModel);
            // Element parameters whose ElementRef is a removed resource are dropped first, so the
            // expression pass below only rewrites selections of the parameters that remain.
            foreach (Scenario scenario in scenarios)
            {
                RemoveElementRefResources(scenario, resourcesRemoved);
                RemoveResourcesInExpressionParameters(scenario, resourcesRemoved);
            }
        }

        /// <summary>
        /// Updates the diagram references for the resources changed.
        /// </summary>
        /// <param name="diagramModel"></param>
        /// <param name="resourcesChanged"></param>
        public void UpdateModelResourcesChanged(DiagramModel diagramModel, Dictionary<string, string> resourcesChanged)
        {
            // A null or empty map leaves the model untouched. Keys are old BpmnIds and values are
            // the new ones.
            if (resourcesChanged == null || resourcesChanged.Count < 1)
            {
                return;
            }

            // Update resources roles
            foreach (string oldResourceId in resourcesChanged.Keys)
            {
                // Roles are rewritten for every entry, including those whose new id is empty. The
                // simulation update below skips such entries.
                UpdateResourcesRolesInModel(diagramModel, oldResourceId, resourcesChanged[oldResourceId]);
            }

            //  Update simulation resources
            List<Scenario> scenarios = GetScenarios(diagramModel);
            foreach (Scenario scenario in scenarios)
            {
                // Only parameters that carry resource parameters can reference a resource by
                // element or by selection expression.
                List<ElementParameters> parameters = scenario.ElementParameters.FindAll(
                    parameter => !(parameter.ResourceParameters == null));

                if (parameters != null && parameters.Count > 0)
                {
                    // Resources changed
                    foreach (string oldResourceId in resourcesChanged.Keys)
                    {
                        // An entry with a null or empty new id is skipped here, so its scenario
                        // references keep the old id.
                        if (!string.IsNullOrEmpty(resourcesChanged[oldResourceId]))
                        {
                            UpdateElementRefParameters(parameters, oldResourceId, resourcesChanged[oldResourceId]);
                            UpdateExpressionParameters(parameters, oldResourceId, resourcesChanged[oldResourceId]);
                        }
                    }
                }
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Removes the specified resource list from the model.
        /// </summary>
        /// <param name="diagramModel"></param>
        /// <param name="resourcesRemoved"></param>
        private void RemoveResourceFromModel(DiagramModel diagramModel, List<Resource> resourcesRemoved)
        {
            foreach (Resource resourceRemoved in resourcesRemoved)
            {
                // Resources are removed from the model by Id, while roles and scenario parameters
                // below are matched by BpmnId.
                Resource foundResource = diagramModel.Resources.Find(resource => resource.Id.CompareTo(resourceRemoved.Id) == 0);
                if (foundResource != null)
                {
                    diagramModel.Resources.Remove(foundResource);
                }
            }
        }

        /// <summary>
        /// Removes the resource roles that reference the removed resources from the model elements.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="resourceToRemove"></param>
        private void RemoveResourceRolesFromModel(DiagramModel model, List<Resource> resourceToRemove)
        {
            if (resourceToRemove == null || resourceToRemove.Count < 1)
            {
                return;
            }
            foreach (Collaboration diagram in model.Diagrams)
            {
                List<GraphicalElementBase> elements = BPMN20ModelUtil.GetElements(diagram, true);
                foreach (GraphicalElementBase item in elements)
                {
                    List<ResourceRole> resourceRoles = BPMN20ModelUtil.GetResourceRoles(item);

                    if (resourceRoles == null || resourceRoles.Count < 1)
                    {
                        continue;
                    }

                    // Roles to remove are gathered first and removed afterwards, because a list
                    // cannot be changed while it is being enumerated.
                    List<ResourceRole> eliminatedRes = new List<ResourceRole>();
                    foreach (ResourceRole resource in resourceRoles)
                    {
                        string resourceBpmnId = BPMN20ModelUtil.GetResourceBpmnId(resource);
                        // Roles without a resolvable BpmnId are never removed.
                        if (!string.IsNullOrEmpty(resourceBpmnId))
                        {
                            bool existResource = resourceToRemove.Exists(res => res.BpmnId.CompareTo(resourceBpmnId) == 0);
                            if (existResource)
                            {
                                eliminatedRes.Add(resource);
                            }
                        }
                    }

                    //Eliminate reference in the model resource roles
                    foreach (ResourceRole item2 in eliminatedRes)
                    {
                        resourceRoles.Remove(item2);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the element reference resources.
        /// </summary>
        /// <param name="scenario">The scenario.</param>
        /// <param name="resourcesRemoved">The resources removed list.</param>
        private void RemoveElementRefResources(Scenario scenario, List<Resource> resourcesRemoved)
        {
            // The list is rebuilt rather than edited in place, which keeps enumeration and removal
            // separate. Parameters are kept unless their ElementRef equals a removed BpmnId
            // exactly.
            List<ElementParameters> elParameters = new List<ElementParameters>();
            foreach (ElementParameters elementParametersItem in scenario.ElementParameters)
            {
                Resource resource = resourcesRemoved.Find(resourceRemoved => resourceRemoved.BpmnId.Equals(elementParametersItem.ElementRef));
                if (resource == null)
                {
                    elParameters.Add(elementParametersItem);
                }
            }

            scenario.ElementParameters = elParameters;
        }

        /// <summary>
        /// Removes the resources in expression parameters.
        /// </summary>
        /// <param name="scenario">The scenario.</param>
        /// <param name="resourcesRemoved">The resources removed.</param>
        private void RemoveResourcesInExpressionParameters(Scenario scenario, List<Resource> resourcesRemoved)
        {
            foreach (ElementParameters elementParameters in scenario.ElementParameters)
            {
                if (elementParameters.ResourceParameters != null && elementParameters.ResourceParameters.Selection != null
                   && elementParameters.ResourceParameters.Selection.Items != null && elementParameters.ResourceParameters.Selection.Items.Count > 0)
                {
                    // Only expression-typed items are considered; other parameter value types in
                    // the selection are left as they are.
                    List<ExpressionParameter> expresions =
                        elementParameters.ResourceParameters.Selection.Items.FindAll(
                            expression => expression.ParameterValueType == ParameterValueType.Expression).
                        ConvertAll<ExpressionParameter>(parameterValue => parameterValue as ExpressionParameter);

                    foreach (Resource resource in resourcesRemoved)
                    {
                        foreach (ExpressionParameter expression in expresions)
                        {
                            // Matching is by the quoted BpmnId, so an id that merely contains the
                            // removed resource's BpmnId does not trigger evaluation.
                            if (expression.Value.Contains("\"" + resource.BpmnId + "\""))
                            {
                                expression.Value = EvaluateExpression(expression.Value, resource.BpmnId);
                                // An empty result means the selection no longer names any
                                // resource, so the whole Selection is cleared. Expressions already
                                // taken into the local list are still visited afterwards.
                                if (expression.Value == string.Empty)
                                {
                                    elementParameters.ResourceParameters.Selection = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Evaluates an expression parameter.
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="resourceBpmnId"></param>
        /// <returns></returns>
        private string EvaluateExpression(string expression, string resourceBpmnId)
        {
            // The first six characters are kept as an opaque prefix and put back unchanged, so the
            // value must be at least six characters long or Substring throws.
            string ope = expression.Substring(0, 6);
            expression = expression.Substring(ope.Length);
            int startSel = expression.IndexOf("(");
            int endSel = expression.LastIndexOf(")");

            // With no parentheses the expression cannot be parsed, and an empty result makes the
            // caller drop the whole selection.
            if (startSel == -1 || endSel == -1)
            {
                return string.Empty;
            }

            string resourcesName = expression.Substring(0, startSel + 1).Trim();
            // param runs from just after the first "(" through the last ")" inclusive, so the
            // closing parenthesis survives the rebuild at the end.
            string param = expression.Substring(startSel + 1, endSel - startSel);

            int startSel2 = param.IndexOf("[");
            int endSel2 = param.LastIndexOf("]");

            // This only returns when both brackets are missing; one bracket alone falls through.
            if (startSel2 == -1 && endSel2 == -1)
            {
                return string.Empty;
            }

            // A list without a comma holds at most one resource, which is the one being removed,
            // so an empty result is returned instead of an empty list.
            if (param.Contains(","))
            {
                string[] resources = param.Substring(startSel2 + 1, endSel2 - startSel2 - 1).Split(',');
                string resourceName = "\"" + resourceBpmnId + "\"";
                int index = param.IndexOf(resourceName);
                if (index == -1)
                {
                    return ope + expression;
                }
                //if is the last resource in the list
                if (resources[resources.Length - 1].Trim() == resourceName)
                {
                    param = param.Remove(index - 1, resourceName.Length + 1);
                }
                else
                {
                    param = param.Remove(index, resourceName.Length + 1);
                }
            }
            else
            {
                return string.Empty;
            }

            return ope + resourcesName + param;
        }

        /// <summary>
        /// Gets the resources.
        /// </summary>
        /// <param name="resources">The resources.</param>
        private List<string> GetResources(string resources)
        {
            // Entries are returned as split, without trimming, so spaces after commas stay in the
            // names.
            List<string> result = new List<string>();
            foreach (string resource in resources.Split(','))
            {
                result.Add(resource);
            }

            return result;
        }

        /// <summary>
        /// Updates the resources roles in model.
        /// </summary>
        /// <param name="diagramModel">The diagram model.</param>
        /// <param name="oldBpmnId">The old BPMN id.</param>
        /// <param name="newBpmnId">The new BPMN id.</param>
        private void UpdateResourcesRolesInModel(DiagramModel diagramModel, string oldBpmnId, string newBpmnId)
        {
            foreach (Collaboration diagram in diagramModel.Diagrams)
            {
                // Only Activity elements carry the resource roles that are renamed here; other
                // element types are ignored.
                List<GraphicalElementBase> elements = BPMN20ModelUtil.GetElements(diagram);
                if (elements != null && elements.Count > 0)
                {
                    List<Activity> activities = elements.FindAll(
                    element => (element as Activity) != null).
                    ConvertAll<Activity>(activity => activity as Activity);

                    foreach (Activity activity in activities)
                    {
                        // Only roles whose first item is an XmlQualifiedName are considered, and
                        // the old id must equal its Name.
                        List<ResourceRole> resourcesRoles = activity.ResourceRoles.FindAll(
                        resourceRole => resourceRole.Items != null && resourceRole.Items.Length > 0
                            && resourceRole.Items[0] is XmlQualifiedName
                            && ((XmlQualifiedName)resourceRole.Items[0]).Name.Equals(oldBpmnId));

                        foreach (ResourceRole resourceRole in resourcesRoles)
                        {
                            // The whole qualified name is replaced with one built from the new id
                            // alone, so a namespace on the old name is not carried over.
                            resourceRole.Items[0] = new XmlQualifiedName(newBpmnId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the element reference parameters.
        /// </summary>
        /// <param name="elementParameters">The element parameters.</param>
        /// <param name="oldBpmnId">The old bpmn id.</param>
        /// <param name="newBpmnId">The new bpmn id.</param>
        private void UpdateElementRefParameters(List<ElementParameters> elementParameters, string oldBpmnId, string newBpmnId)
        {
            foreach (ElementParameters elementParameterItem in elementParameters)
            {
                // Only an ElementRef equal to the old id is rewritten; a longer ElementRef that
                // merely contains it is left as it is.
                if (oldBpmnId.Equals(elementParameterItem.ElementRef))
                {
                    elementParameterItem.ElementRef = elementParameterItem.ElementRef.Replace(oldBpmnId, newBpmnId);
                }
            }
        }

        /// <summary>
        /// Updates the expression parameters.
        /// </summary>
        /// <param name="elementParameters">The element parameters.</param>
        /// <param name="oldBpmnId">The old bpmn id.</param>
        /// <param name="newBpmnId">The new bpmn id.</param>
        private void UpdateExpressionParameters(List<ElementParameters> elementParameters, string oldBpmnId, string newBpmnId)
        {
            List<ExpressionParameter> expressions = GetExpressionParameters(elementParameters);

            foreach (ExpressionParameter expression in expressions)
            {
                if (expression.Value.Contains("\"" + oldBpmnId + "\""))
                {
                    // Every quoted occurrence of the old id in the expression text is replaced.
                    expression.Value = expression.Value.Replace("\"" + oldBpmnId + "\"", "\"" + newBpmnId + "\"");
                }
            }
        }

        /// <summary>
        /// Gets the expression parameters.
        /// </summary>
        /// <param name="elementParameters">The element parameters.</param>
        private List<ExpressionParameter> GetExpressionParameters(List<ElementParameters> elementParameters)
        {
            List<ExpressionParameter> expressions = new List<ExpressionParameter>();
            foreach (ElementParameters elementParameters2 in elementParameters)
            {
                // Parameters without a non-empty selection contribute nothing, and the result may
                // be empty.
                if (elementParameters2.ResourceParameters != null && elementParameters2.ResourceParameters.Selection != null
                    && elementParameters2.ResourceParameters.Selection.Items != null && elementParameters2.ResourceParameters.Selection.Items.Count > 0)
                {
                    List<ExpressionParameter> expressions2 =
                        elementParameters2.ResourceParameters.Selection.Items.FindAll(
                            expression => expression.ParameterValueType == ParameterValueType.Expression).
                        ConvertAll<ExpressionParameter>(parameterValue => parameterValue as ExpressionParameter);
                    if (expressions2.Count > 0)
                    {
                        expressions.AddRange(expressions2);
                    }
                }
            }

            return expressions;
        }

        /// <summary>
        /// Gets the scenarios that belongs to the model.
        /// </summary>
        /// <param name="model">The model.</param>
        private List<Scenario> GetScenarios(DiagramModel model)
        {
            List<Scenario> scenarios = new List<Scenario>();
            foreach (Collaboration diagram in model.Diagrams)
            {
                // Diagrams without BPSim data or scenarios are skipped, so the result is empty
                // when no diagram has simulation data.
                if (diagram.BPSimData != null && diagram.BPSimData.Scenarios != null)
                {
                    scenarios.AddRange(diagram.BPSimData.Scenarios);
                }
            }

            return scenarios;
        }
        #endregion
    }
}
