/*
 * Stores one task event's JSON configuration: display name, event type written as its enum name,
 * policies and four lists of catalog references. Each reference list is a private field serialized
 * under its own key, such as "rulesRef", as objects shaped like {"baref":{"ref":guid}}. A matching
 * public List<Guid> property, ignored by JSON, translates between plain GUIDs and that wrapper.
 * The getters return copies, so changes reach the stored references only when a whole list is
 * assigned through a setter.
 */
namespace Prirenor.MD.BusinessEntities.ActionEvents
{
    using System;
    using System.Collections.Generic;
    using Prirenor.MD.BusinessEntities.Catalog;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// The event task class
    /// </summary>
    [Serializable]
    public class EventTask
    {
        /// <summary>
        /// Rules identifications
        /// </summary>
        [JsonProperty("rulesRef")]
        private List<CatalogReference> rulesReferences;

        /// <summary>
        /// Interfaces instances identifications
        /// </summary>
        [JsonProperty("interfacesInstancesRef")]
        private List<CatalogReference> interfacesInstancesReferences;

        /// <summary>
        /// Documents templates binding identifications
        /// </summary>
        [JsonProperty("documentsTemplatesBindingRef")]
        private List<CatalogReference> documentsTemplatesBindingReferences;

        /// <summary>
        /// Messages templates binding identifications
        /// </summary>
        [JsonProperty("messagesTemplatesBindingRef")]
        private List<CatalogReference> messagesTemplatesBindingReferences;

        /// <summary>
        /// Gets or sets Property Display name
        /// </summary> 
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets Property Type of event
        /// </summary> 
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty("type")]
        public EventType TaskEventType { get; set; }

        /// <summary>
        /// Gets or sets The list of policies to synchronize
        /// </summary> 
        [JsonProperty("policy")]
        public List<EventPolicy> EventPolicy { get; set; }

        /// <summary>
        /// Gets or sets Property Event guid (only for keep the events)
        /// </summary> 
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public Guid Id { get; set; }
       
        /// <summary>
        /// Gets or sets Parent task of the event
        /// </summary> 
        [JsonIgnore]
        public Guid Task { get; set; }

        /// <summary>
        /// Gets or sets Rules identifications
        /// </summary>
        [JsonIgnore]
        public List<Guid> Rules
        {
            // Builds a new List<Guid> on each call from the stored references, keeping their
            // stored order; adding to or removing from the returned list leaves rulesReferences
            // unchanged, so callers must assign the edited list back.
            get
            {
                var guidCollection = new List<Guid>();

                // A null field, for example when the JSON had no "rulesRef" key, is replaced here
                // by an empty list, so the getter returns an empty list instead of failing; from
                // then on the field serializes as [] rather than null.
                if (rulesReferences == null)
                {
                    this.rulesReferences = new List<CatalogReference>();
                }

                foreach (CatalogReference catalogReference in this.rulesReferences)
                {
                    guidCollection.Add(catalogReference.BaRef.Ref);
                }

                return guidCollection;
            }

            // Replaces the whole contents: with value [g1, g2] the field ends up holding two new
            // references whose BaRef.Ref are g1 and g2, in that order, whatever it held before;
            // duplicates are kept as given.
            set
            {
                if (rulesReferences == null)
                {
                    this.rulesReferences = new List<CatalogReference>();
                }

                // Clearing first makes assignment a replacement rather than an append; assigning
                // an empty list leaves no rule references.
                this.rulesReferences.Clear();

                // value must not be null: foreach over a null list throws a
                // NullReferenceException, and by then the clear above has already emptied the
                // field.
                foreach (var item in value)
                {
                    // A fresh CatalogReference per GUID, so no reference object is shared with
                    // other lists or with earlier assignments.
                    var catalogReference = new CatalogReference();
                    catalogReference.BaRef.Ref = item;
                    rulesReferences.Add(catalogReference);
                }
            }
        }

        /// <summary>
        /// Gets or sets InterfacesInstances identifications
        /// </summary>
        [JsonIgnore]
        public List<Guid> InterfacesInstances
        {
            // Works like the Rules getter over interfacesInstancesReferences: returns a fresh copy
            // and creates the empty field if it is null.
            get
            {
                var guidCollection = new List<Guid>();

                if (interfacesInstancesReferences == null)
                {
                    this.interfacesInstancesReferences = new List<CatalogReference>();
                }

                foreach (CatalogReference catalogReference in this.interfacesInstancesReferences)
                {
                    guidCollection.Add(catalogReference.BaRef.Ref);
                }

                return guidCollection;
            }

            // Same replace-all behaviour as the Rules setter; value must not be null.
            set
            {
                if (interfacesInstancesReferences == null)
                {
                    this.interfacesInstancesReferences = new List<CatalogReference>();
                }

                this.interfacesInstancesReferences.Clear();

                foreach (var item in value)
                {
                    var catalogReference = new CatalogReference();
                    catalogReference.BaRef.Ref = item;
                    interfacesInstancesReferences.Add(catalogReference);
                }
            }
        }

        /// <summary>
        /// Gets or sets DocumentsTemplatesBinding identifications
        /// </summary>
        [JsonIgnore]
        public List<Guid> DocumentsTemplatesBinding
        {
            // Same copy-out behaviour as the Rules getter, over
            // documentsTemplatesBindingReferences.
            get
            {
                var guidCollection = new List<Guid>();

                if (documentsTemplatesBindingReferences == null)
                {
                    this.documentsTemplatesBindingReferences = new List<CatalogReference>();
                }

                foreach (CatalogReference catalogReference in this.documentsTemplatesBindingReferences)
                {
                    guidCollection.Add(catalogReference.BaRef.Ref);
                }

                return guidCollection;
            }

            // Same replace-all behaviour as the Rules setter.
            set
            {
                if (documentsTemplatesBindingReferences == null)
                {
                    this.documentsTemplatesBindingReferences = new List<CatalogReference>();
                }

                this.documentsTemplatesBindingReferences.Clear();

                foreach (var item in value)
                {
                    var catalogReference = new CatalogReference();
                    catalogReference.BaRef.Ref = item;
                    documentsTemplatesBindingReferences.Add(catalogReference);
                }
            }
        }

        /// <summary>
        /// Gets or sets MessagesTemplatesBinding identifications
        /// </summary>
        [JsonIgnore]
        public List<Guid> MessagesTemplatesBinding
        {
            // Same copy-out behaviour as the Rules getter, over
            // messagesTemplatesBindingReferences.
            get
            {
                var guidCollection = new List<Guid>();

                if (messagesTemplatesBindingReferences == null)
                {
                    this.messagesTemplatesBindingReferences = new List<CatalogReference>();
                }

                foreach (CatalogReference catalogReference in this.messagesTemplatesBindingReferences)
                {
                    guidCollection.Add(catalogReference.BaRef.Ref);
                }

                return guidCollection;
            }

            // Same replace-all behaviour as the Rules setter.
            set
            {
                if (messagesTemplatesBindingReferences == null)
                {
                    this.messagesTemplatesBindingReferences = new List<CatalogReference>();
                }

                this.messagesTemplatesBindingReferences.Clear();

                foreach (var item in value)
                {
                    var catalogReference = new CatalogReference();
                    catalogReference.BaRef.Ref = item;
                    messagesTemplatesBindingReferences.Add(catalogReference);
                }
            }
        }
    }
}
