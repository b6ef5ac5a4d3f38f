/*
 * Builds one relational task row from catalog objects. MapFromCatalog sorts each CatalogObject by
 * its Type, and the same instance gathers fields over several calls. An event-type or artifact
 * object sets identity, workflow, phase, lane, task type and defaults from its JSON Content.
 * Graphics, overridable-property and message-flow objects then add diagram geometry, runtime flags
 * and message targets, but only while both the task and the object are active. The
 * overridable-property pass reads idTaskType, so the event-type object must be mapped first.
 * Guid-to-id lookups, the lane dictionary and queued deletions of multi-instance data all go
 * through the IRelationalObjectUtil passed in.
 */
using System;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    /// <summary>
    ///     Represents a task for a relational database
    /// </summary>
    internal class TaskRelational : IRelationalTask
    {
        /// <summary>
        ///     Whether is a system task or not
        /// </summary>
        public bool? IsSystem { get; set; }

        /// <summary>
        ///     Numeric identifier
        /// </summary>
        public int idTask { get; set; }

        /// <summary>
        ///     Xml definition identifier
        /// </summary>
        public string tskName { get; set; }

        /// <summary>
        ///     target name of the task
        /// </summary>
        public string tskDisplayName { get; set; }

        /// <summary>
        ///     Description of the task
        /// </summary>
        public string tskDescription { get; set; }

        /// <summary>
        ///     Help text for the task
        /// </summary>
        public string tskHelpText { get; set; }

        /// <summary>
        ///     Task duration in days
        /// </summary>
        public int? tskDuration { get; set; }

        /// <summary>
        ///     Allow reassign the task
        /// </summary>
        public bool allowReassign { get; set; }

        /// <summary>
        ///     Numeric identifier for the workflow
        /// </summary>
        public int idWorkflow { get; set; }

        /// <summary>
        ///     Numeric identifier for the phase
        /// </summary>
        public int idPhase { get; set; }

        /// <summary>
        ///     Guid identifier
        /// </summary>
        public Guid guidTask { get; set; }

        /// <summary>
        ///     Numeric identifier for the task type
        /// </summary>
        public int? idTaskType { get; set; }

        /// <summary>
        ///     Numeric identifier for the functional area
        /// </summary>
        public int? idFunctionalArea { get; set; }

        /// <summary>
        ///     Numeric identifier for the subprocess class
        /// </summary>
        public int? idSubWfClass { get; set; }

        /// <summary>
        ///     Numeric identifier for the subprocess type
        /// </summary>
        public int? idSubProcType { get; set; }

        /// <summary>
        ///     Send notification
        /// </summary>
        public bool sendNotification { get; set; }

        /// <summary>
        ///     Cost
        /// </summary>
        public decimal? tskCost { get; set; }

        /// <summary>
        ///     Priority
        /// </summary>
        public int tskPriority { get; set; }

        /// <summary>
        ///     Wait timeout delay
        /// </summary>
        public int? tskWaitDelay { get; set; }

        /// <summary>
        ///     Input type for subprocess mapping
        /// </summary>
        public int idSubProcMappingTypeI { get; set; }

        /// <summary>
        ///     Output type for subprocess mapping
        /// </summary>
        public int idSubProcMappingTypeO { get; set; }

        /// <summary>
        ///     Diagram x pos
        /// </summary>
        public int? DiagramXPos { get; set; }

        /// <summary>
        ///     Diagram y pos
        /// </summary>
        public int? DiagramYPos { get; set; }

        /// <summary>
        ///     Diagram width
        /// </summary>
        public int? DiagramWidth { get; set; }

        /// <summary>
        ///     Diagram height
        /// </summary>
        public int? DiagramHeight { get; set; }

        /// <summary>
        ///     Low tolenrance
        /// </summary>
        public int? tskLowTolerance { get; set; }

        /// <summary>
        ///     High tolerance
        /// </summary>
        public int? tskHighTolerance { get; set; }

        /// <summary>
        ///     Multiinstance factory, now not used
        /// </summary>
        public int? idMultiInstanceFact { get; set; }

        /// <summary>
        ///     Group by attribute (only for backwards compatibility no longer used)
        /// </summary>
        public int? idMultiInstanceGroupByAttrib { get; set; }

        /// <summary>
        ///     Multiinstance Exit mode
        /// </summary>
        public int? idMultiInstanceExitMode { get; set; }

        /// <summary>
        ///     Multiinstance Exit rule
        /// </summary>
        public int? idMultiInstanceExitRule { get; set; }

        /// <summary>
        ///     Multiinstance Guid Exit rule
        /// </summary>
        public Guid? guidMultiInstanceExitRule { get; set; }

        /// <summary>
        ///     Numeric identifier for the task synchronized
        /// </summary>
        public int? idTaskToSync { get; set; }

        /// <summary>
        ///     Is rollback point
        /// </summary>
        public bool isRollbackPoint { get; set; }

        /// <summary>
        ///     Numeric identifier for the subworkflow
        /// </summary>
        public int? idSubWorkflow { get; set; }

        /// <summary>
        ///     Duration including lanes
        /// </summary>
        public int tskExtDuration { get; set; }

        /// <summary>
        ///     Send alarms
        /// </summary>
        public bool sendAlarms { get; set; }

        /// <summary>
        ///     If the task is synchronous or asynchronous
        /// </summary>
        public bool? tskIsAsynchTask { get; set; }

        /// <summary>
        ///     Amount of retries until raising an exeption
        /// </summary>
        public int? tskNumberOfRetries { get; set; }

        /// <summary>
        ///     Mills to it tries agains
        /// </summary>
        public int? tskRetryInterval { get; set; }

        /// <summary>
        ///     Show feedback
        /// </summary>
        public bool? tskShowFeedBack { get; set; }

        /// <summary>
        ///     Asynchronous timeout
        /// </summary>
        public int? tskAsynchTimeout { get; set; }

        /// <summary>
        ///     If task is for compensation
        /// </summary>
        public bool tskCompensation { get; set; }

        /// <summary>
        ///     If task is transactional
        /// </summary>
        public bool tskTransactional { get; set; }

        /// <summary>
        ///     If task is a SubProcess or a transaction
        /// </summary>
        public bool tskEmbedded { get; set; }

        /// <summary>
        ///     Determines if tasks use scope
        /// </summary>
        public bool tskScopeEnabled { get; set; }

        /// <summary>
        ///     ID for the scope definition
        /// </summary>
        public int? idScopeDef { get; set; }

        /// <summary>
        ///     If is a singleton task
        /// </summary>
        public bool tskSingleton { get; set; }

        /// <summary>
        ///     Controls the maxim number of instances a case can have for the same task
        /// </summary>
        public bool tskMultiple { get; set; }

        /// <summary>
        ///     Deploy this task in Action manager
        /// </summary>
        public short dplyTask { get; set; }

        /// <summary>
        ///     duration when task is a timer event
        /// </summary>
        public int? tskTimerEventDuration { get; set; }

        /// <summary>
        ///     Is expanded (for sub processes)
        /// </summary>
        public bool? tskExpanded { get; set; }

        /// <summary>
        ///     Expanded width
        /// </summary>
        public int? tskExpandedWidth { get; set; }

        /// <summary>
        ///     Expanded height
        /// </summary>
        public int? tskExpandedHeight { get; set; }

        /// <summary>
        ///     Indicates compensation target task
        /// </summary>
        public int? idCompensationTargetTask { get; set; }

        /// <summary>
        ///     Error code for error events
        /// </summary>
        public int? idErrorCode { get; set; }

        /// <summary>
        ///     Url Help
        /// </summary>
        public string tskURLHelp { get; set; }

        /// <summary>
        ///     Task sub type (ie activity types)
        /// </summary>
        public int? idTaskSubType { get; set; }

        /// <summary>
        ///     Id Task linked to for link events
        /// </summary>
        public int? idTaskLinkTo { get; set; }

        /// <summary>
        ///     Id Task linked from for link events
        /// </summary>
        public int? idTaskLinkFrom { get; set; }

        /// <summary>
        ///     Xpath for multiinstance from entity property
        /// </summary>
        public string MultiInstanceXPath { get; set; }

        /// <summary>
        ///     True if it's a throw event, false if is catch event
        /// </summary>
        public bool? isThrow { get; set; }

        /// <summary>
        ///     Id for the task acording to Entity Message
        /// </summary>
        public int? idTaskMessage { get; set; }

        /// <summary>
        ///     Id for the transition acording to Entity Messages
        /// </summary>
        public int? idTransitionMessage { get; set; }

        /// <summary>
        ///     Id for the Entity Attribute ( CaseXPath )
        /// </summary>
        public string idCaseXPath { get; set; }

        /// <summary>
        ///     Id for the Multi Instance Properties
        /// </summary>
        public int? idMultiInstanceProperty { get; set; }

        /// <summary>
        ///     Idform
        /// </summary>
        public Guid? idForm { get; set; }

        /// <summary>
        ///     Mobile access
        /// </summary>
        public bool tskMobileAccess { get; set; }

        /// <summary>
        ///     Message to show after proccess
        /// </summary>
        public string tskMessageAfterProcess { get; set; }

        /// <summary>
        ///     FormID for the start form
        /// </summary>
        public Guid? idStartForm { get; set; }

        /// <summary>
        ///     Release capability in activities
        /// </summary>
        public bool tskAllowReleaseActivity { get; set; }

        /// <summary>
        ///     Offline as online
        /// </summary>
        public bool offLineAsOnline { get; set; }

        /// <summary>
        ///     Deleted flag
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        ///     Multiinstance information
        /// </summary>
        public BaMultiInstancePropertyRelational BAMultiInstanceProperty { get; set; }

        /// <summary>
        /// Entry point, called once per catalog object that belongs to this task. Each branch fills
        /// only its own group of fields, so calling it for several objects in turn builds the
        /// complete row. An object whose Type matches no branch leaves the task unchanged.
        /// </summary>
        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // Event-type and artifact objects are mapped even when deleted, because they are what
            // set the Deleted flag that the other branches check.
            if (obj.Type == Objects.EVENTTYPE)
            {
                // Sets identity, defaults and the task type. It must run before the
                // overridable-property branch, which needs idTaskType.
                MapFromFlowElement(obj, relationalObjectUtil);
            }
            else if (obj.Type == Objects.GRAPHICSINFO && !Deleted && obj.Deleted == IntEntityState.ACTIVE)
            {
                // Geometry is skipped when either the task or the graphics object is marked
                // deleted. A deleted task therefore keeps whatever diagram values it already had.
                MapFromElementGraphicsInfo(obj, relationalObjectUtil);
            }
            else if (obj.Type == Objects.OVERRIDABLEPROPERTY && !Deleted && obj.Deleted == IntEntityState.ACTIVE)
            {
                // This branch also depends on idTaskType, which the event-type pass assigns.
                MapFromFlowElementOverridableProperties(obj, relationalObjectUtil);
            }
            else if (obj.Type == Objects.MessageFlow && !Deleted && obj.Deleted == IntEntityState.ACTIVE)
            {
                // Message flows add links only between active objects. A deleted flow leaves
                // idTaskMessage, idTransitionMessage and idCaseXPath unchanged.
                MapFromMessageFlow(obj, relationalObjectUtil);
            }
            else if (obj.Type == Objects.Artifact)
            {
                // Artifacts such as groups and text annotations are stored as task rows with their
                // own type codes.
                MapFromArtifact(obj, relationalObjectUtil);
            }
        }

        /// <summary>
        /// Maps a diagram artifact onto the task table. It works like the flow-element path, but
        /// with far fewer defaults and only two recognised element types.
        /// </summary>
        private void MapFromArtifact(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // The catalog Guid is turned into the relational integer key through the util, and the
            // Guid itself is kept in guidTask.
            idTask = relationalObjectUtil.GetRelationGuidId(obj.Id, TableType.Task);
            guidTask = obj.Id;
            tskName = obj.Name;
            // ParentId.Value assumes the artifact has a parent workflow. Nullable.Value throws
            // InvalidOperationException when it is null.
            idWorkflow = relationalObjectUtil.GetRelationGuidId(obj.ParentId.Value, TableType.Workflow);
            // Deleted is true only for IntEntityState.DELETED. Every other state counts as
            // present.
            Deleted = obj.Deleted == IntEntityState.DELETED;

            // A deleted artifact keeps only identity, workflow and the Deleted flag. Its JSON
            // content is not read.
            if (!Deleted)
            {
                var baelement = JObject.Parse(obj.Content);

                // Both milestoneRef and laneRef must be present with a baref.ref Guid string. new
                // Guid throws FormatException on text that is not a Guid.
                var milestoneRef = new Guid(baelement["milestoneRef"]["baref"]["ref"].ToString());
                var lanePositionId = new Guid(baelement["laneRef"]["baref"]["ref"].ToString());
                // The lane reference in the JSON points at a lane position, not a lane. The util
                // dictionary translates it to the lane Guid, and the indexer throws
                // KeyNotFoundException if that position is not in the dictionary.
                var laneId = relationalObjectUtil.GetAreaPositionToAreaDictionary()[lanePositionId];
                idPhase = relationalObjectUtil.GetRelationGuidId(milestoneRef, TableType.Phase);
                idFunctionalArea = relationalObjectUtil.GetRelationGuidId(laneId, TableType.FunctionalArea);
                // These fixed values are always written for artifacts, whatever the element type.
                tskDuration = 0;
                idSubProcMappingTypeI = 1;
                idSubProcMappingTypeO = 1;

                // The null-conditional leaves elementType null when the key is missing.
                // string.Compare then returns nonzero against both literals, so neither branch
                // runs.
                var elementType = baelement["elementType"]?.ToString();
                // The comparison ignores case. For example, "group" and "GROUP" both take this
                // branch.
                if (string.Compare(elementType, "Group", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    tskDisplayName = baelement["displayName"]?.ToString();
                    // Type code 28 is written as a literal, not through the TaskType enum.
                    idTaskType = 28;
                }

                // Not an else-if. The two literals can never both match, so at most one branch
                // sets idTaskType. Any other element type leaves idTaskType as it was.
                if (string.Compare(elementType, "TextAnnotation", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    // The annotation text is stored in tskDescription. It stays null when text or
                    // text.content is missing.
                    tskDescription = baelement["text"]?["content"]?.ToString();
                    // Type code 22 is written as a literal, not through the TaskType enum.
                    idTaskType = 22;
                }
            }
        }

        /// <summary>
        /// Records where a message flow ends. This fills the message fields of this task; it does
        /// not set the task's identity.
        /// </summary>
        private void MapFromMessageFlow(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            var baelement = JObject.Parse(obj.Content);
            // targetRef.baref.ref is required and must parse as a Guid.
            var targetRef = new Guid(baelement["targetRef"]["baref"]["ref"].ToString());
            // The case XPath stays null if any step of runtime.xpathRef.baxpath.xpath is missing.
            idCaseXPath = baelement["runtime"]?["xpathRef"]?["baxpath"]?["xpath"]?.ToString();

            // The target is first looked up as a task. The IfExists variant returns a nullable id,
            // which is checked next.
            idTaskMessage = relationalObjectUtil.GetRelationGuidIdIfExists(targetRef,
                TableType.Task);

            // Only when no task id comes back is the same Guid looked up as a transition, so at
            // most one of the two ids is filled here. If a task is found, idTransitionMessage
            // keeps its previous value.
            if (!idTaskMessage.HasValue)
            {
                idTransitionMessage = relationalObjectUtil.GetRelationGuidIdIfExists(targetRef,
                    TableType.Transition);
            }
        }

        /// <summary>
        /// Reads the per-type runtime settings that can be overridden. Which keys are read depends
        /// on the task type the event-type pass already assigned.
        /// </summary>
        private void MapFromFlowElementOverridableProperties(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // idTaskType.Value throws InvalidOperationException if no type has been assigned yet.
            // The cast to TaskType accepts any integer, and a value with no case below leaves the
            // task unchanged.
            var taskType = (TaskType)idTaskType.Value;
            var baelement = JObject.Parse(obj.Content);

            // Types not listed in any case read nothing from this object.
            switch (taskType)
            {
                // Human-step types share the same four flags. A missing key becomes false rather
                // than keeping the value set by the flow-element pass. For example, a missing
                // mobileAccess turns the default true into false.
                case TaskType.UserInteraction:
                case TaskType.Singleton:
                case TaskType.ConditionalTask:
                    allowReassign = baelement["allowReassign"]?.ToObject<bool>() ?? false;
                    sendNotification = baelement["notify"]?.ToObject<bool>() ?? false;
                    tskMobileAccess = baelement["mobileAccess"]?.ToObject<bool>() ?? false;
                    tskAllowReleaseActivity = baelement["canReleaseActivity"]?.ToObject<bool>() ?? false;
                    break;
                // Automated and subprocess types keep missing values as null, with no ?? default.
                // Missing retries, interval, feedback or timeout therefore clear any earlier
                // value.
                case TaskType.SubProcess:
                case TaskType.Automatic:
                case TaskType.Module:
                case TaskType.SubProcessMultiInstance:
                    tskNumberOfRetries = baelement["numberOfRetries"]?.ToObject<int>();
                    tskRetryInterval = baelement["retryInterval"]?.ToObject<int>();
                    tskShowFeedBack = baelement["showFeedback"]?.ToObject<bool>();
                    tskAsynchTimeout = baelement["asynchronousTimeOut"]?.ToObject<int>();
                    break;
                // offlineAsOnline is read without a null-conditional, so this key is expected for
                // start tasks.
                case TaskType.Start:
                    offLineAsOnline = baelement["offlineAsOnline"].ToObject<bool>();
                    break;
                // Events use the key canReleaseEvent for the same release flag that activities
                // read from canReleaseActivity. tskMessageAfterProcess becomes null when the key
                // is missing.
                case TaskType.Event:
                    allowReassign = baelement["allowReassign"]?.ToObject<bool>() ?? false;
                    sendNotification = baelement["notify"]?.ToObject<bool>() ?? false;
                    tskAllowReleaseActivity = baelement["canReleaseEvent"]?.ToObject<bool>() ?? false;
                    tskMessageAfterProcess = baelement["messageAfterProcess"]?.ToString();
                    break;
            }
        }

        /// <summary>
        /// Copies the element's diagram box and, for expandable shapes, its expanded size into the
        /// Diagram and tskExpanded fields.
        /// </summary>
        private void MapFromElementGraphicsInfo(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // The content must contain both a size and a location object. Indexing a missing one
            // yields null, and the next lines then fail.
            var baelement = JObject.Parse(obj.Content);
            var size = baelement["size"];
            var location = baelement["location"];

            // Width, height, x and y are read as text and converted through the util's
            // StringToInt, not through Json.NET's own conversion.
            DiagramWidth = relationalObjectUtil.StringToInt(size["width"].ToString());
            DiagramHeight = relationalObjectUtil.StringToInt(size["height"].ToString());
            DiagramXPos = relationalObjectUtil.StringToInt(location["x"].ToString());
            DiagramYPos = relationalObjectUtil.StringToInt(location["y"].ToString());

            // The expanded block is optional. Without it the three tskExpanded fields keep their
            // previous values.
            var expanded = baelement["expanded"];
            if (expanded != null)
            {
                var expandedSize = expanded["size"];
                // isExpanded may be missing, leaving tskExpanded null. The expanded width and
                // height, by contrast, are required once the block exists.
                tskExpanded = expanded["isExpanded"]?.ToObject<bool>();
                tskExpandedWidth = expandedSize["width"].ToObject<int>();
                tskExpandedHeight = expandedSize["height"].ToObject<int>();
            }
        }

        /// <summary>
        /// Maps from flow element.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="relationalObjectUtil">The relational object util.</param>
        private void MapFromFlowElement(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // Using the object identifier as the element idTask
            idTask = relationalObjectUtil.GetRelationGuidId(obj.Id, TableType.Task);
            // ParentId.Value requires a parent workflow id on every flow element.
            idWorkflow = relationalObjectUtil.GetRelationGuidId(obj.ParentId.Value, TableType.Workflow);
            tskName = obj.Name;
            // Keeping the catalog Guid lets later lookups by Guid find this row.
            guidTask = obj.Id;

            // when loads model from XML all elements are loaded by default
            tskDuration = 0;
            // These defaults are written before the content is read, so any field the element type
            // does not fill gets a known value instead of one left from an earlier mapping of this
            // instance. Value 3 and the two 1 values are literals, not decoded here.
            idSubProcType = 3;
            idSubProcMappingTypeI = 1;
            idSubProcMappingTypeO = 1;
            tskTransactional = false;
            tskEmbedded = false;
            tskPriority = 0;
            tskMultiple = false;
            // The catalog object's MetadataState is cast to short and becomes the deploy flag.
            dplyTask = (short)obj.MetadataState;
            offLineAsOnline = false;
            tskCost = 0;
            tskSingleton = false;
            tskTimerEventDuration = 0;
            // Mobile access starts true here. The overridable-property pass may later set it from
            // mobileAccess.
            tskMobileAccess = true;
            Deleted = obj.Deleted == IntEntityState.DELETED;

            // Form links and the sync target are cleared up front. Only the element types that
            // read them set them again below.
            idForm = null;
            idStartForm = null;
            idTaskToSync = null;

            // When task are deleted a corpse task is inserted, used for conditions
            if (!Deleted)
            {
                // Content is parsed only for active elements. A deleted task keeps just identity,
                // defaults and the Deleted flag.
                var baelement = JObject.Parse(obj.Content);

                // Phase and lane are resolved in the same way as for artifacts, with the same
                // requirements on milestoneRef, laneRef and the lane dictionary.
                var milestoneRef = new Guid(baelement["milestoneRef"]["baref"]["ref"].ToString());
                var lanePositionId = new Guid(baelement["laneRef"]["baref"]["ref"].ToString());
                var laneId = relationalObjectUtil.GetAreaPositionToAreaDictionary()[lanePositionId];
                idPhase = relationalObjectUtil.GetRelationGuidId(milestoneRef, TableType.Phase);
                idFunctionalArea = relationalObjectUtil.GetRelationGuidId(laneId, TableType.FunctionalArea);
                tskDisplayName = baelement["displayName"]?.ToString();
                // The raw description text passes through the util's FormatDescription before it
                // is stored.
                tskDescription = relationalObjectUtil.FormatDescription(baelement["description"]?.ToString());
                tskURLHelp = baelement["urlHelp"]?.ToString();
                // A missing isThrow or isForCompensation is stored as false, never null.
                isThrow = baelement["isThrow"]?.ToObject<bool>() ?? false;
                tskCompensation = baelement["isForCompensation"]?.ToObject<bool>() ?? false;

                // elementType is required and is matched to ElementType ignoring case. Enum.Parse
                // throws ArgumentException for a name it does not know.
                var basetype = (ElementType)Enum.Parse(typeof(ElementType), baelement["elementType"].ToString(), true);
                // Element types with no case, apart from the shared steps around the switch, leave
                // idTaskType as it was.
                switch (basetype)
                {
                    case ElementType.AbstractTask:
                    case ElementType.UserTask:
                    case ElementType.ServiceTask:
                    case ElementType.SendTask:
                    case ElementType.ScriptTask:
                    case ElementType.ReceiveTask:
                    case ElementType.ManualTask:
                        // taskType is required for every activity. Its text decides the relational
                        // type, and for example "User" maps to UserInteraction.
                        var taskType = baelement["taskType"].ToString();
                        idTaskType = GetActivityTaskTypeFromString(taskType);

                        // Only these four activity kinds read runtime settings. Send, Receive and
                        // any other kind keep the defaults set above.
                        if (taskType == "User" || taskType == "Manual" || taskType == "Service" || taskType == "Script")
                        {
                            var runtime = baelement["runtime"];

                            if (runtime != null)
                            {
                                tskHelpText = runtime["helpText"]?.ToString();
                                tskURLHelp = runtime["urlHelp"]?.ToString();
                                // A missing cost, duration or priority becomes 0 and a missing
                                // singleton flag becomes false, so the defaults hold when the
                                // runtime block lacks them.
                                tskCost = runtime["cost"]?.ToObject<decimal>() ?? 0;
                                tskDuration = runtime["duration"]?.ToObject<int>() ?? 0;
                                tskPriority = runtime["priority"]?.ToObject<int>() ?? 0;
                                tskSingleton = runtime["isSingleton"]?.ToObject<bool>() ?? false;
                                tskTimerEventDuration = runtime["timerEventDuration"]?.ToObject<int>() ?? 0;
                                tskMessageAfterProcess = runtime["messageAfterProcess"]?.ToString();
                                var isConditional = runtime["isConditional"]?.ToObject<bool>() ?? false;

                                // A conditional user task is stored as ConditionalTask instead of
                                // UserInteraction.
                                if (taskType == "User" && isConditional)
                                {
                                    idTaskType = GetActivityTaskTypeFromString("Conditional");
                                }

                                // Checked after the conditional test, so singleton wins. For
                                // example, a User task with isConditional true and isSingleton
                                // true becomes UserInteraction, then ConditionalTask, then finally
                                // Singleton.
                                if (taskType == "User" && tskSingleton)
                                {
                                    idTaskType = GetActivityTaskTypeFromString("Singleton");
                                }

                                var idFormRef = runtime["mainFormRef"]?["baref"]?["ref"].ToString();
                                // An empty or missing form reference leaves idForm null.
                                idForm = !string.IsNullOrEmpty(idFormRef)
                                    ? new Guid(idFormRef)
                                    : (Guid?)null;

                                // User and manual tasks turn on scope.
                                if (taskType == "User" || taskType == "Manual")
                                {
                                    tskScopeEnabled = true;
                                }

                                if (taskType == "Service")
                                {
                                    // tskIsAsynchTask is null when asynchronousBehavior or
                                    // isAsynchronous is missing.
                                    tskIsAsynchTask = runtime["asynchronousBehavior"]?["isAsynchronous"]?.ToObject<bool>();
                                }
                            }
                        }
                        break;

                    // All event shapes share this branch. The type comes first from the first
                    // event definition and then from the element type itself.
                    case ElementType.NoneStart:
                    case ElementType.TimerStart:
                    case ElementType.MessageStart:
                    case ElementType.SignalStart:
                    case ElementType.NoneIntermediate:
                    case ElementType.TimerIntermediate:
                    case ElementType.MessageIntermediate:
                    case ElementType.SignalIntermediate:
                    case ElementType.LinkIntermediate:
                    case ElementType.ConditionalIntermediate:
                    case ElementType.NoneEnd:
                    case ElementType.MessageEnd:
                    case ElementType.SignalEnd:
                    case ElementType.ErrorEnd:
                    case ElementType.CancelEnd:
                    case ElementType.TerminateEnd:
                        // Only the first event definition decides the type. The loop below may
                        // still look at the others for timer data.
                        var eventDefinitions = baelement["eventDefinitions"] as JArray;
                        var eventDefinition = eventDefinitions.FirstOrDefault();

                        if (eventDefinition != null)
                        {
                            // Event definition available, since using BPMN we gain some insight on the element behaviour
                            var eventType = baelement["eventType"].ToString();
                            var eventDefinitionType = eventDefinition["eventDefinitionType"].ToString();

                            var taskTypeFromBaseType = GetEventTaskTypeFromString(true, eventDefinitionType, eventType);
                            // A null result keeps whatever value idTaskType already held. This
                            // line has the same effect as ??.
                            idTaskType = taskTypeFromBaseType.HasValue ? taskTypeFromBaseType : idTaskType;

                            // Need to look for multiple timer definitions
                            if (eventDefinitionType == "Timer")
                            {
                                // The loop takes cost and duration from the first timer definition
                                // that has a runtime block, then stops. The cost stays null when
                                // that block has no cost.
                                foreach (var jToken in eventDefinitions)
                                {
                                    var runtime = jToken["runtime"];
                                    if (runtime != null)
                                    {
                                        tskCost = runtime["cost"]?.ToObject<decimal>();
                                        tskDuration = runtime["duration"]?.ToObject<int>() ?? 0;
                                        break;
                                    }
                                }
                            }
                        }

                        // Element type mapping
                        var taskTypeFromElementType = GetEventTaskTypeFromString(false, baelement["elementType"].ToString(), string.Empty);
                        // For example, a NoneStart with no definitions gets null from the first
                        // step, then Start here.
                        idTaskType = taskTypeFromElementType.HasValue ? taskTypeFromElementType : idTaskType;

                        // Attributes mapping for Events, independently of event definition
                        var eventData = baelement["runtime"];
                        // A runtime block on the element overwrites the timer cost from the loop
                        // above. A missing cost here sets tskCost to null.
                        if (eventData != null)
                        {
                            tskHelpText = eventData["helpText"]?.ToString();
                            tskURLHelp = eventData["urlHelp"]?.ToString();
                            tskPriority = eventData["priority"]?.ToObject<int>() ?? 0;
                            tskCost = eventData["cost"]?.ToObject<decimal>();
                            tskScopeEnabled = true; // Scope is enabled on all events                        

                            // Only a plain start event, one whose type became Start through
                            // NoneStart, takes two forms. Message, timer and signal starts go to
                            // the else branch.
                            if (idTaskType == (int)TaskType.Start)
                            {
                                var offlineFormRef = eventData["offlineFormRef"]?["baref"]?["ref"].ToString();
                                var mainFormRef = eventData["mainFormRef"]?["baref"]?["ref"].ToString();

                                // For start events idForm holds the offline form, while the main
                                // form goes to idStartForm.
                                idForm = !string.IsNullOrEmpty(offlineFormRef)
                                ? new Guid(offlineFormRef)
                                : (Guid?)null;

                                idStartForm = !string.IsNullOrEmpty(mainFormRef)
                                    ? new Guid(mainFormRef) :
                                    (Guid?)null;
                            }
                            else
                            {
                                // Every other event stores its main form in idForm, and
                                // idStartForm stays null from the reset above.
                                var idFormRef = eventData["mainFormRef"]?["baref"]?["ref"].ToString();
                                idForm = !string.IsNullOrEmpty(idFormRef)
                                    ? new Guid(idFormRef)
                                    : (Guid?)null;
                            }
                        }

                        break;
                    case ElementType.ExclusiveGateway:
                    case ElementType.ParallelGateway:
                    case ElementType.EventBasedGateway:
                    case ElementType.ComplexGateway:
                    case ElementType.InclusiveGateway:
                        // gatewayDirection must be present. Enum.Parse throws on null and matches
                        // the name ignoring case.
                        var gatewayDirection = baelement["gatewayDirection"]?.ToString();
                        var gatewayType = (GatewayDirection)Enum.Parse(typeof(GatewayDirection), gatewayDirection, true);
                        // For example, ExclusiveGateway with Converging becomes XOrJoin. The same
                        // gateway with any other direction becomes XOrSplit.
                        idTaskType = GetGatewayTaskTypeFromString(basetype, gatewayType);

                        // Sync target and form are read only for inclusive and complex gateways
                        // that have a runtime block. Other gateways keep the nulls from the reset.
                        var gatewayData = baelement["runtime"];
                        if (gatewayData != null)
                        {
                            // If inclusive or complex
                            if (basetype == ElementType.InclusiveGateway || basetype == ElementType.ComplexGateway)
                            {
                                // The task to synchronize is stored as its relational task id,
                                // resolved from the referenced Guid through GetRelationGuidId.
                                var idTaskToSyncRef = gatewayData["taskToSynchronize"]?["baref"]?["ref"].ToString();
                                idTaskToSync = !string.IsNullOrEmpty(idTaskToSyncRef)
                                    ? relationalObjectUtil.GetRelationGuidId(new Guid(idTaskToSyncRef), TableType.Task)
                                    : (int?)null;

                                var idFormRef = gatewayData["mainFormRef"]?["baref"]?["ref"].ToString();
                                idForm = !string.IsNullOrEmpty(idFormRef)
                                    ? new Guid(idFormRef)
                                    : (Guid?)null;
                            }
                        }

                        // Complexgateway 
                        if (basetype == ElementType.ComplexGateway)
                        {
                            // Among gateways, only the complex gateway sets scope.
                            tskScopeEnabled = true; // Scope is enabled only on complexgateway
                        }
                        break;
                    case ElementType.SubProcess:
                    case ElementType.CallActivity:
                        // Embedded subprocesses and call activities share their runtime settings.
                        // The type is decided afterwards from the element's own kind.
                        var subprocessData = baelement["runtime"];

                        if (subprocessData != null)
                        {
                            tskCost = subprocessData["cost"]?.ToObject<decimal>() ?? 0;
                            tskDuration = subprocessData["duration"]?.ToObject<int>() ?? 0;
                            // Unlike cost and duration, priority has no null-conditional, so a
                            // runtime block is expected to contain it.
                            tskPriority = subprocessData["priority"].ToObject<int>();
                            // Both mapping types must name a SubProcessMappingType member in the
                            // exact case, because this Enum.Parse is case-sensitive. A mapping
                            // type missing from the runtime block fails the ToString call on this
                            // line.
                            idSubProcMappingTypeI = (int)Enum.Parse(typeof(SubProcessMappingType), subprocessData["inputMappingType"].ToString());
                            idSubProcMappingTypeO = (int)Enum.Parse(typeof(SubProcessMappingType), subprocessData["outputMappingType"].ToString());

                            var subprocessType = subprocessData["subProcessType"]?.ToString();
                            var exitMode = subprocessData["exitMode"]?.ToString();
                            // Subprocess type and exit mode are optional. When absent,
                            // idSubProcType keeps the default set above and
                            // idMultiInstanceExitMode keeps its previous value.
                            if (!string.IsNullOrEmpty(subprocessType))
                            {
                                idSubProcType = (int)Enum.Parse(typeof(SubProcessType), subprocessType);
                            }

                            if (!string.IsNullOrEmpty(exitMode))
                            {
                                idMultiInstanceExitMode = (int)Enum.Parse(typeof(MultiInstanceExitMode), exitMode);
                            }

                            var idSubworkflow = subprocessData["subWorkflowRef"]?["baref"]?["ref"].ToString();
                            // The subworkflow is resolved with the IfExists lookup, so its
                            // nullable result is stored unchanged.
                            idSubWorkflow = !string.IsNullOrEmpty(idSubworkflow)
                               ? relationalObjectUtil.GetRelationGuidIdIfExists(new Guid(idSubworkflow), TableType.Workflow)
                               : (int?)null;

                            var idGuidMultiInstance = subprocessData["exitRuleRef"]?["baref"]?["ref"].ToString();
                            // The exit rule is kept as a Guid here. idMultiInstanceExitRule is not
                            // set in this method.
                            guidMultiInstanceExitRule = !string.IsNullOrEmpty(idGuidMultiInstance)
                               ? new Guid(idGuidMultiInstance)
                               : (Guid?)null;

                            tskIsAsynchTask = subprocessData["asynchronousBehavior"]?["isAsynchronous"]?.ToObject<bool>();
                        }

                        if (basetype == ElementType.SubProcess)
                        {
                            // Here subProcessType is read from the element itself, not from
                            // runtime. Both "SubProcess" and "Transaction" map to
                            // TaskType.SubProcess.
                            var subprocessType = baelement["subProcessType"]?.ToString();  // Embedded/SubProcess, expanded/collapsed, transaction
                            idTaskType = GetActivityTaskTypeFromString(subprocessType);

                            // Example: "Transaction" sets both transactional and embedded,
                            // "SubProcess" sets embedded only, and any other value leaves
                            // idTaskType null with both flags false.
                            tskTransactional = subprocessType.Equals("Transaction");
                            tskEmbedded = subprocessType.Equals("SubProcess") || tskTransactional;
                            tskTimerEventDuration = 0;
                        }

                        if (basetype == ElementType.CallActivity)
                        {
                            // A call activity counts as multi-instance only when the
                            // multiInstanceLoopCharacteristics key is present. For example,
                            // without it the call activity is stored as Module.
                            var subprocessCallType = baelement["multiInstanceLoopCharacteristics"] == null ? "CallActivity" : "MultiInstance";

                            idTaskType = GetActivityTaskTypeFromString(subprocessCallType);
                        }

                        // Only a multi-instance call activity is marked multiple and gets
                        // multi-instance properties.
                        if (basetype == ElementType.CallActivity && idTaskType == (int)TaskType.SubProcessMultiInstance)
                        {
                            tskMultiple = true;

                            if (subprocessData != null)
                            {
                                // The existing property object is reused when there is one, and
                                // the same catalog object is mapped into it. Its id is then copied
                                // to the task.
                                BAMultiInstanceProperty = BAMultiInstanceProperty ?? new BaMultiInstancePropertyRelational();
                                BAMultiInstanceProperty.MapFromCatalog(obj, relationalObjectUtil);
                                idMultiInstanceProperty = BAMultiInstanceProperty.idMultiInstanceProperty;
                                // MultiInstanceXPath is read from xPathRef, spelled with a capital
                                // P, in the runtime block. It stays null if any step is missing.
                                MultiInstanceXPath = subprocessData["xPathRef"]?["baxpath"]?["xpath"]?.ToString();
                            }
                        }
                        break;
                    case ElementType.DataObject:
                        // A data object takes its type straight from the enum and reads nothing
                        // else.
                        idTaskType = (int)TaskType.DataObject;
                        break;
                }

                // For any active element that is not a multi-instance call activity, existing
                // multi-instance data is queued for deletion. This covers a task that changed away
                // from multi-instance.
                if (!(basetype == ElementType.CallActivity && idTaskType == (int)TaskType.SubProcessMultiInstance))
                {
                    idMultiInstanceProperty = null;

                    // Remove multiinstance properties
                    DeleteBAMultiInstanceRelations(relationalObjectUtil);
                }
            }
            else
            {
                // Remove multiinstance properties
                DeleteBAMultiInstanceRelations(relationalObjectUtil);
            }
        }

        /// <summary>
        /// Queues the attached multi-instance property and its groups for deletion in the util by
        /// Guid, and sets their Deleted flags. Does nothing when no property is attached.
        /// </summary>
        private void DeleteBAMultiInstanceRelations(IRelationalObjectUtil relationalObjectUtil)
        {
            if (BAMultiInstanceProperty != null)
            {
                relationalObjectUtil.AddMultiInstancePropertyToDelete(BAMultiInstanceProperty.guidMultiInstanceProperty);
                BAMultiInstanceProperty.Deleted = true;
                if (BAMultiInstanceProperty.BAMultiInstanceGroups != null)
                {
                    // Group Guids are queued before the groups are flagged. If the group list is
                    // null, only the property itself is queued.
                    relationalObjectUtil.AddMultiInstanceGroupsToDelete(BAMultiInstanceProperty.BAMultiInstanceGroups.Select(group => group.guidMultiInstanceGroup));
                    foreach (var group in BAMultiInstanceProperty.BAMultiInstanceGroups)
                        group.Deleted = true;
                }
            }
        }

        /// <summary>
        /// Turns the activity kind text into a TaskType code. The match is exact and
        /// case-sensitive, and any unknown text returns null.
        /// </summary>
        private int? GetActivityTaskTypeFromString(string taskType)
        {
            switch (taskType)
            {
                case "User":
                    return (int)TaskType.UserInteraction;
                case "Conditional":
                    return (int)TaskType.ConditionalTask;
                case "Service":
                    return (int)TaskType.Automatic;
                case "Send":
                    return (int)TaskType.SendTask;
                case "Script":
                    return (int)TaskType.ScriptTask;
                case "Receive":
                    return (int)TaskType.ReceiveTask;
                case "Manual":
                    return (int)TaskType.ManualTask;
                case "SubProcess":
                    return (int)TaskType.SubProcess;
                // A transaction maps to the same code as an embedded subprocess. The two are told
                // apart by the tskTransactional flag.
                case "Transaction":
                    return (int)TaskType.SubProcess;
                case "CallActivity":
                    return (int)TaskType.Module;
                case "MultiInstance":
                    return (int)TaskType.SubProcessMultiInstance;
                case "Singleton":
                    return (int)TaskType.Singleton;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Has two modes. With an event definition, type is the definition kind and eventType
        /// narrows it. Without one, type is the element-type name and eventType is ignored.
        /// </summary>
        private int? GetEventTaskTypeFromString(bool hasEVentDefinition, string type, string eventType)
        {
            if (hasEVentDefinition)
            {
                switch (type)
                {
                    // Message and signal events split into start, intermediate (catch or throw)
                    // and end codes.
                    case "Message":
                        switch (eventType)
                        {
                            case "Start":
                                return (int)TaskType.MessageStartEvent;
                            case "IntermediateCatch":
                            case "IntermediateThrow":
                                return (int)TaskType.MessageIntEvent;
                            case "End":
                                return (int)TaskType.MessageEndEvent;
                        }
                        break;
                    case "Signal":
                        switch (eventType)
                        {
                            case "Start":
                                return (int)TaskType.SignalStartEvent;
                            case "IntermediateCatch":
                            case "IntermediateThrow":
                                return (int)TaskType.SignalIntEvent;
                            case "End":
                                return (int)TaskType.SignalEndEvent;
                        }
                        break;
                    // Only a timer start or an intermediate catch has a code. A timer with
                    // IntermediateThrow or End falls through to null.
                    case "Timer":
                        switch (eventType)
                        {
                            case "Start":
                                return (int)TaskType.StartTimer;
                            case "IntermediateCatch":
                                return (int)TaskType.IntermediateTimer;
                        }
                        break;
                    // Link, conditional, error, cancel and terminate definitions each have one
                    // code, whatever the event type.
                    case "Link":
                        return (int)TaskType.LinkEvent;
                    case "Conditional":
                        return (int)TaskType.ConditionalIntEvent;
                    case "Error":
                        return (int)TaskType.ErrorEndEvent;
                    case "Cancel":
                        return (int)TaskType.CancellationException;
                    case "Terminate":
                        return (int)TaskType.Terminate;
                }
                return null;
            }

            // Without a definition, only the four plain or terminate element names have codes. For
            // example, "NoneEnd" gives EndNone and "MessageEnd" gives null.
            switch (type)
            {
                case "NoneStart":
                    return (int)TaskType.Start;
                case "NoneIntermediate":
                    return (int)TaskType.Event;
                case "NoneEnd":
                    return (int)TaskType.EndNone;
                case "TerminateEnd":
                    return (int)TaskType.Terminate;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Picks a gateway code from the gateway kind and its direction. An unlisted kind returns
        /// null.
        /// </summary>
        private int? GetGatewayTaskTypeFromString(ElementType elementType, GatewayDirection gatewayDirection)
        {
            switch (elementType)
            {
                case ElementType.ExclusiveGateway:
                    // Exclusive and parallel gateways treat Converging as a join and every other
                    // direction as a split.
                    if (gatewayDirection == GatewayDirection.Converging)
                    {
                        return (int)TaskType.XOrJoin;
                    }
                    else
                    {
                        return (int)TaskType.XOrSplit;
                    }
                case ElementType.ParallelGateway:
                    if (gatewayDirection == GatewayDirection.Converging)
                    {
                        return (int)TaskType.AndJoin;
                    }
                    else
                    {
                        return (int)TaskType.AndSplit;
                    }
                case ElementType.ComplexGateway:
                    // Complex and inclusive gateways test the opposite way: Diverging is a split
                    // and every other direction is a join.
                    if (gatewayDirection == GatewayDirection.Diverging)
                    {
                        return (int)TaskType.ComplexGateway;
                    }
                    else
                    {
                        return (int)TaskType.ConditionalJoin;
                    }
                case ElementType.InclusiveGateway:
                    if (gatewayDirection == GatewayDirection.Diverging)
                    {
                        return (int)TaskType.Split;
                    }
                    else
                    {
                        return (int)TaskType.ORJOINTaskType;
                    }
                case ElementType.EventBasedGateway:
                    // An event-based gateway always maps to Wait, whatever its direction.
                    return (int)TaskType.Wait;
                default:
                    return null;
            }
        }
    }
}
