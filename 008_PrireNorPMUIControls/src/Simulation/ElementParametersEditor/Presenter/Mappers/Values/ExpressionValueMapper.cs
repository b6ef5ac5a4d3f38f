/*
 * Converts between the editor's ExpressionValue, which lists resources with a selected flag and a
 * quantity, and the model's ExpressionParameter, whose Value is a text expression prefixed with
 * "bpsim:". GetModelValue writes one of three forms: a single getResource call, several
 * getResource calls joined by " | ", or an orResource call wrapping them. GetViewValue reads that
 * text back, taking the function name from before the first parenthesis. On the read path,
 * GetResources creates an entry for every known resource definition. It then splits the text into
 * getResource argument pairs, parses each through GetViewValueForGetResourceFunction and marks the
 * matching entries as selected.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers.Values
{
    /// <summary>
    /// The mapper has no fields besides the prefix constant, so one shared instance serves every
    /// call.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ExpressionValueMapper : IExpressionValueMapper
    {
        private const string BPSimPrefix = "bpsim:";

        /// <summary>
        /// Returns null when no function is chosen, when the function is neither of the two handled
        /// names, or when no resource is selected.
        /// </summary>
        public ParameterValue GetModelValue(ExpressionValue viewValue)
        {
            if (string.IsNullOrEmpty(viewValue.FunctionName))
            {
                return null;
            }

            string expressionValue = null;
            List<ResourceValue> resourcesSelected = null;
            switch (viewValue.FunctionName)
            {
                case "getResource":
                    resourcesSelected = viewValue.MultipleResources.FindAll(r => r.Selected);
                    if (resourcesSelected != null && resourcesSelected.Count > 0)
                    {
                        if (resourcesSelected.Count == 1)
                        {
                            // One selected resource with BpmnId R1 and Quantity 2 gives
                            // bpsim:getResource("R1",2).
                            expressionValue = string.Format("{0}{1}(\"{2}\",{3})", ExpressionValueMapper.BPSimPrefix, "getResource", resourcesSelected[0].BpmnId, resourcesSelected[0].Quantity);
                        }
                        else
                        {
                            // Two selected resources, R1 with 2 and R2 with 3, give
                            // bpsim:getResource("R1",2) | getResource("R2",3), with the prefix
                            // written only once.
                            expressionValue = string.Format("{0}{1}", ExpressionValueMapper.BPSimPrefix, string.Join<string>(" | ", resourcesSelected.ConvertAll<string>(r => string.Format("{0}(\"{1}\",{2})", "getResource", r.BpmnId, r.Quantity))));
                        }
                    }

                    break;
                case "orResource":
                    if (viewValue.MultipleResources != null && viewValue.MultipleResources.Count > 0)
                    {
                        resourcesSelected = viewValue.MultipleResources.FindAll(r => r.Selected);
                        if (resourcesSelected != null && resourcesSelected.Count > 0)
                        {
                            if (resourcesSelected.Count == 1)
                            {
                                // A single selection under orResource is written as a plain
                                // getResource call, so reading it back yields the getResource
                                // function name.
                                expressionValue = string.Format("{0}{1}(\"{2}\",{3})", ExpressionValueMapper.BPSimPrefix, "getResource", resourcesSelected[0].BpmnId, resourcesSelected[0].Quantity);
                            }
                            else
                            {
                                // Several selections become
                                // bpsim:orResource(getResource("R1",2),getResource("R2",3)).
                                expressionValue = string.Format("{0}{1}({2})", ExpressionValueMapper.BPSimPrefix, "orResource", string.Join(",", resourcesSelected.ConvertAll<string>(r => string.Format("{0}(\"{1}\",{2})", "getResource", r.BpmnId, r.Quantity))));
                            }
                        }
                    }

                    break;
                default:

                    break;
            }

            if (expressionValue != null)
            {
                return new ExpressionParameter
                {
                    Value = expressionValue,
                };
            }

            return null;
        }

        public ExpressionValue GetViewValue(ParameterValue parameterValue, List<ResourceDefinition> resourcesNames)
        {
            // Any other parameter type, including null, raises ArgumentException, whereas text
            // without the prefix or without parentheses gives null.
            if (!(parameterValue is ExpressionParameter))
            {
                throw new ArgumentException();
            }

            string expressionParameter = ((ExpressionParameter)parameterValue).Value;
            if (string.IsNullOrEmpty(expressionParameter) || !expressionParameter.StartsWith(ExpressionValueMapper.BPSimPrefix))
            {
                return null;
            }

            expressionParameter = expressionParameter.Substring(ExpressionValueMapper.BPSimPrefix.Length);

            // Using the first opening and the last closing parenthesis bounds the outer call, so
            // nested getResource calls inside orResource stay within the argument text.
            int index1 = expressionParameter.IndexOf("(");
            int index2 = expressionParameter.LastIndexOf(")");

            if (index1 == -1 || index2 == -1)
            {
                return null;
            }

            string functionName = expressionParameter.Substring(0, index1).Trim();

            switch (functionName)
            {
                case "getResource":
                    // The whole text, function name included, goes to GetResources, which splits
                    // on getResource( itself; this also reads the " | " joined form, whose leading
                    // function name is getResource.
                    var expressionValue = new ExpressionValue
                    {
                        FunctionName = "getResource",
                        SingleResource = null,
                        MultipleResources = GetResources(expressionParameter, resourcesNames)
                    };

                    return expressionValue;
                case "orResource":
                    // Only the text between the outer parentheses is passed on.
                    var parameters = expressionParameter.Substring(index1 + 1, index2 - index1 - 1);
                    return GetViewValueForOrResourceFunction(parameters, resourcesNames);
                default:
                    return null;
            }
        }

        private ExpressionValue GetViewValueForGetResourceFunction(string parameters)
        {
            // Expects exactly an identifier and a quantity, such as "R1",2; any other number of
            // comma-separated parts gives null.
            var parametersArray = parameters.Split(',');

            if (parametersArray.Length != 2)
            {
                return null;
            }

            // Get the BPMN identifier without double quotes
            var bpmnIdentifier = this.GetStringWithoutDoubleQuotes(parametersArray[0]);

            // A negative quantity makes this return null, so GetResources ignores that entry.
            int quantity = -1;
            int.TryParse(parametersArray[1], out quantity);

            if (quantity < 0)
            {
                return null;
            }

            var expressionValue = new ExpressionValue
            {
                FunctionName = "getResource",
                SingleResource = new ResourceValue()
                {
                    BpmnId = bpmnIdentifier,
                    Quantity = quantity
                },
                MultipleResources = new List<ResourceValue>(),
            };

            return expressionValue;
        }

        private ExpressionValue GetViewValueForOrResourceFunction(string parameters, List<ResourceDefinition> resourcesNames)
        {
            // We get the starting and ending indexes of parameters, setting the indexes to get the string between [ and ]
            parameters = parameters.Replace("[", "");
            parameters = parameters.Replace("]", "");
            // After the square brackets are removed, the substring skips the first character of
            // what remains and keeps the rest to the end.
            int indexStartParameters = 0;
            int indexEndParameters = parameters.Length;

            // Getting all the parameters
            string parametersBetweenBrackets = parameters.Substring(indexStartParameters + 1, indexEndParameters - indexStartParameters - 1);

            var expressionValue = new ExpressionValue
            {
                FunctionName = "orResource",
                SingleResource = null,
                MultipleResources = this.GetResources(parametersBetweenBrackets, resourcesNames)
            };

            return expressionValue;
        }

        private string GetStringWithoutDoubleQuotes(string p)
        {
            // Returns the text between the first and last double quote, so "R1" becomes R1, and
            // returns null when there is no quote.
            int index1 = p.IndexOf("\"");
            int index2 = p.LastIndexOf("\"");

            if (index1 == -1 || index2 == -1)
            {
                return null;
            }

            return p.Substring(index1 + 1, index2 - index1 - 1);
        }

        private List<ResourceValue> GetResources(string resources, List<ResourceDefinition> resourcesNames)
        {
            var list = new List<ResourceValue>();

            // Each known resource definition gets one unselected entry first, so the result lists
            // every resource in the definitions' order, not the expression's order.
            foreach (var resourceDef in resourcesNames)
            {
                list.Add(new ResourceValue
                {
                    BpmnId = resourceDef.BpmnId,
                });
            }

            // Splitting on both getResource( and ) leaves the argument pairs plus the separators
            // between calls, for example "R1",2 then " | " then "R2",3.
            var splittedValues = resources.Split(new string[] { "getResource(", ")" }, StringSplitOptions.RemoveEmptyEntries).ToList();

            // Removing commas
            splittedValues.RemoveAll(p => p.Equals(", "));
            // The separators written by GetModelValue are dropped, so only argument pairs reach
            // the parser.
            splittedValues.RemoveAll(p => p.Equals(","));
            splittedValues.RemoveAll(p => p.Equals(" | "));

            foreach (var splittedValue in splittedValues)
            {
                var expressionValue = new ExpressionValue();
                expressionValue = this.GetViewValueForGetResourceFunction(splittedValue);
                if (expressionValue != null)
                {
                    var resourceValue = list.Find(r => r.BpmnId.Equals(expressionValue.SingleResource.BpmnId));
                    // Identifiers absent from the definitions are dropped; if an identifier
                    // appears twice, the later quantity wins.
                    if (resourceValue != null)
                    {
                        resourceValue.Quantity = expressionValue.SingleResource.Quantity;
                        resourceValue.Selected = true;
                    }
                }
            }

            return list;
        }
    }
}
