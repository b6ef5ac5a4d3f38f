/*
 * Filters scenario element parameters, keeping each entry that carries at least one of six
 * parameter groups and dropping entries where all six are null. The result is a new list in the
 * input's order, and the input list is not modified. The class holds no fields, so the single
 * shared instance implied by its Singleton lifetime scope keeps no state between calls.
 */
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.BusinessLogic.Util.BPSim
{
    [DefaultInterfaceImplementation(LifetimeScope =
        LifetimeScopeType.Singleton)]
    internal class NullElementParametersVerifier : INullElementParametersVerifier
    {
        public List<ElementParameters> RemoveNullElementParameters(List<ElementParameters> scenarioElementParameters)
        {
            List<ElementParameters> filteredScenarioElementParameters = new List<ElementParameters>();
            // A null list throws NullReferenceException here, and a null entry throws at the
            // property reads below.
            foreach (ElementParameters elementParameter in scenarioElementParameters)
            {
                // The non-short-circuit | evaluates all six null checks, but the outcome equals
                // ||: one non-null group is enough to keep the entry.
                if (elementParameter.ControlParameters != null | elementParameter.CostParameters != null
                    | elementParameter.PriorityParameters != null | elementParameter.InstanceParameters != null
                    | elementParameter.ResourceParameters != null | elementParameter.TimeParameters != null)
                {
                    filteredScenarioElementParameters.Add(elementParameter);
                }
            }

            return filteredScenarioElementParameters;
        }
    }
}
