/*
 * Records a transition between two activity guids within a plan, identified by its own Id, with no
 * behavior beyond its properties.
 */
using PrireNor.Web.Interfaces.Rest.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;

namespace PrireNor.Web.Interfaces.Plans.Model
{
    public class ActivityTransition
    {
        public Guid Id { get; set; }
        public Guid IdPlan { get; set; }
        public Guid IdActivityFrom { get; set; }

        public Guid IdActivityTo { get; set; }
    }
}
