using System;
using System.Collections.Generic;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Actions;
using Newtonsoft.Json;

#pragma warning disable 1591

namespace PrireNor.Web.Interfaces.Entities.Model
{
    /// <summary>
    /// View model that wraps an EntityAction and exposes its members under JSON names; most
    /// properties read through to the wrapped action.
    /// </summary>
    public class EntityActionVO
    {
        #region Properties

        /// <summary>
        /// The base entity action for decorate with a view model.
        /// </summary>
        [JsonIgnore]
        public EntityAction EntityActionBase
        {
            get; 
            private set;
        }

        /// <summary>
        /// Id of the action.
        /// </summary>
        [JsonProperty("guidAction")]
        public Guid? Id
        {
            // Every read-through property dereferences EntityActionBase, so the constructor
            // argument must not be null or these getters throw on access or serialization.
            get { return EntityActionBase.Id; }
        }

        /// <summary>
        /// Display name of the action to present to the user.
        /// </summary>
        [JsonProperty("displayName")]
        public string DisplayName
        {
            get { return EntityActionBase.DisplayName; }
        }

        /// <summary>
        /// Description of the action.
        /// </summary>
        [JsonProperty("description")]
        public string Description
        {
            get { return EntityActionBase.Description; }
        }
        
        /// <summary>
        /// Gets or sets the type of the action, ex. Create, Update, etc.
        /// </summary>
        [JsonProperty("type", ItemConverterType = typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EnumEntityActionType ActionType
        {
            // Reads and writes go to EntityActionBase.Action, so Action must be set on the wrapped
            // action before this property is used.
            get
            {
                return EntityActionBase.Action.Type;
            }
            set
            {
                EntityActionBase.Action.Type = value;
            }
        }

        /// <summary>
        /// Gets the mode of the action, ex. Runtime, Process, etc.
        /// </summary>
        [JsonProperty("mode", ItemConverterType = typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EntityActionMode Mode
        {
            get
            {
                return EntityActionBase.Mode;
            }
        }

        /// <summary>
        /// Gets or sets the multiplicity of the action, ex. Collection, One.
        /// </summary>
        [JsonProperty("multiplicity")]
        public MultiplicityType? Multiplicity
        {
            // A null Multiplicity on the base is returned as the enum default, so the JSON never
            // carries null here even though the property type is nullable.
            get
            {
                return EntityActionBase.Multiplicity.GetValueOrDefault();
            }
            set
            {
                // Setting null here does clear the base value, unlike the getter, which never
                // returns null.
                EntityActionBase.Multiplicity = value;
            }
        }

        /// <summary>
        /// Additional information for make the action.
        /// </summary>
        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        public ActionDataVO Data
        {
            // Owned by this view model, not the wrapped action; omitted from the JSON when null.
            get; set;
        }

        /// <summary>
        /// The members marked JsonIgnore are for server-side use only and never reach the client.
        /// </summary>
        [JsonIgnore]
        public bool Enabled
        {
            get { return EntityActionBase.Enabled; }            
        }

        [JsonIgnore]
        public EntityActionType Action
        {
            get
            {
                return EntityActionBase.Action;
            }

            set
            {
                EntityActionBase.Action = value;
            }
        }

        [JsonIgnore]
        public Guid? Collection
        {
            get { return EntityActionBase.Collection; }
        }

        [JsonIgnore]
        public WhenEntityAction When
        {
            get { return EntityActionBase.When; }
        }

        [JsonIgnore]
        public WhoEntityAction Who
        {
            get { return EntityActionBase.Who; }
        }

        [JsonIgnore]
        public IEnumerable<string> Tags
        {
            get { return EntityActionBase.Tags; }
        }

        /// <summary>
        /// Public field, not a property, initialised to empty rather than null.
        /// </summary>
        [JsonIgnore]
        public string CollectionContexEntity = string.Empty;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityActionVO" /> class.
        /// </summary>
        /// <param name="entityAction">The entity action base.</param>
        public EntityActionVO(EntityAction entityAction)
        {
            // Stores the given instance by reference, so setters on this view model change the
            // caller's EntityAction.
            EntityActionBase = entityAction;
        }

        #endregion Constructors
    }
}
