/*
 * Parses a JSON array of type definitions and answers lookups on them. Each definition has a type
 * name, a numeric id, optional indexes and tags arrays and an optional containsXPath flag. The
 * constructor strips whitespace from the text, then builds full Definitions keyed by lowercased
 * type and by id. It also builds SimplifiedDefinitions for the types that declare indexes or tags.
 * GetDefinitionDifferences builds the same simplified list from an older JSON text and reports
 * which current types changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using ServiceStack.Text;

namespace Prirenor.Cloud.Catalog.Common.ObjectDefinition
{
    /// <summary>
    /// Lookup state is filled only by the constructor, and a failed load throws, so no half-loaded
    /// manager is returned.
    /// </summary>
    public class ObjectDefinitionManager
    {
        public class Tag
        {
            public Guid Id { get; set; }
            public String Name { get; set; }
            public String Source { get; set; }
        }

        public class Index
        {
            public String Name { get; set; }
            public String Source { get; set; }
        }

        /// <summary>
        /// Name keeps the casing from the JSON while the map keys are lowercased; Tags, TagsById
        /// and Indexes are null when the entry lacks that array.
        /// </summary>
        public class Definition
        {
            public JsonObject Object { get; set; }
            public String Name { get; set; }
            public int Id { get; set; }
            public Dictionary<String, Tag> Tags { get; set; }
            public Dictionary<Guid, Tag> TagsById { get; set; }
            public Dictionary<String, Index> Indexes { get; set; }
            public bool ContainsXpath { get; set; }
        }

        /// <summary>
        /// Reduced form used only to detect changes; a missing array becomes an empty list here,
        /// not null.
        /// </summary>
        public class SimplifiedDefinition
        {
            public String type { get; set; }
            public List<Index> indexes { get; set; }
            public List<Tag> tags { get; set; }

            /// <summary>
            /// Equal needs the same type (case included), the same counts, and every index and tag
            /// here found in obj with all fields equal; order is ignored, so indexes [a, b] and [b,
            /// a] match.
            /// </summary>
            public Boolean Compare(SimplifiedDefinition obj)
            {
                if (obj == null || this.type != obj.type || indexes.Count != obj.indexes.Count || tags.Count != obj.tags.Count)
                    return false;
                foreach (var index in indexes)
                    if (!obj.indexes.Any(x => x.Name == index.Name && x.Source == index.Source))
                        return false;
                foreach (var tag in tags)
                    if (!obj.tags.Any(x => x.Id == tag.Id && x.Name == tag.Name && x.Source == tag.Source))
                        return false;
                return true;
            }
        }

        private Dictionary<String, Definition> definitionsByName = new Dictionary<String, Definition>();
        private Dictionary<int, Definition> definitionsById = new Dictionary<int, Definition>();
        private List<SimplifiedDefinition> simplifiedDefinition;
        /// <summary>
        /// Definition text with the whitespace outside string literals removed.
        /// </summary>
        public string jsonDefinition;
        public DateTime jsonDefinitionDataVersion;

        public ObjectDefinitionManager(string content, DateTime ObjectDefinitionDataVersion)
        {
            LoadDefinitions(content, ObjectDefinitionDataVersion);
        }

        private void LoadDefinitions(string content, DateTime objectDefinitionDataVersion)
        {
            // Null gets its own message; every other failure below is rethrown with one generic
            // message, and the original exception is dropped.
            if (content == null)
            {
                throw new CatalogDefinitionException("No content for definition was specified");
            }

            try
            {
                // Group 1 captures a whole quoted string, escapes included, and is put back; a
                // bare whitespace run has no group 1 and vanishes, so { "type" : "My Type" }
                // becomes {"type":"My Type"}.
                jsonDefinition = Regex.Replace(content, @"(""(?:[^""\\]|\\.)*"")|\s+", "$1");
                var definitions = JsonSerializer.DeserializeFromString<JsonArrayObjects>(jsonDefinition);

                // Two types that are equal after lowercasing make ToDictionary throw, which fails
                // the load.
                definitionsByName = definitions
                            .ToDictionary(o => o["type"].ToString().ToLower(), BuildDefinition);

                // Duplicate ids fail the same way; BuildDefinition runs a second time here, so
                // these Definition objects are separate from those in definitionsByName.
                definitionsById = definitions
                            .ToDictionary(o => Convert.ToInt32(o["id"]), BuildDefinition);

                simplifiedDefinition = GetSimplifiedDefinitionList(jsonDefinition);

                jsonDefinitionDataVersion = objectDefinitionDataVersion;

            }
            catch (Exception)
            {
                throw new CatalogDefinitionException("The given definition is invalid please check that is a valid JSON, and the format is correct.");
            }

        }

        private Definition BuildDefinition(JsonObject o)
        {
            // containsXPath defaults to false when absent. Tag and index names become lowercased
            // keys, so tags named Color and color in one type, or two tags sharing an id, fail the
            // load.
            return new Definition
                {
                    Object = o,
                    Name = o["type"],
                    Id = Convert.ToInt32(o["id"]),
                    ContainsXpath = o["containsXPath"] != null ? Convert.ToBoolean(o["containsXPath"]) : false,
                    Indexes = (o.ArrayObjects("indexes") != null) ?

                    o.ArrayObjects("indexes")
                    .Select(i => new Index
                    {
                        Name = i.Get("name"),
                        Source = i.Get("source")
                    }).ToDictionary(i => i.Name.ToLower(), i => i) : null,

                    Tags = (o.ArrayObjects("tags") != null) ?
                    o.ArrayObjects("tags")
                    .Select(t => new Tag
                    {
                        Id = t.Get<Guid>("id"),
                        Name = t.Get("name"),
                        Source = t.Get("source")
                    }).ToDictionary(t => t.Name.ToLower(), t => t) : null,

                    TagsById = (o.ArrayObjects("tags") != null) ?
                    o.ArrayObjects("tags")
                    .Select(t => new Tag
                    {
                        Id = t.Get<Guid>("id"),
                        Name = t.Get("name"),
                        Source = t.Get("source")
                    }).ToDictionary(t => t.Id, t => t) : null
                };
        }

        /// <summary>
        /// Keeps the JSON order and the type's casing as written, since Compare matches exact
        /// values.
        /// </summary>
        private SimplifiedDefinition BuildSimplifiedDefinition(JsonObject o)
        {
            return new SimplifiedDefinition
                {
                    type = o["type"],
                    indexes = (o.ArrayObjects("indexes") != null) ?

                    o.ArrayObjects("indexes")
                    .Select(i => new Index
                    {
                        Name = i.Get("name"),
                        Source = i.Get("source")
                    }).ToList() : new List<Index>(),

                    tags = (o.ArrayObjects("tags") != null) ?
                    o.ArrayObjects("tags")
                    .Select(t => new Tag
                    {
                        Id = t.Get<Guid>("id"),
                        Name = t.Get("name"),
                        Source = t.Get("source")
                    }).ToList() : new List<Tag>()
                };
        }

        private List<SimplifiedDefinition> GetSimplifiedDefinitionList(String json)
        {
            List<SimplifiedDefinition> simplifiedDefinitions = new List<SimplifiedDefinition>();

            var definitions = JsonSerializer.DeserializeFromString<JsonArrayObjects>(json);

            foreach (var definition in definitions)
            {
                // Types with neither array are dropped, so they never appear in a difference list.
                if (definition.ArrayObjects("indexes") != null || definition.ArrayObjects("tags") != null)
                {
                    simplifiedDefinitions.Add(BuildSimplifiedDefinition(definition));
                }
            }

            return simplifiedDefinitions;
        }

        /// <summary>
        /// Example: the current text has A with index x and B with tag t, and the old text has A
        /// with index x and C; A matches and is equal, and B has no match, so the result is [B].
        /// Types found only in oldJson, like C, are not reported.
        /// </summary>
        public List<String> GetDefinitionDifferences(String oldJson)
        {
            var oldSimplifiedDefinitionList = GetSimplifiedDefinitionList(oldJson);

            List<String> differences = new List<string>();

            foreach (var singleSimplifiedDefinition in simplifiedDefinition)
            {
                // Matching is exact, case included, and the first old entry of that type wins.
                var match = oldSimplifiedDefinitionList.Find(x => x.type == singleSimplifiedDefinition.type);
                if (match != null)
                {
                    // Removing the match stops one old entry from pairing with two current entries
                    // of the same type.
                    oldSimplifiedDefinitionList.Remove(match);
                }

                if ((match == null) || !singleSimplifiedDefinition.Compare(match))
                {
                    differences.Add(singleSimplifiedDefinition.type);
                }
            }

            return differences;
        }

        /// <summary>
        /// With fullIndexing every current type is returned, so all objects get reindexed;
        /// otherwise only the types that differ from oldJson.
        /// </summary>
        public List<String> GetDefinitionDifferences(String oldJson, bool fullIndexing)
        {
            // With fullIndexing, oldJson is not read, and the list still holds only the types that
            // have indexes or tags.
            return fullIndexing ? simplifiedDefinition.Select(d => d.type).ToList() : GetDefinitionDifferences(oldJson);
        }

        public String GetDefinitionName(int id)
        {
            // An unknown id gives null rather than an exception; the name keeps its JSON casing.
            return !definitionsById.ContainsKey(id)
                ? null
                : definitionsById[id].Name;
        }

        public int GetDefinitionId(String name)
        {
            if (!definitionsByName.ContainsKey(name.ToLower()))
            {
                throw new CatalogDefinitionException(String.Format("The definition {0} does not exists in ObjectDefinitions.json", name));
            }

            return definitionsByName[name.ToLower()].Id;
        }

        public Guid? GetTagIdByName(String typeName, String name)
        {
            // Unlike GetDefinitionId, an unknown type here throws KeyNotFoundException from the
            // indexer, as it does in the methods below.
            var definition = definitionsByName[typeName.ToLower()];

            // Null means either there is no tags array or no tag has this name, compared
            // case-insensitively.
            if (definition.Tags != null && definition.Tags.ContainsKey(name.ToLower()))
            {
                return definition.Tags[name.ToLower()].Id;
            }

            return null;
        }

        public String GetTagNameById(String typeName, Guid tagId)
        {
            var definition = definitionsByName[typeName.ToLower()];

            // Tags and TagsById are null together, so checking Tags guards TagsById; an unknown
            // tagId still throws KeyNotFoundException.
            return definition.Tags != null
                ? definition.TagsById[tagId].Name
                : null;
        }

        public List<Tag> GetTagsByDefinition(String typeName)
        {
            var definition = definitionsByName[typeName.ToLower()];

            // Null when the type has no tags array, and an empty list when the array is empty;
            // GetIndexesByDefinition follows the same rule.
            return definition.Tags == null
                ? null
                : definition.Tags.Values.ToList();
        }

        public List<Index> GetIndexesByDefinition(String typeName)
        {
            var definition = definitionsByName[typeName.ToLower()];

            return definition.Indexes == null
                ? null
                : definition.Indexes.Values.ToList();
        }

        public bool DoesTypeContainXPaths(String typeName)
        {
            var definition = definitionsByName[typeName.ToLower()];
            return definition.ContainsXpath;
        }
    }
}
