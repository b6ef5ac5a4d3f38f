/*
 * Describes an entity for clients: its guid and names, optional display, add and edit form ids,
 * and four permission flags.
 */
using Newtonsoft.Json;
using System;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class EntityInfoVo
    {
        public Guid Guid { get; set; }
        public string DisplayName { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The form ids are left out of the JSON when null, while the permission flags are always
        /// written, even when false.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid? IdDisplayForm { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid? IdAddForm { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid? IdEditForm { get; set; }
        public bool AllowViewData { get; set; }
        public bool AllowAdd { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
    }
}
