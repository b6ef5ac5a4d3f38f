/*
 * Keeps the model items a user left open, starting with an empty list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities
{
    /// <summary>
    /// The user's preferences for a model: the items left open.
    /// </summary>
    [XmlRoot(ElementName = "ModelUserPreferences")]
    public class ModelUserPreferences
    {
        public ModelUserPreferences()
        {
            OpenedItems = new List<ModelItem>();
        }

        public List<ModelItem> OpenedItems { get; set; }

        public void CopyFrom(ModelUserPreferences preferences)
        {
            // Clears first, so a null argument leaves the list empty; the items are shared with
            // the source, not cloned.
            OpenedItems.Clear();
            if (preferences != null)
            {
                OpenedItems.AddRange(preferences.OpenedItems);
            }
        }
    }
}
