/*
 * Maps one interface instance to and from JSON using Newtonsoft attributes. Scalar settings bind
 * by their JSON key. Linked objects such as the interface, the mappings and the transition travel
 * only as JsonObjectRef references; their object-typed counterparts are marked JsonIgnore, so they
 * stay null after deserialization until code sets them. Enum settings pass through private string
 * properties that parse case-insensitively and fall back to a fixed default instead of failing on
 * an unknown value.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prirenor.BusinessEntities.Processes;
using PrireNor.WFES.Interfaces.Model;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.MappingComponent.Model;

namespace PrireNor.WFES.Interfaces.Model
{
    /// <summary>
    /// Represents the Interface type that will be imported to Prirenor
    /// </summary>
    public class InterfaceInstance
    {
        #region Properties

        [JsonProperty("displayname")]
        public string Displayname { get; set; }

        [JsonIgnore]
        public Interface Interface { get; set; }

        /// <summary>
        /// Only a reference of the form {"baref":{"ref":guid}} is carried here; the Interface
        /// object above is neither written nor read.
        /// </summary>
        [JsonProperty("interface")]
        public JsonObjectRef InterfaceRef { get; set; }

        [JsonProperty("restserviceurl")]
        public string Restserviceurl { get; set; }

        [JsonProperty("method")]
        public string Method { get; set; }

        [JsonProperty("restmethod")]
        public string Restmethod { get; set; }


        [JsonProperty("serviceparams")]
        public List<InterfaceParam> Serviceparams { get; set; }

        [JsonProperty("inputmapping")]
        public JsonObjectRef InputMappingRef { get; set; }

        [JsonProperty("outputmapping")]
        public JsonObjectRef OutputMappingRef { get; set; }

        [JsonProperty("queryparamsmapping")]
        public JsonObjectRef QueryParamsMappingRef { get; set; }

        /// <summary>
        /// The mapping strings and mapping versions are never part of the JSON; only the three
        /// reference properties above are.
        /// </summary>
        [JsonIgnore]
        public String InputMapping { get; set; }

        [JsonIgnore]
        public MappingVersion InputMappingVersion { get; set; }

        [JsonIgnore]
        public String OutputMapping { get; set; }

        [JsonIgnore]
        public String QueryParamsMapping { get; set; }

        [JsonIgnore]
        public MappingVersion OutputMappingVersion { get; set; }

        [JsonIgnore]
        public EInterfaceAction Action { get; set; }

        /// <summary>
        /// Newtonsoft uses this private property because of its JsonProperty attribute. When
        /// reading, text that TryParse rejects, such as a misspelled name or null, becomes ThrowEx,
        /// and matching ignores case, so "throwex" also works. When writing, the enum member name
        /// is emitted.
        /// </summary>
        [JsonProperty("action")]
        private string ActionString
        {
            get
            {
                return this.Action.ToString();
            }
            set
            {
                EInterfaceAction action;

                this.Action = (System.Enum.TryParse(value, true, out action)) ? action : EInterfaceAction.ThrowEx;
            }
        }

        [JsonProperty("inputparamsdefinition")]
        public ServiceParamsDefinition InputParamsDefinition { get; set; }

        /// <summary>
        /// Because this is a bool, a missing key reads as false.
        /// </summary>
        [JsonProperty("isInterfaceV1")]
        public bool IsInterfaceV1 { get; set; }

        [JsonProperty("outputparamsdefinition")]
        public ServiceParamsDefinition OutputParamsDefinition { get; set; }

        [JsonIgnore]
        public Transition Transition { get; set; }

        [JsonProperty("transition")]
        public JsonObjectRef TransitionRef { get; set; }

        [JsonIgnore]
        public SoapVersion SoapVersion { get; set; }

        /// <summary>
        /// Follows the same pattern as ActionString, except that unrecognized text becomes
        /// NotSpecified.
        /// </summary>
        [JsonProperty("soapversion")]
        private string SoapVersionString
        {
            get
            {
                return this.SoapVersion.ToString();
            }
            set
            {
                SoapVersion soapVersion;

                this.SoapVersion = System.Enum.TryParse(value, true, out soapVersion) ? soapVersion : SoapVersion.NotSpecified;
            }
        }

        [JsonProperty("portname")]
        public string PortName { get; set; }

        [JsonProperty("portendpoint")]
        public string PortEndpoint { get; set; }
        #endregion Properties

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the InterfaceInstance class.
        /// </summary>
        public InterfaceInstance()
        {
            // With this list in place, an instance built in code or read without the key has an
            // empty list rather than null. By default Newtonsoft adds deserialized items into this
            // existing list.
            this.Serviceparams = new List<InterfaceParam>();
        }

        #endregion

        /// <summary>
        /// This is a shallow copy: the members that are objects, such as Serviceparams and
        /// Interface, are shared with this instance.
        /// </summary>
        public InterfaceInstance Clone()
        {
            return (InterfaceInstance)this.MemberwiseClone();
        }
    }
}
