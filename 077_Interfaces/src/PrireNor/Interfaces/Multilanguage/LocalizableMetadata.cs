/*
 * Describes one kind of localizable metadata as a catalog Objects type, optionally narrowed by a
 * LocalizableMetadataSubType. From that pair it derives four values: a fixed Guid key, a dashed
 * lowercase string key, a camel-case category and a display name taken from the Messages
 * resources. Each derived property is recomputed on every read from Type and SubType, which only
 * the constructor sets. I18NDefinition and Tags are plain settable data that none of the
 * derivations read. An unmapped type or subtype makes KeyGuid throw ArgumentException, while the
 * string properties fall back to the enum name.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Vision.Resources.Multilanguage;

namespace Prirenor.Interfaces.Multilanguage
{
    public class LocalizableMetadata
    {
        /// <summary>
        /// Neither argument is checked here; an unsupported type or subtype only fails later, when
        /// KeyGuid is read.
        /// </summary>
        public LocalizableMetadata(Objects type, LocalizableMetadataSubType? subType)
        {
            Type = type;
            SubType = subType;
        }

        public Objects Type { get; private set; }
        /// <summary>
        /// When set, KeyGuid and DisplayName follow the subtype whatever Type is, but Key and
        /// Category use it only when Type is Task or Organization.
        /// </summary>
        public LocalizableMetadataSubType? SubType { get; private set; }

        public string DisplayName
        {
            get { return GetDisplayName(); }
        }

        public string Category
        {
            get { return GetCategoryForPrirenorObjects(); }
        }

        public string Key
        {
            get { return GetKey(); }
        }

        public Guid KeyGuid
        {
            get { return GetKeyGuid(); }
        }

        /// <summary>
        /// Plain settable data; none of the derived properties above read it or Tags.
        /// </summary>
        public I18NDefinition I18NDefinition { get; set; }
        public List<TagDefinition> Tags { get; set; }

        /// <summary>
        /// Maps the subtype, if present, or else the type to a hard-coded Guid. The subtype branch
        /// returns or throws, so Type is ignored whenever SubType is set. For example, Objects.Rule
        /// has a string Key but no case here, so reading KeyGuid for it throws.
        /// </summary>
        private Guid GetKeyGuid()
        {
            if (SubType.HasValue)
            {
                switch (SubType.Value)
                {
                    case LocalizableMetadataSubType.Task:
                        return new Guid("9e88c517-f987-46bc-99c4-9c332796cb85");
                    case LocalizableMetadataSubType.Transition:
                        return new Guid("41f0002f-9088-41a0-8e7b-ba69776db467");
                    case LocalizableMetadataSubType.Area:
                        return new Guid("0852e6fc-b1cd-41aa-980f-b05c7f4e735d");
                    case LocalizableMetadataSubType.Location:
                        return new Guid("653fc61f-4ebc-49e9-a8b3-5fdc3f797f73");
                    case LocalizableMetadataSubType.Position:
                        return new Guid("3904b889-ffa0-4ca4-a219-c01e4f5f6c1a");
                    case LocalizableMetadataSubType.Role:
                        return new Guid("1fd6f167-b07b-46f6-9929-76ceb3500001");
                    case LocalizableMetadataSubType.Skill:
                        return new Guid("43d70498-9e1c-49ad-9e16-41a162475612");
                }
                // Reached for any subtype value without a case above; the message includes the
                // subtype's name.
                throw new ArgumentException("SubType " + SubType);
            }

            switch (Type)
            {
                case Objects.Application:
                    return new Guid("fa952c3b-f26b-4c92-8178-9753ee835168");
                case Objects.Entity:
                    return new Guid("d386dbcc-2926-4b8c-93e1-c4ef39789735");
                case Objects.Workflow:
                    return new Guid("47efe544-c948-433b-9070-396898e035ad");
                case Objects.Fact:
                    return new Guid("4a0de4ca-3ae6-49b2-a28d-5cf40d08b831");
                case Objects.CustomizedResultColumn:
                    return new Guid("e0069d3f-e38c-4147-92fe-fc83705b02a4");
                case Objects.UserProperty:
                    return new Guid("256fc98f-d43c-4e74-b65e-0535e2252462");
                case Objects.Category:
                    return new Guid("20f2861b-e874-4950-8bd8-de47036d96a3");
                case Objects.ScopeItemDef:
                    return new Guid("009ea21e-488a-4fb4-bcff-42c23f2ba737");
                case Objects.EntityAction:
                    return new Guid("23b694d7-e093-48e9-beca-c208792942ea");
                case Objects.FunctionalArea:
                    return new Guid("34ca9406-05d7-4752-ae88-4fb781413400");
                case Objects.Phase:
                    return new Guid("48092ecb-28ff-433a-af21-a739bab2bfa9");
                case Objects.ProcessShortcut:
                    return new Guid("cd121966-f691-4e23-88c7-e17aeb879d75");
                case Objects.ColumnClassification:
                    return new Guid("6e612d86-6ae9-45ed-a341-021cc35708a6");
                case Objects.MySearch:
                    return new Guid("705be7f5-ffcc-4af8-b276-c6b74a77191b");
                case Objects.UserGroup:
                    return new Guid("a04c0732-a3d1-44ad-a689-1a6751375743");
                case Objects.EntityTrigger:
                    return new Guid("a6e65859-bbe6-47b1-81dc-18a4ea464e3e");
                case Objects.EntityVirtualCollection:
                    return new Guid("ff4485e3-51ff-48a0-9753-c3947d647f2b");
                case Objects.Attrib:
                    return new Guid("d56d7caf-4b18-49cf-8a9b-32c888526dcc");
                default:
                    // Types without a case above, such as Rule, Task, Organization or Area, end up
                    // here.
                    throw new ArgumentException("Type " + Type);
            }
        }

        /// <summary>
        /// Builds a key from the lowercased type name, with some types renamed, for example
        /// Workflow becomes "prirenor-objects-type-process".
        /// </summary>
        private string GetKey()
        {
            // Starts from the enum name lowercased with the current culture (ToLower with no
            // argument), then applies overrides. At most one of the following checks can match.
            string key = Type.ToString().ToLower();
            if (Type == Objects.Phase)
                key = "phase";
            if (Type == Objects.Workflow)
                key = "process";
            if (Type == Objects.FunctionalArea)
                key = "functionalarea";
            if (Type == Objects.Fact)
                key = "relation";
            if (Type == Objects.Rule)
                key = "rule";
            if (Type == Objects.CustomizedResultColumn)
                key = "customizedcolumns";
            // Only Task and Organization switch to the subtype name: Organization with SubType
            // Role gives "prirenor-objects-type-role". Without a subtype they keep their own
            // lowercased name.
            if ((Type == Objects.Task || Type == Objects.Organization) && SubType.HasValue)
                key = SubType.ToString().ToLower();
            // Example: Objects.Fact yields "prirenor-objects-type-relation".
            return "prirenor-objects-type-" + key;
        }

        /// <summary>
        /// Like GetKey but keeps the camel case, for example FunctionalArea becomes
        /// "prirenorObjects.functionalArea".
        /// </summary>
        private string GetCategoryForPrirenorObjects()
        {
            // Applies the same overrides as GetKey but keeps inner capitals, because FirstToLower
            // lowers only the first letter. For example, ScopeItemDef gives
            // "prirenorObjects.scopeItemDef" and CustomizedResultColumn gives
            // "prirenorObjects.customizedColumns".
            string category = Type.ToString();
            if (Type == Objects.Phase)
                category = "phase";
            if (Type == Objects.Workflow)
                category = "process";
            if (Type == Objects.FunctionalArea)
                category = "functionalArea";
            if (Type == Objects.Fact)
                category = "relation";
            if (Type == Objects.Rule)
                category = "rule";
            if (Type == Objects.CustomizedResultColumn)
                category = "customizedColumns";
            // ToString on the nullable returns the member name, such as Position, which
            // FirstToLower turns into "position".
            if ((Type == Objects.Task || Type == Objects.Organization) && SubType.HasValue)
                category = SubType.ToString();
            category = FirstToLower(category);
            return string.Format("prirenorObjects.{0}", category);
        }

        /// <summary>
        /// Lowercases only the first character using the invariant culture, so "OrgPosition"
        /// becomes "orgPosition". Null or empty input returns an empty string.
        /// </summary>
        private string FirstToLower(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            return char.ToLowerInvariant(text[0]).ToString() + text.Substring(1);
        }

        /// <summary>
        /// The subtype takes priority, so Task with SubType Transition returns the Transition
        /// message rather than the Task one.
        /// </summary>
        private string GetDisplayName()
        {
            if (!SubType.HasValue)
                return GetDisplayNameLocalized(Type);
            return GetDisplayNameLocalized(SubType.Value);
        }

        /// <summary>
        /// Returns the Messages resource for each listed subtype; any other value falls back to its
        /// raw enum name.
        /// </summary>
        private static string GetDisplayNameLocalized(LocalizableMetadataSubType subType)
        {
            switch (subType)
            {
                case LocalizableMetadataSubType.Area:
                    return Messages.AREA;
                case LocalizableMetadataSubType.Location:
                    return Messages.LOCATION;
                case LocalizableMetadataSubType.Position:
                    return Messages.ORGPOSITION;
                case LocalizableMetadataSubType.Role:
                    return Messages.ROLE;
                case LocalizableMetadataSubType.Skill:
                    return Messages.SKILL;
                case LocalizableMetadataSubType.Task:
                    return Messages.TASK;
                case LocalizableMetadataSubType.Transition:
                    return Messages.TRANSITION;
                default:
                    return subType.ToString();
            }
        }

        /// <summary>
        /// Some types share a message: ScopeDef with ScopeItemDef, and WfClass with Workflow. Types
        /// with no case, such as Rule or Organization, return their enum name.
        /// </summary>
        private static string GetDisplayNameLocalized(Objects objectType)
        {
            switch (objectType)
            {
                case Objects.Application:
                    return Messages.APPLICATION;
                case Objects.Area:
                    return Messages.AREA;
                case Objects.Attrib:
                    return Messages.ATTRIB;
                case Objects.ScopeDef:
                case Objects.ScopeItemDef:
                    return Messages.BASCOPEITEMDEF;
                case Objects.UserGroup:
                    return Messages.BAUSERGROUP;
                case Objects.Category:
                    return Messages.CATEGORY;
                case Objects.CustomizedResultColumn:
                    return Messages.CUSTOMIZEDRESULTCOLUMN;
                case Objects.Entity:
                    return Messages.ENTITY;
                case Objects.Fact:
                    return Messages.FACT;
                case Objects.Location:
                    return Messages.LOCATION;
                case Objects.OrgPosition:
                    return Messages.ORGPOSITION;
                case Objects.Phase:
                    return Messages.PHASE;
                case Objects.FunctionalArea:
                    return Messages.FUNCTIONALAREA;
                case Objects.QueryForm:
                    return Messages.QUERYFORM;
                case Objects.Role:
                    return Messages.ROLE;
                case Objects.Skill:
                    return Messages.SKILL;
                case Objects.Task:
                    return Messages.TASK;
                case Objects.UserProperty:
                    return Messages.USERPROPERTY;
                case Objects.WfClass:
                case Objects.Workflow:
                    return Messages.WFCLASS;
                case Objects.EntityAction:
                    return Messages.EntityActionListNode;
                case Objects.ProcessShortcut:
                    return Messages.ProcessShortcutListNode;
                case Objects.ColumnClassification:
                    return Messages.ColumnClassification;
                case Objects.MySearch:
                    return Messages.MySearchNode;
                case Objects.EntityTrigger:
                    return Messages.EntityTriggerListNode;
                case Objects.EntityVirtualCollection:
                    return Messages.EntityVirtualCollectionWindowsName;
                case Objects.MessageTemplates:
                    return Messages.MESSAGETEMPLATES;
                default:
                    return objectType.ToString();
            }
        }
    }
}
