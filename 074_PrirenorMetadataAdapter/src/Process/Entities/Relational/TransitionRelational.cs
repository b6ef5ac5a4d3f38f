/*
 * Builds the relational row for a process transition, together with its child condition rows and
 * diagram point rows, gathering data from several catalog objects into one instance.
 * MapFromCatalog dispatches on object type. FlowElement and Artifact objects fill ids, names,
 * endpoints and transition type through MapFromFlowElement. ElementGraphicsInfo objects fill ports
 * and bend points. Graphics mapping reads Deleted and idTransition, and artifact deletion compares
 * guidTransition, so these rely on the element having been mapped on the same instance first.
 * Catalog guids become integer ids through IRelationalObjectUtil, and source references must
 * already be in its catalog dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Catalog;
using Prirenor.Metadata.Process.Catalog;
using Newtonsoft.Json.Linq;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Injection;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    /// <summary>
    /// Task route for movement of a token in a process process
    /// </summary>
    internal class TransitionRelational : IRelationalTransition
    {
        /// <summary>
        /// Both child sets start empty, so the mapping methods can search and add to them without
        /// null checks.
        /// </summary>
        public TransitionRelational()
        {
            this.TransitionDiagrams = new HashSet<TransitionDiagramRelational>();
            this.TransitionConditions = new HashSet<TransitionConditionRelational>();
        }

        /// <summary>
        /// Is this row a system data or not
        /// </summary>
        public bool? IsSystem { get; set; }
        public int idTransition { get; set; }
        public string trName { get; set; }
        public string trDisplayName { get; set; }
        public string trDescription { get; set; }
        public int? idTaskFrom { get; set; }
        public int? idTaskTo { get; set; }
        public int? idWorkflow { get; set; }
        public Guid guidTransition { get; set; }
        public int? DiagramXPos { get; set; }
        public int? DiagramYPos { get; set; }
        public int? DiagramWidth { get; set; }
        public int? DiagramHeight { get; set; }
        public byte? trDefaultOption { get; set; }
        public byte idTransitionType { get; set; }
        public short dplyTransition { get; set; }
        public int? trStartPort { get; set; }
        public int? trEndPort { get; set; }
        public int? idErrorCode { get; set; }
        public bool Deleted { get; set; }

        /// <summary>
        /// Bend point rows are kept across graphics mappings so that existing rows are reused by
        /// DiagramOrder rather than recreated.
        /// </summary>
        public HashSet<TransitionDiagramRelational> TransitionDiagrams { get; set; }
        /// <summary>
        /// Condition rows are matched by idTransition and Deleted; in the shown code at most one is
        /// active per transition.
        /// </summary>
        public HashSet<TransitionConditionRelational> TransitionConditions { get; set; }

        /// <summary>
        /// Maps a catalog transition information to a relational one
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // FlowElement: Sequence flow
            if (obj.Type == Prirenor.Catalog.Objects.FlowElement)
            {
                // Any object type other than these three leaves the instance unchanged.
                this.MapFromFlowElement(obj, relationalObjectUtil);
                return;
            }
            // ElementGraphicsInfo
            else if (obj.Type == Prirenor.Catalog.Objects.ElementGraphicsInfo)
            {
                this.MapFromElementGraphicsInfo(obj, relationalObjectUtil);
                return;
            }
            else if (obj.Type == Prirenor.Catalog.Objects.Artifact)
            {
                this.MapFromArtifact(obj, relationalObjectUtil);
                return;
            }
        }

        /// <summary>
        /// Artifacts are mapped only when they are associations, or when a deleted artifact is the
        /// very one this instance was built from. Any other artifact is ignored.
        /// </summary>
        private void MapFromArtifact(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // Delete data asociated with that artifact
            if (obj.Deleted == 1 && this.guidTransition == obj.Id)
            {
                // A deleted artifact takes the flow element path, which marks this row deleted and
                // remaps its active condition as deleted.
                this.MapFromFlowElement(obj, relationalObjectUtil);
                return;
            }

            if (obj.Deleted == 0)
            {
                JObject runtimeInfo = JObject.Parse(obj.Content);
                string artifactType = runtimeInfo["artifactType"]?.ToString();
                // The artifactType comparison uses the exact enum name text, so the case must
                // match.
                if (artifactType == ArtifactType.Association.ToString())
                {
                    // Set before mapping so the later default check keeps Relation instead of
                    // Normal.
                    this.idTransitionType = (byte)TransitionType.Relation;
                    this.MapFromFlowElement(obj, relationalObjectUtil);
                }
            }
        }

        private void MapFromFlowElement(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // The row id, name, guid, state and workflow are set even for deleted objects, so a
            // delete still targets the correct row.
            this.idTransition = relationalObjectUtil.GetRelationGuidId(obj.Id, Adapter.Interfaces.TableType.Transition);
            this.trName = obj.Name;
            this.guidTransition = obj.Id;
            this.dplyTransition = (short)obj.MetadataState;
            // ParentId must hold a value; it is mapped through the Workflow table.
            this.idWorkflow = relationalObjectUtil.GetRelationGuidId((Guid)obj.ParentId, Adapter.Interfaces.TableType.Workflow);
            Deleted = (obj.Deleted == 1);

            if (!Deleted)
            {
                JObject runtimeInfo = JObject.Parse(obj.Content);

                // A missing link at any level of sourceRef.baref.ref or targetRef.baref.ref yields
                // null rather than an exception.
                string sourceRefId = runtimeInfo["sourceRef"]?["baref"]?["ref"]?.ToString();
                string targetRefId = runtimeInfo["targetRef"]?["baref"]?["ref"]?.ToString();
                bool isEvent = false;

                this.trDisplayName = runtimeInfo["displayName"]?.ToString();
                this.trDescription = runtimeInfo["description"]?.ToString();
                // idTaskTo stays null when there is no target reference; otherwise the target guid
                // is mapped through the Task table.
                this.idTaskTo = string.IsNullOrEmpty(targetRefId) ? null : relationalObjectUtil.GetRelationGuidId(new Guid(targetRefId), Adapter.Interfaces.TableType.Task) as int?;

                if (!string.IsNullOrEmpty(sourceRefId))
                {
                    string sourceRuntimeInfo = string.Empty;
                    var sourceRefGuid = new Guid(sourceRefId);
                    // The source element's content must be in the catalog dictionary, because its
                    // event type decides how the transition is typed.
                    if (relationalObjectUtil.GetCatalogDictionary().ContainsKey(sourceRefGuid))
                    {
                        sourceRuntimeInfo = relationalObjectUtil.GetCatalogDictionary()[sourceRefGuid].Content;
                    }
                    else
                    {
                        throw new Exception("References always must come in package");
                    }

                    JObject sourceContent = JObject.Parse(sourceRuntimeInfo);
                    string eventType = sourceContent["eventType"]?.ToString();
                    // Boundary Events transition management
                    if (!string.IsNullOrEmpty(eventType) &&
                        eventType.Contains("Boundary"))
                    {
                        isEvent = true;
                        string sourcesElementType = sourceContent["elementType"].ToString();
                        string attachedEvent = sourceContent["attachedToRef"]?["baref"]["ref"].ToString();
                        // The element type name is parsed ignoring case; a name that is not an
                        // ElementType member throws.
                        Prirenor.Metadata.Adapter.Process.Common.ElementType elementType = (Prirenor.Metadata.Adapter.Process.Common.ElementType)Enum.Parse(typeof(Prirenor.Metadata.Adapter.Process.Common.ElementType), sourcesElementType, true);
                        this.idTransitionType = (byte)this.GetTransitionTypeByElementType(elementType);
                        this.idTaskFrom = string.IsNullOrEmpty(attachedEvent) ? null : relationalObjectUtil.GetRelationGuidId(new Guid(attachedEvent), Adapter.Interfaces.TableType.Task) as int?;
                    }
                }

                // Default value for conditional transition
                if ((!isEvent && obj.Type != Prirenor.Catalog.Objects.Artifact) || this.idTransitionType == 0 || string.IsNullOrEmpty(sourceRefId))
                {
                    this.idTransitionType = (byte)TransitionType.Normal;
                }

                if (!isEvent)
                {
                    // For non-event sources, idTaskFrom is the source element's id mapped through
                    // the Task table, or null when there is no source.
                    this.idTaskFrom = string.IsNullOrEmpty(sourceRefId) ? null : relationalObjectUtil.GetRelationGuidId(new Guid(sourceRefId), Adapter.Interfaces.TableType.Task) as int?;
                }

                // id process TaskFrom must exist in order to create transition conditions
                if (null != this.idTaskFrom)
                {
                    // Condition
                    var conditionType = runtimeInfo["conditionType"]?.ToString() ?? TransitionConditionType.None.ToString();
                    // The result is discarded; the call only throws when conditionType is not a
                    // TransitionConditionType name.
                    Enum.Parse(typeof(TransitionConditionType), conditionType, true);

                    // An existing active condition is reused, so remapping updates one row instead
                    // of adding another.
                    TransitionConditionRelational transitionCondition = this.TransitionConditions.FirstOrDefault(t => t.idTransition == this.idTransition && !t.Deleted);
                    if (null == transitionCondition)
                    {
                        transitionCondition = new TransitionConditionRelational();
                        this.TransitionConditions.Add(transitionCondition);
                    }

                    transitionCondition.MapFromCatalog(obj, relationalObjectUtil);
                    // idTask is set after the condition's own mapping, which does not assign it.
                    transitionCondition.idTask = (int)this.idTaskFrom;
                }

                return;
            }
            
            // On a deleted transition, remapping the active condition sets its Deleted flag from
            // the same object.
            TransitionConditionRelational transCondition = this.TransitionConditions.FirstOrDefault(t => t.idTransition == this.idTransition && !t.Deleted);
            if (null != transCondition)
            {
                transCondition.MapFromCatalog(obj, relationalObjectUtil);
            }
        }

        /// <summary>
        /// MapFromElementGraphicsInfo
        /// </summary>
        /// <param name="obj"></param>
        private void MapFromElementGraphicsInfo(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // Deleted is the value left by an earlier element mapping on this instance, false on a
            // fresh one.
            if (!Deleted)
            {
                JObject diagramInfo = JObject.Parse(obj.Content);
                // An absent port key leaves the port null.
                this.trStartPort = diagramInfo["sourcePort"]?.ToObject<int>();
                this.trEndPort = diagramInfo["targetPort"]?.ToObject<int>();

                // The current rows are snapshotted in path order before clearing, so the points
                // can reuse them by position.
                TransitionDiagramRelational[] diagramRef = TransitionDiagrams.OrderBy(td => td.DiagramOrder).ToArray();
                this.TransitionDiagrams.Clear();
                int ixCounter = 0;
                foreach (JToken point in diagramInfo["points"] as JArray)
                {
                    string x = point["x"]?.ToString();
                    string y = point["y"]?.ToString();
                    TransitionDiagramRelational td;
                    // Example: with 3 old rows and 2 points, rows at orders 0 and 1 are reused,
                    // and the third becomes excess below.
                    if (diagramRef.Length >= ixCounter + 1)
                    {
                        td = diagramRef[ixCounter];
                    }
                    else
                    {
                        // A point beyond the old rows gets a fresh guid and an id from the
                        // TransitionDiagram table, linked to this transition's idTransition.
                        td = new TransitionDiagramRelational();
                        td.guidTransitionDiagram = Guid.NewGuid();
                        td.idTransition = this.idTransition;
                        td.idTransitionDiagram = relationalObjectUtil.GetRelationGuidId(td.guidTransitionDiagram, Adapter.Interfaces.TableType.TransitionDiagram);
                    }

                    td.DiagramOrder = ixCounter;
                    td.DiagramXPos = relationalObjectUtil.StringToInt(x);
                    td.DiagramYPos = relationalObjectUtil.StringToInt(y);
                    td.Deleted = false;
                    // The first point also gives the transition's own diagram position.
                    if (ixCounter == 0)
                    {
                        this.DiagramXPos = td.DiagramXPos;
                        this.DiagramYPos = td.DiagramYPos;
                    }

                    this.TransitionDiagrams.Add(td);
                    ixCounter++;
                }

                // Excess is every old row whose guid is not among the rows just added.
                var excedent = diagramRef.Where(x => !this.TransitionDiagrams.Select(y => y.guidTransitionDiagram).Contains(x.guidTransitionDiagram)).ToList();
                if (excedent.Any())
                {
                    //We have some of them
                    foreach (TransitionDiagramRelational td in excedent)
                    {
                        // Excess rows are kept in the set but flagged deleted, and their guids are
                        // also reported to the util for deletion.
                        td.Deleted = true;
                        this.TransitionDiagrams.Add(td);
                    }

                    relationalObjectUtil.AddPointsToDelete(excedent.Select(x => x.guidTransitionDiagram));
                }
            }
            else
            {
                // When the transition is deleted, every existing bend point is flagged and
                // reported for deletion.
                foreach (TransitionDiagramRelational td in this.TransitionDiagrams)
                {
                    td.Deleted = true;
                }

                relationalObjectUtil.AddPointsToDelete(this.TransitionDiagrams.Select(x => x.guidTransitionDiagram));
            }
        }

        /// <summary>
        /// Maps the element type of a boundary event to a transition type. Sequence flows and any
        /// unlisted type give Normal.
        /// </summary>
        private TransitionType GetTransitionTypeByElementType(Common.ElementType elementType)
        {
            switch (elementType)
            {
                case Common.ElementType.MessageIntermediate:
                    return TransitionType.MessageEvent;

                case Common.ElementType.TimerIntermediate:
                    return TransitionType.TimerEvent;

                case Common.ElementType.ErrorIntermediate:
                    return TransitionType.Error;

                case Common.ElementType.CompensationIntermediate:
                    return TransitionType.Compensation;

                case Common.ElementType.SignalIntermediate:
                    return TransitionType.SignalEvent;

                case Common.ElementType.CancelIntermediate:
                    return TransitionType.Cancel;

                case Common.ElementType.SequenceFlow:
                    return TransitionType.Normal;
                default:
                    return TransitionType.Normal;
            }
        }
    }
}
