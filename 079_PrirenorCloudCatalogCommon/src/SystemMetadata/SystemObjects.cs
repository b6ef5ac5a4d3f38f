// Query logic as in 024's own Proxy.SystemMetadata.SystemObjects, built from the metadata its callers pass.
using System;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Cql;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Prirenor.Cloud.Catalog.Common.Processor;
using Prirenor.Cloud.Catalog.Common.Response;
using ServiceStack.Text;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.Cloud.Catalog.Common.SystemMetadata
{
    /// <summary>
    /// In-memory catalog of system metadata objects loaded once at construction, with lookup
    /// indexes by id, parent, type, name and tag.
    /// </summary>
    public class SystemObjects
    {
        private readonly BasicCqlParser _cqlParser = new BasicCqlParser();
        private readonly CatalogObjectBuilder _objectBuilder;
        private readonly ObjectDefinitionManager _objectDefinitionManager;
        private readonly ITagProcessor _tagProcessor;
        private readonly CatalogObjectUniqueIndex _objectsById = new CatalogObjectUniqueIndex();
        private readonly CatalogObjectResultIndex<Guid> _objectsByParentId = new CatalogObjectResultIndex<Guid>();
        private readonly CatalogObjectResultIndex<string> _objectsByType = new CatalogObjectResultIndex<string>();
        private readonly CatalogObjectResultIndex<string> _objectsByTag = new CatalogObjectResultIndex<string>();
        private readonly CatalogObjectResultIndex<string> _objectsByName = new CatalogObjectResultIndex<string>();

        /// <summary>
        /// System metadata given as a changeset JSON document ({"changeSet": [...]}); every object is put under the root.
        /// </summary>
        public SystemObjects(ITagProcessor tagProcessor, string systemMetadata, string objectDefinition, DateTime objectDefinitionDataVersion, Guid? root)
            : this(tagProcessor, objectDefinition, objectDefinitionDataVersion)
        {
            var objects = DeserializeObjects(systemMetadata);
            if (objects != null)
            {
                objects.ForEach(o => o.RootObject = root);
            }
            LoadObjects(objects);
        }

        /// <summary>
        /// System metadata given as objects already built.
        /// </summary>
        public SystemObjects(ITagProcessor tagProcessor, List<CatalogObject> systemObjects, string objectDefinition, DateTime objectDefinitionDataVersion)
            : this(tagProcessor, objectDefinition, objectDefinitionDataVersion)
        {
            LoadObjects(systemObjects);
        }

        /// <summary>
        /// System objects already indexed by id (as the catalog client's local server holds them);
        /// only the id index is filled.
        /// </summary>
        public SystemObjects(Dictionary<Guid, CatalogObject> objectsById)
        {
            foreach (var pair in objectsById)
            {
                _objectsById.Add(pair.Key, pair.Value);
            }
        }

        private SystemObjects(ITagProcessor tagProcessor, string objectDefinition, DateTime objectDefinitionDataVersion)
        {
            _tagProcessor = tagProcessor;
            _objectDefinitionManager = new ObjectDefinitionManager(objectDefinition, objectDefinitionDataVersion);
            _objectBuilder = CatalogObjectBuilder.ForClient(_objectDefinitionManager);
        }

        /// <summary>
        /// The definition manager the system objects were built with (024's ContextValidator builds its server with it).
        /// </summary>
        public ObjectDefinitionManager GetObjectDefinitionManager()
        {
            return _objectDefinitionManager;
        }

        /// <summary>
        /// Every system object by id.
        /// </summary>
        public Dictionary<Guid, CatalogObject> ObjectsById
        {
            get { return _objectsById; }
        }

        /// <summary>
        /// The system objects by parent id (024's ContextValidator looks up an entity's members here).
        /// </summary>
        public Dictionary<Guid, List<CatalogObject>> ObjectsByParentId
        {
            get { return _objectsByParentId; }
        }

        /// <summary>
        /// The objects of both lists once each by id; the first list's object wins.
        /// </summary>
        public QueryResponse MergeObjects(List<CatalogObject> objects, List<CatalogObject> systemObjects)
        {
            var merged = new Dictionary<Guid, CatalogObject>();
            foreach (var @object in (objects ?? new List<CatalogObject>()).Concat(systemObjects ?? new List<CatalogObject>()))
            {
                if (!merged.ContainsKey(@object.Id))
                {
                    merged.Add(@object.Id, @object);
                }
            }
            return new QueryResponse { Type = CatalogResponse.ResponseType.OK, Objects = merged.Values.ToList() };
        }

        /// <summary>
        ///     Given a cql string, it will process the search of the document and return an object with the result and the JSON
        ///     content
        ///     This method is for external use of the service
        /// </summary>
        /// <param name="cql">
        ///     Cql to process
        /// </param>
        /// <returns>
        ///     <see cref="CatalogObject">Result query</see>
        /// </returns>
        public List<CatalogObject> QueryAsJson(string cql)
        {
            // ProcessCql always returns a list, because UnionResolver.Resolve never returns null,
            // so the ForEach call is safe even with no matches. Objects with text content are
            // switched on copies, so the indexed objects keep their text; the others (among them
            // the copies made without content) are left as they are.
            var result = ProcessCql(cql).Select(o => o.Content != null ? o.ShallowCopy() : o).ToList();
            result.ForEach(o => o.SwitchContentTextForJson());
            return result;
        }

        /// <summary>
        ///     Given a cql string, it will process the search of the document and return an object with
        ///     the result
        ///     This method is for external use of the service
        /// </summary>
        /// <param name="cql">
        ///     Cql to process
        /// </param>
        /// <returns>
        ///     <see cref="CatalogObject">Result query</see>
        /// </returns>
        public List<CatalogObject> QueryAsString(string cql)
        {
            return ProcessCql(cql);
        }

        internal int Count()
        {
            return _objectsById.Count;
        }
        #region Private methods

        private void LoadObjects(List<CatalogObject> systemObjects)
        {

            if (systemObjects == null)
                return;

            foreach (var catalogObject in systemObjects)
            {
                // Dictionary.Add throws on a duplicate Id, so the changeSet must not repeat an id.
                _objectsById.Add(catalogObject.Id, catalogObject);
                if (catalogObject.ParentId != null)
                {
                    _objectsByParentId.AddObject(catalogObject.ParentId.Value, catalogObject);
                }
                if (catalogObject.Type != null)
                {
                    _objectsByType.AddObject(catalogObject.Type, catalogObject);
                }
                if (catalogObject.Name != null)
                {
                    _objectsByName.AddObject(catalogObject.Name, catalogObject);
                }

                // Tags are processed before tag indexing, so the tag index sees the processed tag
                // list.
                ProcessObjectTags(catalogObject);

                if (catalogObject.Tags != null)
                {
                    foreach (var tag in catalogObject.Tags)
                    {
                        if (tag.Name != null)
                        {
                            _objectsByTag.AddObject(tag.Name, catalogObject);
                        }
                    }
                }
               
            }
        }

        private void ProcessObjectTags(CatalogObject @object)
        {
            _tagProcessor.Process(@object);
        }

        private List<CatalogObject> DeserializeObjects(string systemMetadata)
        {
            if (systemMetadata == null)
            {
                return null;
            }

            var jsonObject = JsonSerializer.DeserializeFromString<JsonObject>(systemMetadata);

            // Metadata without a changeSet array loads no objects and leaves the indexes empty.
            var changeSet = jsonObject.Get<JsonArrayObjects>("changeSet");
            if (changeSet == null)
            {
                return null;
            }

            var catalogObjects = new List<CatalogObject>();

            foreach (var co in changeSet)
            {
                var catalogObject = _objectBuilder.FromJsonObject(co, CatalogObjectBuilder.ContentTypeSerializer.Text);
                catalogObjects.Add(catalogObject);
            }
            return catalogObjects;
        }

        #region Query Processing

        private List<CatalogObject> ProcessCql(string cql)
        {
            // Each top-level select contributes to a union whose results are deduplicated by Id.
            var selects = _cqlParser.ParseCqlExpresion(cql);
            var resolver = new UnionResolver();

            foreach (var select in selects)
            {
                resolver.AddSet(ProcessSelect(select));
            }

            return resolver.Resolve();
        }
        /// <summary>
        ///     Process the select statement and returns all the results in a Catalog Object List
        /// </summary>
        /// <param name="select">Select expression</param>
        /// <returns>
        ///     <see cref="List{T}">All results</see>
        /// </returns>
        private List<CatalogObject> ProcessSelect(BasicCqlParser.Select select)
        {
            var childResolver = new ChildrenResolver();

            // Child selects are resolved first, and their results are kept only when their parent
            // appears in this select's own matches.
            foreach (var child in select.Children)
            {
                childResolver.AddSet(ProcessSelect(child));
            }

            // A root filter returns every object and bypasses the other filters, the child selects
            // and content removal.
            if (select.Filter.Root != null)
            {
                return new List<CatalogObject>(_objectsById.Values);
            }

            var intersection = new IntersectionResolver();

            if (select.Filter.Type != null)
            {
                intersection.AddSet(ProcessTypeFilter(select.Filter.Type));
            }
            if (select.Filter.Guids != null)
            {
                intersection.AddSet(ProcessIdsFilter(select.Filter.Guids));
            }
            if (select.Filter.ParentGuids != null)
            {
                intersection.AddSet(ProcessParentIdsFilter(select.Filter.ParentGuids));
            }
            if (select.Filter.Name != null)
            {
                intersection.AddSet(ProcessNameFilter(select.Filter.Name));
            }
            if (select.Filter.IndexIncludes != null)
            {
                intersection.AddSet(ProcessIncludes(select.Filter.IndexIncludes));
            }

            // Each filter that is present narrows the result by intersection. If no filter is
            // present the result is null, so only an empty list is returned.
            var resultFilteringsInEachType = intersection.Resolve();

            var removeContent = !select.IncludeContent;

            return childResolver.ResolveAgainstParents(resultFilteringsInEachType, removeContent);
        }

        private List<CatalogObject> ProcessTypeFilter(string type)
        {
            var resultFindingType = _objectsByType.Find(type);
            // A missing key becomes an empty set rather than null, so the intersection then yields
            // no results instead of ignoring the filter.
            return resultFindingType ?? new List<CatalogObject>();
        }

        private List<CatalogObject> ProcessNameFilter(string name)
        {
            var resultFindingName = _objectsByName.Find(name);
            return resultFindingName ?? new List<CatalogObject>();
        }

        private List<CatalogObject> ProcessIdsFilter(List<Guid> guids)
        {
            var resultFindingIds = _objectsById.FindMultiple(guids);
            return resultFindingIds ?? new List<CatalogObject>();
        }

        private List<CatalogObject> ProcessParentIdsFilter(List<Guid> parentGuids)
        {
            var resultFindingIds = _objectsByParentId.FindMultiple(parentGuids);
            return resultFindingIds ?? new List<CatalogObject>();
        }

        private List<CatalogObject> ProcessIncludes(List<BasicCqlParser.WhereIndexInclude> indexIncludes)
        {
            var includeResolver = new UnionResolver();
            foreach (var include in indexIncludes)
            {
                includeResolver.AddSet(ProcessInclude(include));
            }
            // The includes are combined as a union (OR), while each single include is an
            // intersection of its type and its tag expression.
            var taggedObjects = includeResolver.Resolve();
            return taggedObjects ?? new List<CatalogObject>();
        }

        private List<CatalogObject> ProcessInclude(BasicCqlParser.WhereIndexInclude include)
        {
            var intersection = new IntersectionResolver();
            if (include.Type != null)
            {
                intersection.AddSet(ProcessTypeFilter(include.Type));
            }           

            // Tag candidates are narrowed first to objects carrying any named tag, and then to
            // those for which the full expression evaluates true.
            intersection.AddSet(ProcessTag(include.TagExpression));
            return intersection.Resolve();
        }
		
		
		private List<CatalogObject> ProcessTag(BasicCqlParser.TagExpression tagExpression)
        {
            //Add all objects to the union
            var unionOfObjects = new UnionResolver();
            foreach (var tag in tagExpression.Tags)
            {
                unionOfObjects.AddSet(_objectsByTag.Find(tag));
            }

            //Resolve the union
            var objects = unionOfObjects.Resolve();

            //Create Expression
            var evaluator = new ExpressionParser();
            // The expression is parsed once here and then evaluated once per object, with its
            // variables rebound before each evaluation.
            evaluator.ParseExpression(tagExpression.OriginalExpression);

            //Pass the content of the objects to get filtered
            var filtered = objects.Where(@object =>  ApplyExpression(@object, evaluator));

            return filtered.ToList();
        }

        private bool ApplyExpression(CatalogObject @object, ExpressionParser evaluator)
        {
            //Map the variable literals
            foreach (var literal in evaluator.VariableLiterals)
            {
                // A variable whose tag is absent from the object is bound to null, so the
                // expression must cope with null values.
                var value = FindTagInObject(@object, literal.Key);

                literal.Value.InternalValue = value ?? null;
            }

            // The cast throws if the expression does not evaluate to a bool.
            return (bool)evaluator.EvalExpression();
        }

        /// <summary>
        ///     Gets the tag name from a object.
        /// </summary>
        /// <param name="object">that has to contains the tag</param>
        /// <param name="tagName">the name to search</param>
        /// <returns>
        ///     Returns the value if the tag is found, otherwise returns null
        /// </returns>
        private object FindTagInObject(CatalogObject @object, string tagName)
        {
            // Takes the value of the first tag with this name. Tags must be non-null here, which
            // holds for objects reached through the tag index.
            return @object.Tags.Where(tag => tag.Name == tagName).Select(tag => tag.Value).FirstOrDefault();
        }
        #endregion
        #endregion
    }
}
