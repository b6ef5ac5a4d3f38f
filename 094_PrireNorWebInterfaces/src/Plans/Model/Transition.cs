/*
 * Pairs the guids of a from-activity and a to-activity; under default Newtonsoft naming the
 * lower-case property names become the JSON keys.
 */
using PrireNor.Web.Interfaces.Rest.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;

namespace PrireNor.Web.Interfaces.Plans.Model
{
    public class Transition
    {
        public Guid idActivityFrom { get; set; }
        public Guid idActivityTo { get; set; }
    }
}
