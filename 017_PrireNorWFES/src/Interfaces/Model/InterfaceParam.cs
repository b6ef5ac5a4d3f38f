/*
 * Describes JSON-bound interface parameters and the error checks attached to them. InterfaceParam
 * carries a name, type, XPaths and a constant value, plus a list of InterfaceParamError rules.
 * Each rule names an XPath to check, an operator and a value, an action, and an optional
 * transition reference. Direction and action arrive as strings and are parsed into enums, with a
 * default used when parsing fails.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prirenor.BusinessEntities.Processes;
using PrireNor.Defs;

namespace PrireNor.WFES.Interfaces.Model
{
    /// <summary>
    /// Describes an interface param. It can be an In or an Out
    /// </summary>
    public class InterfaceParam
    {
        /// <summary>
        /// Initializes a new instance of the InterfaceParam class.
        /// </summary>
        public InterfaceParam()
	    {
            // A parameter built in code or read without an "error" key therefore has no rules
            // rather than a null list.
            this.Error = new List<InterfaceParamError>();
	    }

        [JsonProperty("outputxpath")]
        public JsonXpath OutputXPath { get; set; }

        [JsonProperty("constantvalue")]
        public string ConstantValue { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("Xsd")]
        public string Xsd { get; set; }

        [JsonProperty("xsl")]
        public string Xsl { get; set; }

        [JsonProperty("xpath")]
        public string XPath { get; set; }

        [JsonProperty("catalogXPath")]
        public JsonXpath CatalogXPath { get; set; }

        [JsonIgnore]
        public EInterfaceParamDirection Direction { get; set; }

        /// <summary>
        /// Missing or unrecognized direction text becomes Output instead of raising an error;
        /// matching ignores case.
        /// </summary>
        [JsonProperty("direction")]
        private string DirectionString
        {
            get
            {
                return this.Direction.ToString();
            }
            set
            {
                EInterfaceParamDirection direction;

                this.Direction = System.Enum.TryParse(value, true, out direction) ? direction : EInterfaceParamDirection.Output;
            }
        }

        [JsonProperty("error")]
        public List<InterfaceParamError> Error { get; set; }

        /// <summary>
        /// This is a shallow copy: the members that are objects are shared with this instance.
        /// </summary>
        public InterfaceParam Clone()
        {
            return (InterfaceParam)this.MemberwiseClone();
        }
    }

    public class InterfaceParamError
    {
        [JsonProperty("xpathtocheck")]
        public string Xpathtocheck { get; set; }

        [JsonProperty("xpathtodisplay")]
        public string Xpathtodisplay { get; set; }

        /// <summary>
        /// Operator is bound directly, without the string fallback used for Action, so text that
        /// matches no EInterfaceOperator member fails deserialization.
        /// </summary>
        [JsonProperty("operator")]
        public EInterfaceOperator Operator { get; set; }

        [JsonProperty("valuetocheck")]
        public string Valuetocheck { get; set; }

        [JsonIgnore]
        public EInterfaceAction Action { get; set; }

        /// <summary>
        /// Unknown or missing action text becomes ThrowEx, the same default that InterfaceInstance
        /// uses.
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

        /// <summary>
        /// Transition is not part of the JSON; only TransitionRef is.
        /// </summary>
        [JsonIgnore]
        public Guid? Transition { get; set; }

        [JsonProperty("transition")]
        public JsonObjectRef TransitionRef { get; set; }

        public InterfaceParamError Clone()
        {
            // Each property is copied into a new object. Setting ActionString re-parses Action's
            // own name, so Action ends up unchanged. TransitionRef remains the same object in both
            // copies.
            return new InterfaceParamError()
            {
                Action = this.Action,
                ActionString = this.ActionString,
                Operator = this.Operator,
                Transition = this.Transition,
                TransitionRef = this.TransitionRef,
                Valuetocheck = this.Valuetocheck,
                Xpathtocheck = this.Xpathtocheck,
                Xpathtodisplay = this.Xpathtodisplay
            };
        }
    }
}
