/*
 * Names a plan template by Id, Name and Description, and only these three properties reach JSON.
 */
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Rest.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;

namespace PrireNor.Web.Interfaces.Plans.Model
{
    public class PlanTemplate
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Plan, IdTask and IsContextualized are JsonIgnore, so they exist only in memory and are
        /// lost on a JSON round trip.
        /// </summary>
        [JsonIgnore]
        public Model.Plan Plan { get; set; }
        [JsonIgnore]
        public Guid? IdTask { get; set; }
        [JsonIgnore]
        public bool IsContextualized { get; set; }
    }
}
