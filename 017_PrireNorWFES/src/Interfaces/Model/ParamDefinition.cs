/*
 * Describes a tree of service parameter definitions, each with a name, namespace, type and child
 * definitions. ServiceParamsDefinition wraps the top-level list under the "paramsdefinition" key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PrireNor.WFES.Interfaces.Model
{
    public class ParamDefinition
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("namespace")]
        public string Namespace { get; set; }
        [JsonIgnore]
        public ParamDefinitionType ParamType { get; set; }
        /// <summary>
        /// Unlike the private string wrappers in the other model classes, this one is public, so
        /// code can also read and set the type as text. Unmatched text gives None.
        /// </summary>
        [JsonProperty("paramtype")]
        public string JsonParamType
        {
            get
            {
                return this.ParamType.ToString();
            }
            set
            {
                ParamDefinitionType result;
                this.ParamType = System.Enum.TryParse(value, true, out result) ? result : ParamDefinitionType.None;
            }
        }
        /// <summary>
        /// Childs is left null when its key is absent, so a leaf may have null rather than an empty
        /// list.
        /// </summary>
        [JsonProperty("childs")]
        public List<ParamDefinition> Childs { get; set; }
    }

    public class ServiceParamsDefinition
    {
        [JsonProperty("paramsdefinition")]
        public List<ParamDefinition> ParamsDefinition { get; set; }
    }
}
