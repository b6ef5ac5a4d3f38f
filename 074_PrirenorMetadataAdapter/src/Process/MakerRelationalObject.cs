/*
 * Turns one catalog object into the relational object that represents it, choosing the concrete
 * type from the object's catalog type. There are two parallel paths. One takes
 * MetaDataCatalogObject values, read through a MetadataObjectAdapter cast, with content already
 * deserialized into an IJsonObject. The other takes CatalogObject values, parses their JSON
 * Content itself with JObject, and returns null for deleted tasks, message flows, validation
 * scripts and activity extensions. Diagrams and subprocess references are split by JSON markers
 * into transitions or tasks, message flows become a task keyed by their source reference, and
 * activity extensions recurse to their parent; unknown types and null input yield null.
 */
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.UtilCommon;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Registered as the default singleton implementation; the instance keeps only the two injected
    /// services, so no per-call state is shared between callers.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class MakerRelationalObject : IMakerRelationalObject
    {
        /// <summary>
        /// Reads a GUID out of a named reference property of an IJsonObject; used here for a
        /// message flow's sourceRef.
        /// </summary>
        private readonly IReferenceMapper _referenceMapper;
        /// <summary>
        /// Deserializes a parent's raw Content when an activity extension is resolved through its
        /// parent.
        /// </summary>
        private readonly IJsonDeserializer _jsonDeserializer;

        public MakerRelationalObject(IReferenceMapper referenceMapper, IJsonDeserializer jsonDeserializer)
        {
            _referenceMapper = referenceMapper;
            _jsonDeserializer = jsonDeserializer;
        }
        /// <summary>
        /// Create IRelationalObject From metadataObject
        /// </summary>
        /// <param name="catalogObject"> catalog Object </param>
        /// <param name="catalogObjects"> Dictionary Catalog Objects </param>
        /// <param name="jsonObject"> Content in Json </param>
        /// <returns>IRelationalObject</returns>
        public IRelationalObject CreateRelationalObject(MetaDataCatalogObject catalogObject, Dictionary<Guid, MetaDataCatalogObject> catalogObjects, IJsonObject jsonObject)
        {
            // Stays null for a null catalog object and for any catalog type without a case below.
            IRelationalObject relationalObject = null;
            if (catalogObject != null)
            {

                // The MetaDataCatalogObject must be a MetadataObjectAdapter or the cast throws
                // InvalidCastException, and each Id.Value below throws if Id is null.
                switch (((MetadataObjectAdapter)catalogObject).Type)
                {
                    // Diagrams and subprocess references share one branch; their JSON markers
                    // decide between a transition, a task or nothing (see GetRelationalObject).
                    case Prirenor.Catalog.Objects.PROCESSMODELDIAGRAM:
                    case Prirenor.Catalog.Objects.SUBPROCESSREFERENCE:
                        {
                            relationalObject = GetRelationalObject(catalogObject, jsonObject, relationalObject);
                            break;
                        }

                    // A message flow is represented by a TaskRelational whose guidTask is the GUID
                    // in sourceRef, so it attaches to the element it starts from; Value throws if
                    // sourceRef holds no reference.
                    case Prirenor.Catalog.Objects.MessageFlow:
                        {
                            relationalObject = new TaskRelational
                            {
                                guidTask = _referenceMapper.GetReferenceGuid(jsonObject, "sourceRef").Value
                            };
                            break;
                        }
                    // A task maps directly to a TaskRelational keyed by its own Id.
                    case Prirenor.Catalog.Objects.Task:
                        {
                            relationalObject = new TaskRelational
                            {
                                guidTask = ((MetadataObjectAdapter)catalogObject).Id.Value
                            };
                            break;
                        }
                    case Prirenor.Catalog.Objects.FUNCTION_POSITION_FUNCTIONAL_AREA:
                        {
                            relationalObject = new FunctionalAreaPositionRelational()
                            {
                                guidFunctionalAreaPosition = ((MetadataObjectAdapter)catalogObject).Id.Value
                            };
                            break;
                        }
                    case Prirenor.Catalog.Objects.Phase:
                        {
                            relationalObject = new PhaseRelational
                            {
                                guidPhase = ((MetadataObjectAdapter)catalogObject).Id.Value
                            };
                            break;
                        }
                    // Validation scripts share the WorkflowRelational shape with workflows and are
                    // keyed by their own Id.
                    case Prirenor.Catalog.Objects.Workflow:
                    case Prirenor.Catalog.Objects.VALIDATION_SCRIPT:
                        {
                            relationalObject = new WorkflowRelational
                            {
                                guidWorkflow = ((MetadataObjectAdapter)catalogObject).Id.Value
                            };
                            break;
                        }

                    case Prirenor.Catalog.Objects.MANAGED_ENTITY:
                        {
                            relationalObject = new WfClassRelational
                            {
                                guidWFClass = ((MetadataObjectAdapter)catalogObject).Id.Value
                            };
                            break;
                        }

                    // An activity extension produces nothing of its own; it resolves to whatever
                    // its parent catalog object would produce, by recursing with the parent's
                    // content.
                    case Prirenor.Catalog.Objects.ACTIVITYEXTENSION:
                        {
                            // Looks the extension up again in catalogObjects to read its ParentId,
                            // then gets the parent, or null if the parent is not in the
                            // dictionary.
                            var parent = GetParentCatalogObject(((MetadataObjectAdapter)catalogObject).Id.Value, catalogObjects);
                            if (parent != null)
                            {
                                // The incoming jsonObject belongs to the extension, so the
                                // parent's Content is deserialized to give the recursive call the
                                // parent's JSON; if the parent is itself an activity extension,
                                // the recursion continues up the chain.
                                var httpRequestcatalogObject = _jsonDeserializer.Deserialize(parent.Content);
                                relationalObject = CreateRelationalObject(parent, catalogObjects, httpRequestcatalogObject);
                            }
                            break;
                        }

                    case Prirenor.Catalog.Objects.BAWFCLASSENTITY:
                        {
                            relationalObject = new BaWfClassEntityRelational
                            {
                                GuidWfClassEntity = ((MetadataObjectAdapter)catalogObject).Id.Value
                            };
                            break;
                        }
                }
            }
            return relationalObject;
        }

        /// <summary>
        /// Create IRelationalObject From metadataObject
        /// </summary>
        /// <param name="catalogObject"> metadataObject </param>
        /// <param name="catalogObjects"> Dictionary Catalog Objects </param>
        /// <returns>IRelationalObject</returns>
        public IRelationalObject CreateRelationalObject(CatalogObject catalogObject, Dictionary<Guid, CatalogObject> catalogObjects)
        {
            // Same dispatch as the MetaDataCatalogObject overload, but CatalogObject exposes Type
            // and Id directly and its JSON is parsed here from Content.
            IRelationalObject relationalObject = null;
            if (catalogObject != null)
            {

                switch (catalogObject.Type)
                {
                    case Prirenor.Catalog.Objects.PROCESSMODELDIAGRAM:
                    case Prirenor.Catalog.Objects.SUBPROCESSREFERENCE:
                        {
                            relationalObject = GetRelationalObject(catalogObject, relationalObject);
                            break;
                        }

                    case Prirenor.Catalog.Objects.MessageFlow:
                        {
                            // Deleted objects of the types that check Deleted return null at once,
                            // so the caller skips them; the other types ignore Deleted and are
                            // built even when deleted.
                            if (catalogObject.Deleted != 0)
                            {
                                return null;
                            }
                            // Uses this class's own GetReferenceGuid; Value throws if the content
                            // is empty or has no sourceRef.baref.ref.
                            relationalObject = new TaskRelational
                            {
                                guidTask = GetReferenceGuid(catalogObject.Content, "sourceRef").Value
                            };
                            break;
                        }
                    case Prirenor.Catalog.Objects.Task:
                        {
                            if (catalogObject.Deleted != 0)
                            {
                                return null;
                            }
                            relationalObject = new TaskRelational
                            {
                                guidTask = catalogObject.Id
                            };
                            break;
                        }
                    case Prirenor.Catalog.Objects.FUNCTION_POSITION_FUNCTIONAL_AREA:
                        {
                            relationalObject = new FunctionalAreaPositionRelational()
                            {
                                guidFunctionalAreaPosition = catalogObject.Id
                            };
                            break;
                        }
                    case Prirenor.Catalog.Objects.Phase:
                        {
                            relationalObject = new PhaseRelational
                            {
                                guidPhase = catalogObject.Id
                            };
                            break;
                        }
                    // Unlike the other overload, Workflow and VALIDATION_SCRIPT have separate
                    // cases here, so only the validation script checks Deleted.
                    case Prirenor.Catalog.Objects.Workflow:
                        {
                            relationalObject = new WorkflowRelational
                            {
                                guidWorkflow = catalogObject.Id
                            };
                            break;
                        }

                    case Prirenor.Catalog.Objects.VALIDATION_SCRIPT:
                        {
                            if (catalogObject.Deleted != 0)
                            {
                                return null;
                            }
                            relationalObject = new WorkflowRelational
                            {
                                guidWorkflow = catalogObject.Id
                            };
                            break;
                        }

                    case Prirenor.Catalog.Objects.MANAGED_ENTITY:
                        {
                            relationalObject = new WfClassRelational
                            {
                                guidWFClass = catalogObject.Id
                            };
                            break;
                        }

                    case Prirenor.Catalog.Objects.ACTIVITYEXTENSION:
                        {
                            // Returns null when the parent is missing from catalogObjects or the
                            // extension is deleted, and ParentId.Value throws if ParentId is null.
                            // The parent then goes through this same method, so a deleted parent
                            // of a type that checks Deleted also yields null.
                            if ((!(catalogObjects.ContainsKey(catalogObject.ParentId.Value))) || (catalogObject.Deleted != 0))
                                return null;
                            relationalObject = CreateRelationalObject(catalogObjects[catalogObject.ParentId.Value], catalogObjects);
                            break;
                        }

                    // Objects is the same Prirenor.Catalog.Objects class, reached through the
                    // using directive.
                    case Objects.BAWFCLASSENTITY:
                        {
                            relationalObject = new BaWfClassEntityRelational
                            {
                                GuidWfClassEntity = catalogObject.Id
                            };
                            break;
                        }
                }
            }
            return relationalObject;
        }

        /// <summary>
        /// Get Guid Reference in Content
        /// </summary>
        /// <param name="content">Content In Json</param>
        /// <param name="referenceName">reference Name</param>
        /// <returns></returns>
        public Guid? GetReferenceGuid(string content, string referenceName)
        {
            // Null or empty content gives null instead of a parse error; content that is not JSON
            // still makes JObject.Parse throw.
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }

            JObject processContent = JObject.Parse(content);
            // Follows referenceName, then baref, then ref, and the null-conditional operators turn
            // any missing level into null; for {"sourceRef":{"baref":{"ref":"<guid>"}}} with
            // referenceName sourceRef this yields the guid text.
            var referenceGuid = processContent[referenceName]?["baref"]?["ref"]?.ToString();

            if (!string.IsNullOrEmpty(referenceGuid))
            {
                // new Guid throws FormatException if the ref text is not a GUID.
                return new Guid(referenceGuid);
            }

            return null;
        }

        /// <summary>
        /// Classifies a diagram or subprocess element by its JSON markers, checked in order.
        /// eventType Boundary gives null, so boundary events get no relational object; elementType
        /// SequenceFlow gives a TransitionRelational; artifactType Association gives a
        /// TransitionRelational with idTransitionType 6; anything else becomes a TaskRelational.
        /// The incoming relationalObject is overwritten in every branch, and the comparisons are
        /// exact and case-sensitive.
        /// </summary>
        private static IRelationalObject GetRelationalObject(
            MetaDataCatalogObject catalogObject,
            IJsonObject jsonObject,
            IRelationalObject relationalObject)
        {
            var eventType = jsonObject.GetPropertyValue<string>("eventType");
            var elementType = jsonObject.GetPropertyValue<string>("elementType");
            var artifactType = jsonObject.GetPropertyValue<string>("artifactType");

            // Boundary is tested first, so an element that also carries a SequenceFlow or
            // Association marker is still dropped.
            if (eventType != null && eventType.Equals("Boundary"))
            {
                relationalObject = null;
            }
            else if (elementType != null && elementType.Equals("SequenceFlow"))
            {
                relationalObject = new TransitionRelational
                {
                    guidTransition = ((MetadataObjectAdapter)catalogObject).Id.Value
                };
            }
            else if (artifactType != null && artifactType.Equals("Association"))
            {
                relationalObject = new TransitionRelational
                {
                    guidTransition = ((MetadataObjectAdapter)catalogObject).Id.Value,
                    idTransitionType = 6
                };
            }
            else
            {
                // Fallback: an element with none of the three markers becomes a task keyed by its
                // own Id.
                relationalObject = new TaskRelational
                {
                    guidTask = ((MetadataObjectAdapter)catalogObject).Id.Value,
                };
            }

            return relationalObject;
        }

        /// <summary>
        /// CatalogObject counterpart of the overload above; it reads the same three markers from
        /// JObject-parsed Content with the same order and outcomes.
        /// </summary>
        private static IRelationalObject GetRelationalObject(
            CatalogObject catalogObject,
            IRelationalObject relationalObject)
        {
            // Without content there are no markers to test, so the element yields null instead of
            // defaulting to a task.
            if (string.IsNullOrEmpty(catalogObject.Content))
            {
                return null;
            }
            var jObject = JObject.Parse(catalogObject.Content);

            // ToString on a JSON string token gives the raw text, so the Equals checks below
            // compare against the plain values.
            var eventType = jObject["eventType"]?.ToString();
            var elementType = jObject["elementType"]?.ToString();
            var artifactType = jObject["artifactType"]?.ToString();

            if (eventType != null && eventType.Equals("Boundary"))
            {
                relationalObject = null;
            }
            else if (elementType != null && elementType.Equals("SequenceFlow"))
            {
                relationalObject = new TransitionRelational
                {
                    guidTransition = catalogObject.Id
                };
            }
            else if (artifactType != null && artifactType.Equals("Association"))
            {
                relationalObject = new TransitionRelational
                {
                    guidTransition = catalogObject.Id,
                    idTransitionType = 6
                };
            }
            else
            {
                relationalObject = new TaskRelational
                {
                    guidTask = catalogObject.Id,
                };
            }

            return relationalObject;
        }

        /// <summary>
        /// Finds the entry for catalogId with First, which throws InvalidOperationException if the
        /// key is absent, so the extension must already be in catalogObjects; ParentId.Value
        /// likewise requires a parent to be set.
        /// </summary>
        private MetaDataCatalogObject GetParentCatalogObject(Guid catalogId, Dictionary<Guid, MetaDataCatalogObject> catalogObjects)
        {
            var parentCatalogId = ((MetadataObjectAdapter)catalogObjects.First(c => c.Key == catalogId).Value).ParentId.Value;
            // A parent GUID that is not in the dictionary yields null, and CreateRelationalObject
            // then returns null for the extension.
            if (!catalogObjects.ContainsKey(parentCatalogId))
            {
                return null;
            }
            return catalogObjects[parentCatalogId];
        }
    }
}
