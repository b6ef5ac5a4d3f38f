/*
 * Collects a change set's actions and indexes them by object Guid, so each object can be claimed
 * by only one action. The Actions list is the serialized form. A private dictionary mirrors it for
 * lookups and duplicate checks. The dictionary is filled from Actions on the first AddAction or
 * GetAction, then kept in step by AddAction and ClearActions. ChangeSetAction is the JSON shape of
 * one action, and TagValue, CatalogReference and Localizable are its nested entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;

namespace Prirenor.Catalog.Entities
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    public class ChangeSet : IChangeSet
    {
        /// <summary>
        /// Maps every object id named by an action to that action, so an action with several Ids
        /// gets several keys. Once it holds any key it is not rebuilt, so changes to Actions made
        /// without AddAction are not seen by lookups.
        /// </summary>
        private Dictionary<Guid, ChangeSetAction> _actionsDictionary = new Dictionary<Guid, ChangeSetAction>();
        
        public ChangeSet()
        {
            Actions = new List<ChangeSetAction>();
        }

        /// <summary>
        /// Setting Actions directly, as JSON deserialization does, bypasses the dictionary and its
        /// duplicate check; that check runs on the first GetAction or AddAction.
        /// </summary>
        [JsonProperty("changeSet")]
        public List<ChangeSetAction> Actions { get; set; }

        public void AddAction(ChangeSetAction action)
        {
            // Loading first means the new action is also checked against actions that arrived by
            // setting Actions.
            LoadActionsDictionary();
            AddActionToDictionary(action);
            // The dictionary step throws on a clash before this line, so a rejected action is
            // never appended to Actions.
            Actions.Add(action);
        }

        public void AddActions(List<ChangeSetAction> actions)
        {
            // Adds in order and stops at the first clash; the actions before it stay added.
            actions.ForEach(x => AddAction(x));
        }

        public void ClearActions()
        {
            Actions.Clear();
            // Clearing both keeps them in step; clearing only Actions would leave old ids that
            // reject later adds.
            _actionsDictionary.Clear();
        }

        public ChangeSetAction GetAction(Guid objectId)
        {
            LoadActionsDictionary();

            ChangeSetAction action = null;
            // An unknown id leaves action null, so the caller gets null rather than an exception.
            _actionsDictionary.TryGetValue(objectId, out action);

            return action;
        }

        private void AddActionToDictionary(ChangeSetAction action)
        {
            var actionIds = GetActionIds(action);
            // Every id is checked before any is written, so a clash leaves the dictionary
            // unchanged. Ids repeated inside one action are not checked against each other; the
            // indexer overwrites them.
            ValidateChangeSetAction(actionIds);

            foreach (var id in actionIds)
            {
                _actionsDictionary[id] = action;
            }
        }

        private Guid[] GetActionIds(ChangeSetAction action)
        {
            // A non-empty Id wins over Ids. Example: with Id empty and Ids holding two Guid
            // strings, the result is two keys for the same action. Guid.Parse throws
            // FormatException on malformed text.
            if (!string.IsNullOrEmpty(action.Id))
            {
                return new Guid[] { Guid.Parse(action.Id) };
            }

            return action.Ids.Select(id => Guid.Parse(id)).ToArray();
        }


        private void LoadActionsDictionary()
        {
            // A non-empty dictionary counts as loaded; an empty one is rebuilt from Actions on
            // each call.
            if (_actionsDictionary.Count > 0)
            {
                return;
            }

            foreach (var action in Actions)
            {
                AddActionToDictionary(action);
            }
        }

        private void ValidateChangeSetAction(Guid[] actionIds)
        {
            foreach (var actionId in actionIds)
            {
                if (_actionsDictionary.ContainsKey(actionId))
                {
                    throw new ArgumentException(string.Format("A previous action was already set for the object with id {0})", actionId));
                }
            }
        }
    }

    public class ChangeSetAction
	{
		/// <summary>
		/// These strings match JSON member names; several of them feed the JsonProperty attributes
		/// below. PointerId, TargetId, Uri and ObjContent match the literals on CatalogReference
		/// and Localizable.
		/// </summary>
		public const string ChildrenPropertyName = "children";
		public const string ContentPropertyName = "content";
		public const string ContentAsStringPropertyName = "contentAsString";
		public const string IdPropertyName = "id";
		public const string NamePropertyName = "name";
		public const string ParentIdPropertyName = "parentId";
		public const string PointerIdPropertyName = "pointerId";
		public const string ReferencesPropertyName = "references";
		public const string TargetIdPropertyName = "targetId";
		public const string TypePropertyName = "type";
		public const string DeployOnParentPropertyName = "deployOnParent";
		public const string ModifiedByUserPropertyName = "modifiedByUser";
		public const string UriPropertyName = "uri";
		public const string ObjContentPropertyName = "objContent";
		public const string HasOverridePropertyName = "hasOverride";

		public ChangeSetAction()
        {
        }

        [JsonProperty("action")]
        public string Action { get; set; }

        [JsonProperty(IdPropertyName)]
        public string Id { get; set; }

        [JsonProperty("ids")]
        public string[] Ids { get; set; }

        [JsonProperty("parentId")]
        public string ParentId { get; set; }



        [JsonProperty(NamePropertyName)]
        public string Name { get; set; }

        [JsonProperty(TypePropertyName)]
        public string Type { get; set; }

        [JsonProperty(ContentPropertyName)]
        [JsonConverter(typeof(ObjectToStringConverter<string>))]
        public string Content { get; set; }

        [JsonProperty(ContentAsStringPropertyName)]
        [JsonConverter(typeof(ObjectToStringConverter<string>))]
        public string ContentAsString { get; set; }

        /// <summary>
        /// Excluded from JSON, as are References and CatalogObjectRef below; References stays out
        /// even though ReferencesPropertyName exists.
        /// </summary>
        [JsonIgnore]
        public string ContentResolved { get; set; }

        //Tag management
        [JsonProperty("tags")]
        public List<TagValue> Tags { get; set; }

        //Index Management
        [JsonProperty("indexes")]
        public List<IndexObject> Indexes { get; set; }

        //Localization
        [JsonProperty("localization")]
        public List<Localizable> Localizable { get; set; }

        [JsonIgnore]
        //Catalog References
        public List<CatalogReference> References { get; set; }

        [JsonIgnore]
        public CatalogObject CatalogObjectRef { get; set; }

        /// <summary>
        /// Nullable, so an absent member stays null rather than reading as false as HasOverride
        /// does.
        /// </summary>
        [JsonProperty(DeployOnParentPropertyName)]
        public bool? DeployOnParent { get; set; }

        [JsonProperty(ModifiedByUserPropertyName)]
        public string ModifiedByUser { get; set; }

        [JsonProperty(HasOverridePropertyName)]
        public bool HasOverride { get; set; }
    }

    public class TagValue
    {
        [JsonProperty("tagId")]
        public string TagId { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class CatalogReference
    {
        [JsonProperty("pointerId")]
        public string PointerId { get; set; }

        [JsonProperty("targetId")]
        public string TargetId { get; set; }
    }

    public class Localizable
    {
        [JsonProperty("uri")]
        public String Uri { get; set; }

        [JsonProperty("objContent")]
        public String ObjContent { get; set; }
    }

}
