/*
 * Pairs a GUID with a name and serializes them as "guid" and "name".
 */
using System;
using Newtonsoft.Json;

#pragma warning disable 1591

namespace PrireNor.Web.Interfaces.CaseResources.Model
{
    public class FileItem
    {
        [JsonProperty("guid")]
        public Guid Guid { get; set; }

        [JsonProperty("name")]
        public String Name { get; set; }
    }
}
