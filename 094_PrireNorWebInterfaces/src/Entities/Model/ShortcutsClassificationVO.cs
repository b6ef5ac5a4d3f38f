/*
 * Exposes a ShortcutsClassification's display name for JSON.
 */
using Prirenor.Metadata.Entities.Shortcuts;
using Newtonsoft.Json;

#pragma warning disable 1591

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class ShortcutsClassificationVO
    {
        [JsonIgnore]
        private ShortcutsClassification ClassificationBase;

        public string DisplayName
        {
            get { return ClassificationBase.DisplayName; }
            // The setter discards its value, so assignments, including deserialization, leave the
            // name unchanged.
            set { }
        }

        public ShortcutsClassificationVO(ShortcutsClassification classification)
        {
            ClassificationBase = classification;
        }
    }
}
