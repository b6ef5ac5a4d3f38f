/*
 * Sits between the query service and the persister: change sets pass through the JSON parser
 * before they are persisted, and query results are deserialized and rendered to JSON by the
 * response builder. Query also records the result count on the thread's current profiler event
 * and, in the background, stores resolved content for objects that lack it. QueryJsonContent uses
 * a separate response shape and also deserializes when the select targets an index.
 */
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Serialization.Interfaces;
using Prirenor.Injection.Attributes;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System;

namespace Prirenor.Catalog.Server
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class QLDataStore : IQLDataStore
    {
        private IQLPersister _persister;
        private ICatalogProfiler _catalogProfiler;
        private IJsonResponseBuilder _jsonResponseBuilder;
        private IFileRepository _repository;
        private ICatalogQLParser _catalogQLJsonParser;
        private IQueryUtil _queryUtil;

        public QLDataStore(IQLPersister persister, IJsonResponseBuilder jsonResponseBuilder, IFileRepository repository,
            ICatalogQLParser catalogQLJsonParser, IQueryUtil queryUtil, ICatalogProfiler catalogProfiler)
        {
            _persister = persister;
            _jsonResponseBuilder = jsonResponseBuilder;
            _repository = repository;
            _catalogQLJsonParser = catalogQLJsonParser;
            _queryUtil = queryUtil;
            _catalogProfiler = catalogProfiler;
        }

        public bool ExecuteChangeSet(ChangeSet changeSet)
        {
            // Actions with null or empty content go to the persister unchanged; the rest are first
            // rewritten in place by the parser's Serialize.
            foreach (var action in changeSet.Actions)
            {
                if(!string.IsNullOrEmpty(action.Content))
                {
                    _catalogQLJsonParser.Serialize(action);
                }
            }

            return _persister.ExecuteChangeSet(changeSet);
        }


        public string Query(Select select, bool loadIndexes = true)
        {
            List<CatalogObject> catalogObjects = _persister.Query(select, loadIndexes);

            var currentCatalogProfilerEvent = _catalogProfiler.GetCurrentProfilerEventInThread();

            // Profiling is optional; with no event on the current thread the count is not
            // recorded.
            if (currentCatalogProfilerEvent != null)
            {
                currentCatalogProfilerEvent.Results = catalogObjects.Count; 
                _catalogProfiler.UpdateEvent(currentCatalogProfilerEvent);
            }

            // Deserialization runs only when the selected items need content, and it has to happen
            // before the response is built from the objects.
            bool isRequiredContent = _queryUtil.IsRequiredContent(select.Items);

            if (isRequiredContent)
            {
                catalogObjects.ForEach(co => _catalogQLJsonParser.Deserialize(co));
            }

            StringBuilder sb = new StringBuilder();

            sb = _jsonResponseBuilder.BuildResponse(select, catalogObjects, sb, _repository);

            if (!isRequiredContent)
            {
                return sb.ToString();
            }

            // Save candidates have no resolved content, non-null content, no override and are not
            // system objects; a null HasOverride or IsSystem counts as false.
            var objectsWithoutContentResolved = catalogObjects.Where(x => string.IsNullOrEmpty(x.StringContentResolved) 
                    && x.Content != null && (!x.HasOverride.HasValue || !x.HasOverride.Value) && (!x.IsSystem.HasValue || !x.IsSystem.Value)).ToList();

            if (!objectsWithoutContentResolved.Any())
            {
                return sb.ToString();
            }

            // The save is started on the thread pool and not awaited, so the response is returned
            // without waiting for it.
            Task.Run(() =>
            {
                _persister.SaveContentResolved(objectsWithoutContentResolved);
            });

            return sb.ToString();
        }

        public string QueryJsonContent(Select select)
        {
            List<CatalogObject> catalogObjects = _persister.Query(select);

            // Because || short-circuits, IsIndexQuery and its multiple-index check run only when
            // content is not already required.
            if(_queryUtil.IsRequiredContent(select.Items) || IsIndexQuery(select))
            {
                catalogObjects.ForEach(currentCatalogObject => _catalogQLJsonParser.Deserialize(currentCatalogObject));
            }

            StringBuilder sb = new StringBuilder();

            sb = _jsonResponseBuilder.BuildResponseJsonContent(select, catalogObjects, sb, _repository);

            return sb.ToString();
        }
        
        private bool IsIndexQuery(Select select)
        {
            var isIndexQuery = false;
            // Example: items [A with Indexes, B without] count 1 and make an index query, two
            // items with Indexes throw, and null Items means no index query.
            if (select.Items != null)
            {
                var numberOfIndexesFromQuery =
                    select.Items.Where(item => item.Indexes != null).Count();

                if (numberOfIndexesFromQuery > 1)
                {
                    throw new InvalidCatalogOperationException("Multiple indexes per select are not supported");
                }

                isIndexQuery = numberOfIndexesFromQuery == 1;
            }

            return isIndexQuery;
        }
    }
}
