/*
 * Describes an expression parameter value as a function name with a list of resources and a
 * separate single resource; the two mapped properties use camel-case JSON names and are dropped
 * when null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values
{
    public class ExpressionValue
    {
        public const string GetResourceFunctionName = "getResource";
        public const string GetResourceByRolesFunctionName = "getResourceByRoles";
        public const string OrResourceFunctionName = "orResource";

        [JsonProperty(PropertyName = "functionName", NullValueHandling = NullValueHandling.Ignore)]
        public string FunctionName { get; set; }

        [JsonProperty(PropertyName = "multipleResources", NullValueHandling = NullValueHandling.Ignore)]
        public List<ResourceValue> MultipleResources { get; set; }

        /// <summary>
        /// With no JsonProperty attribute, Newtonsoft serializes this under its own name
        /// "SingleResource" and writes it even when null.
        /// </summary>
        public ResourceValue SingleResource { get; set; }
    }
}
