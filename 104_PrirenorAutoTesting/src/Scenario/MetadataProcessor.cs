/*
 * Loads the action definitions once per instance from an embedded UTF-8 JSON resource and
 * deserializes them into a list of ActionModel. GetAction then does a linear, case-sensitive
 * search by name and returns the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prirenor.AutoTesting.Resources;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.AutoTesting.Scenario
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class MetadataProcessor : IMetadataProcessor
    {
        private readonly List<ActionModel> _metadata;

        public MetadataProcessor()
        {
            var metadata = JArray.Parse(Encoding.UTF8.GetString(Resources.Resources.ActionsMetadata));
            _metadata = JsonConvert.DeserializeObject<List<ActionModel>>(metadata.ToString());
        }

        public ActionModel GetAction(string action)
        {
            // If several entries share a name, the first one in the resource wins.
            var actionModel = _metadata.FirstOrDefault(a => a.Name == action);
            if (actionModel == null)
            {
                // The action name is passed as the exception's parameter name, not as part of the
                // message.
                throw new ArgumentException("Undefined action", action);
            }

            return actionModel;
        }
    }
}
