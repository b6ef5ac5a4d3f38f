/*
 * Presents a ProcessShortcut through read-only pass-through properties. Of these, only DisplayName
 * is serialized to JSON, together with the settable Classification and Data.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Entities.Shortcuts;
using Newtonsoft.Json;
using System;

#pragma warning disable 1591

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class ProcessShortcutVO
    {
        [JsonIgnore]
        private ProcessShortcut ShortcutBase;

        public string DisplayName
        {
            get { return ShortcutBase.DisplayName; }
        }

        [JsonIgnore]
        public bool Enable
        {
            get { return ShortcutBase.Enable; }
        }

        [JsonIgnore]
        public string Image
        {
            get { return ShortcutBase.Image; }
        }

        [JsonIgnore]
        public Guid Process
        {
            get { return ShortcutBase.Process; }
        }

        public ShortcutsClassificationVO Classification { get; set; }

        [JsonIgnore]
        public Guid? Condition
        {
            get { return ShortcutBase.Condition; }
        }

        [JsonIgnore]
        public Objects Type
        {
            // Always returns ProcessShortcut, whatever the wrapped shortcut holds.
            get { return Objects.ProcessShortcut; }
        }

        /// <summary>
        /// Left out of the JSON when null.
        /// </summary>
        [JsonProperty(PropertyName = "data", NullValueHandling = NullValueHandling.Ignore)]
        public ActionDataVO Data
        {
            get; set;
        }

        public ProcessShortcutVO(ProcessShortcut shortcut)
        {
            ShortcutBase = shortcut;
        }
    }
}
