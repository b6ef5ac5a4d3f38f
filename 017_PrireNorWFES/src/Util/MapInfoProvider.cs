/*
 * Turns a mapping document into a JSON string of business values. Each call to
 * GetBusinessDataFromMapInfo reads the Map links and Function definitions from the XML. It builds
 * a tree from the destination paths of the links whose toId is -1, then walks that tree to fill a
 * JSON object nested the same way. A node's value comes either from an xpath read on the current
 * entity or the scope, or from a mapping function evaluated from the links that feed it, possibly
 * recursively. When a value is a list of entities it becomes a JSON array, and the node's children
 * are resolved once per element against that element. The scope, credential, culture and resolved
 * entities are fixed by the constructor, while the JSON root, tree, function table and trace are
 * rebuilt on each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.Authentication;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.Web.Interfaces.BL;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon;
using Prirenor.Settings;
using Prirenor.BusinessEntities.Mapping;
using Prirenor.Injection;
using PrireNor.Cache;
using Prirenor.DA.Defs;
using PrireNor.Log;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using Prirenor.Interfaces.Entities;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Util
{
    public class MapInfoProvider
    {
        #region Fields and Properties

        /// <summary>
        /// Gets or sets _process.
        /// </summary>
        /// <value>Process instance.</value>
        private CProcess Process { get; set; }
        /// <summary>
        /// JSON root returned by GetBusinessDataFromMapInfo. Initialize replaces it, so each call
        /// starts from an empty object, and the response-tree root name becomes its top-level key.
        /// </summary>
        private JSONObject businessData = new JSONObject();
        /// <summary>
        /// Maps each function id to its function name, read from doc/Mapping/Functions/Function. A
        /// map whose FromId is above -1 takes its value from the function with that id, and the
        /// name decides how that function's inputs are gathered and which executor method runs.
        /// </summary>
        private Dictionary<int, object> functions;
        /// <summary>
        /// Read from the fromPrireNor attribute of the Links node. When true, FillMapInfoData flags
        /// fact links and GenerateResponseTree rewrites the FromField of every non-function map
        /// into a path relative to the context entity.
        /// </summary>
        private bool LeftMappingSideIsPrirenor { get; set; }
        private bool RightMappingSideIsPrirenor { get; set; }
        /// <summary>
        /// Holds the '|'-separated order-and-type strings collected while a SortFunction and its
        /// nested sort inputs are resolved. The whole list goes to the executor as 'param', and
        /// ProcessChildTree clears it after each function-valued node so entries do not carry into
        /// the next sort.
        /// </summary>
        private List<string> sortMetadata = new List<string>();
        /// <summary>
        /// Either empty or the constructor's context xpath with a trailing dot (for example 'A.B'
        /// becomes 'A.B.'), so GetBusinessData can prefix a relative path by plain concatenation.
        /// </summary>
        private string ContextXPath { get; set; }
        /// <summary>
        /// Entity reached by following the context xpath from AppEntity, or AppEntity itself when
        /// there is no context xpath. Relative map paths are rewritten against it.
        /// </summary>
        public CEntity ContextEntity { get; }
        /// <summary>
        /// Entity named by the constructor, or the scope's base entity when no name is given. Used
        /// to detect facts on map sources and as the starting point for runtime-relation paths.
        /// </summary>
        private CEntity AppEntity { get; set; }
        private IScopeable Scope { get; set; }
        private XmlDocument XML { get; set; }
        private Dictionary<string, object> prirenorValues = new Dictionary<string, object>();
        private JSONObject BusinessData
        {
            get
            {
                return this.businessData;
            }
        }
        /// <summary>
        /// Its TimeZoneName is used to shift DateTime values to client time, and a null credential
        /// passes a null zone name. It is also handed to every MapFunctionExecutor.
        /// </summary>
        private CCredential Credential { get; set; }
        /// <summary>
        /// Culture used for localized reads, for date and decimal formatting, and for choosing the
        /// yes/no resources shown for booleans.
        /// </summary>
        public CultureInfo Culture { get; set; }

        public bool MapInSpecificLanguage { get; set; }
        /// <summary>
        /// Ids of facts found on AppEntity for left-side map paths, each stored once. The set is
        /// not cleared between calls.
        /// </summary>
        private HashSet<int> factIds = new HashSet<int>();
        /// <summary>
        /// Root of the tree built from destination paths; it stays null until GenerateResponseTree
        /// sees a map with ToId -1. A node's Tag holds a TempData whose map supplies that node's
        /// value.
        /// </summary>
        private Prirenor.BusinessEntities.Mapping.ClassTree ResponseTree;
        #endregion

        #region Literal Values

        /// <summary>
        /// Trace of every value read by GetBusinessData, one
        /// '&lt;Xpath="path"&gt;value&lt;/Xpath&gt;' line per read. GenerateJSON recreates it
        /// before any read; appending to a null builder would throw, and the lookup would then
        /// return null.
        /// </summary>
        public StringBuilder valueTraceInfo;

        #endregion

        #region Constructors
        /// <summary>
        /// The assignment order matters: Scope must be set before GetAppEntity, whose fallback
        /// reads the scope's base entity, and AppEntity must be set before GetContextEntity, which
        /// walks the context xpath from it.
        /// </summary>
        public MapInfoProvider(string appEntityName, string contextXPath, IScopeable scope, CCredential credential, CultureInfo culture)
        {

            // Admin scopes are recognised only by the simple name of the runtime type; for them no
            // process instance is loaded.
            var scopeIsAdminScope = scope.GetType().Name.Equals("AdminScope");

            ResponseTree = null;

            Scope = scope;
            AppEntity = GetAppEntity(appEntityName, contextXPath);
            ContextEntity = GetContextEntity(AppEntity, contextXPath);
            ContextXPath = (!string.IsNullOrEmpty(contextXPath)) ? string.Format("{0}.", contextXPath) : string.Empty;
            Credential = credential;
            Culture = culture;

            // Process stays null for an admin scope or for a scope whose IdCase is 0. Otherwise
            // the case's process instance is passed to every function executor.
            Process = !scopeIsAdminScope && scope.IdCase != 0 ? CProcessManager.getProcessInstance(null, scope.IdCase) : null;
        }

        /// <summary>
        /// Must run before GenerateJSON. It stores the XML that GetFunctionsDictionary and GetLinks
        /// query, sets the mapping side that FillMapInfoData reads, and clears the JSON root and
        /// tree left by a previous call.
        /// </summary>
        private void Initialize(XmlDocument xml)
        {
            this.XML = xml;

            ResolvePrirenorSides();

            businessData = new JSONObject();
            ResponseTree = null;
        }

        /// <summary>
        /// An explicit entity name wins; otherwise the entity is looked up by the id of the scope's
        /// base entity.
        /// </summary>
        private CEntity GetAppEntity(string appEntityName, string contextXPath)
        {
            if (!string.IsNullOrEmpty(appEntityName))
            {
                return CEntityManager.GetEntity(appEntityName);
            }

            return CEntityManager.GetEntity(Scope.getBaseEntity(true).getIdEnt());
        }

        /// <summary>
        /// The context xpath is converted to metadata form and resolved as an entity path starting
        /// at appEntity. The entity found there is then reloaded from the entity manager by its id.
        /// </summary>
        private CEntity GetContextEntity(CEntity appEntity, string contextXPath)
        {
            if (!string.IsNullOrEmpty(contextXPath))
            {
                var convertedXPath = BACEntityManagerUtil.convertXPathToMetadata(contextXPath);
                return CEntityManager.GetEntity(BACEntityManagerUtil.GetEMEntityXPath(appEntity, convertedXPath).Id);
            }

            return appEntity;
        }

        #endregion

        #region Interface

        /// <summary>
        /// Resets the per-call state for the given XML, builds the JSON and returns its text.
        /// Afterwards valueTraceInfo holds the reads made during the call.
        /// </summary>
        public string GetBusinessDataFromMapInfo(XmlDocument xml)
        {
            Initialize(xml);
            GenerateJSON();
            return BusinessData.ToString();
        }

        #endregion

        #region Logic
        /// <summary>
        /// Converts binary values to Base64 for JSON. A FileUploadRecord with non-empty data yields
        /// that data as Base64, and a bare sbyte[] is encoded directly. Anything else, including a
        /// record with no data, is returned unchanged.
        /// </summary>
        private static object CheckIfValueIsImage(object value)
        {
            var attachment = value as FileUploadRecord;
            if (attachment != null)
            {
                object data = attachment.getXPath("data");
                if (data != null && ((sbyte[])data).Length != 0)
                {
                    value = Convert.ToBase64String(UtilCommons.ArrayConvertToByte((sbyte[])data));
                }
            }
            else if (value is sbyte[])
            {
                value = Convert.ToBase64String(UtilCommons.ArrayConvertToByte(value as sbyte[]));
            }

            return value;
        }

        private void GenerateJSON()
        {
            // The function table must exist before any map is resolved, and the trace builder must
            // exist before the first value read.
            GetFunctionsDictionary();
            XmlNodeList links = GetLinks();
            valueTraceInfo = new StringBuilder();

            List<MapInfoData> maps = FillMapInfoData(links);
            ResolveMaps(maps);
        }

        private void ResolveMaps(List<MapInfoData> maps)
        {
            // Builds ResponseTree and corrects FromField paths. At least one map must have ToId
            // -1; otherwise ResponseTree is null and reading its Name throws.
            GenerateResponseTree(maps);

            JSONObject jsonRootNode = this.BusinessData;
            // Reserves the root key. BrowseResponseTree later replaces the null with the object
            // that holds the root's children.
            jsonRootNode.putNull(this.ResponseTree.Name);

            // The DOCISP operation-cache flag is true for the duration of the browse and is set
            // back to false afterwards.
            CCacheManager.OperationCache.Add("DOCISP", "DOCISP", true);

            // Starts with empty entity and element lists, so top-level nodes read relative to the
            // scope and write into the root object.
            BrowseResponseTree(this.ResponseTree, jsonRootNode, maps, new List<BaseEntity>(), new List<JSONObject>());

            CCacheManager.OperationCache.Add("DOCISP", "DOCISP", false);
        }

        /// <summary>
        /// Makes the JSON object for one array item. For an image it holds fileName and the Base64
        /// data, or an empty string when there is no data. For any other item it is empty and is
        /// filled later by the node's children.
        /// </summary>
        private JSONObject CreateArrayElement(object prirenorItem, bool isImage)
        {
            object binaryData;
            var newArrayElement = new JSONObject();

            if (isImage)
            {
                var attachment = (BaseEntity)(prirenorItem as FileUploadRecord);
                string fileName = (string)attachment.getXPath("fileName");
                object data = attachment.getXPath("data");
                if (data != null && ((sbyte[])data).Length != 0)
                {
                    binaryData = Convert.ToBase64String(UtilCommons.ArrayConvertToByte((sbyte[])data));
                }
                else
                {
                    binaryData = string.Empty;
                }

                newArrayElement.put("fileName", fileName);

                newArrayElement.put("data", binaryData);
            }

            return newArrayElement;
        }

        /// <summary>
        /// Returns one JSON element per list item and fills two parallel lists, where index i holds
        /// item i and its JSON element. BrowseResponseTree iterates these lists so each child node
        /// is resolved against the matching item. Items that are not BaseEntity are stored as null,
        /// so their children read relative to the scope.
        /// </summary>
        private JSONArray ProcessArrayTree(PrirenorArrayList prirenorArray, out List<BaseEntity> newBaseEntityList, out List<JSONObject> newJSONArrayElementList, bool isImage)
        {
            newBaseEntityList = new List<BaseEntity>();
            newJSONArrayElementList = new List<JSONObject>();

            var jsonArray = new JSONArray();
            foreach (object item in prirenorArray)
            {
                var prirenorItem = item as BaseEntity;

                var newArrayElement = CreateArrayElement(item, isImage);

                newBaseEntityList.Add(prirenorItem);

                newJSONArrayElementList.Add(newArrayElement);

                jsonArray.put(newArrayElement);
            }

            return jsonArray;
        }

        /// <summary>
        /// Resolves one child node into JSON. childJson is the object shared by all children of
        /// rootTree in the current pass, and after each write it is re-attached to rootJSON under
        /// rootTree.Name unless an array element is being filled, since elements already sit inside
        /// their array. resolvingArrayElement is shared through ref and, once set, stays true for
        /// the rest of the BrowseResponseTree call.
        /// </summary>
        private void ProcessChildTree(
            List<MapInfoData> maps,
            ClassTree rootTree,
            JSONObject rootJSON,
            ClassTree childTree,
            JSONObject childJson,
            List<BaseEntity> baseEntities,
            List<JSONObject> jsonArrayElements,
            int baseEntitiesIndex,
            ref bool resolvingArrayElement)
        {
            var isFact = false;
            // Defaults to the incoming lists. They are replaced only when this node yields a
            // non-empty entity list, and they are the lists this node's own children iterate.
            var newBaseEntityList = baseEntities;
            var newJSONArrayElementList = jsonArrayElements;

            object value = null;
            // Create node
            if (childTree.Tag != null)
            {
                // A tagged node was the leaf of some ToField path. A TempData without a map adds
                // nothing here, and only the node's children are browsed.
                var tempData = childTree.Tag as TempData;
                if (tempData.map != null)
                {
                    BaseEntity name = null;
                    // Inside an array, the entity at baseEntitiesIndex is the read context and its
                    // JSON element is the write target. At top level the context stays null and
                    // reads go through the scope.
                    if (baseEntities != null && baseEntities.Count > 0)
                    {
                        resolvingArrayElement = true;
                        name = baseEntities[baseEntitiesIndex];
                        childJson = jsonArrayElements[baseEntitiesIndex];
                        childJson.putNull(childTree.Name);
                    }
                    else
                    {
                        childJson.putNull(childTree.Name);
                    }

                    var isImage = false;
                    // A FromId above -1 means the value is produced by a function; otherwise
                    // FromField is read as an xpath.
                    if (tempData.map.FromId > -1)
                    {
                        var stackTracker = 0;
                        value = ObtainValueFromFunctions(name, maps, tempData.map, ref stackTracker);

                        /*Clean the array of sort metadata*/
                        sortMetadata.Clear();
                    }
                    else
                    {
                        value = GetBusinessData(name, tempData.map.FromField, ref isImage, tempData.map.IsRuntimeRelation);
                    }

                    // A non-empty entity list becomes a JSON array, and its items become the
                    // context for this node's children. A single BaseEntity read by
                    // GetBusinessData arrives here as a one-item list as well.
                    var prirenorArray = value as PrirenorArrayList;
                    if ((prirenorArray != null) && (prirenorArray.Count > 0))
                    {
                        JSONArray jsonArray = ProcessArrayTree(prirenorArray, out newBaseEntityList, out newJSONArrayElementList, isImage);

                        childJson.put(childTree.Name, jsonArray);

                        if (!resolvingArrayElement)
                        {
                            rootJSON.put(rootTree.Name, childJson);
                        }
                    }
                    else if (!tempData.map.IsFact)
                    {
                        // Scalar values, and an empty list from a non-fact map, are stored as they
                        // are after any binary data is converted to Base64.
                        value = CheckIfValueIsImage(value);

                        childJson.put(childTree.Name, value);

                        if (!resolvingArrayElement)
                        {
                            rootJSON.put(rootTree.Name, childJson);
                        }
                    }
                    else
                    {
                        // A fact map without list items leaves the null placeholder in place, and
                        // its children are skipped below.
                        isFact = true;
                    }
                }
            }
            else
            {
                // An untagged node is only an intermediate path segment. It gets a null
                // placeholder that the recursive call below replaces with the object holding its
                // children.
                childJson.put(childTree.Name, value);
                if (!resolvingArrayElement)
                {
                    rootJSON.put(rootTree.Name, childJson);
                }
            }

            // Verifica si el nodo tiene nodos hijos, recorre cada uno de ellos
            if (childTree.HasChildNodes && !isFact)
            {
                // Children are browsed with the lists chosen above, so under an array node each
                // child runs once per item.
                BrowseResponseTree(childTree, childJson, maps, newBaseEntityList, newJSONArrayElementList);
            }
        }

        /// <summary>
        /// Runs every child of rootTree once per entity in baseEntities, with baseEntitiesIndex
        /// selecting the entity and its JSON element. The do-while always makes at least one pass,
        /// which covers the top-level case of an empty list; ProcessChildTree then never indexes
        /// the list. With three entities the passes use indexes 0, 1 and 2.
        /// </summary>
        private void BrowseResponseTree(ClassTree rootTree, JSONObject rootJSON, List<MapInfoData> maps, List<BaseEntity> baseEntities, List<JSONObject> jsonArrayElements)
        {
            // Created once per call and shared by all children and passes. At top level it becomes
            // the value stored under rootTree.Name.
            var childJson = new JSONObject();
            var baseEntitiesIndex = 0;
            var resolvingArrayElement = false;

            do
            {
                foreach (ClassTree childTree in rootTree.ChildNodes)
                {
                    ProcessChildTree(
                        maps,
                        rootTree,
                        rootJSON,
                        childTree,
                        childJson,
                        baseEntities,
                        jsonArrayElements,
                        baseEntitiesIndex,
                        ref resolvingArrayElement);
                }

                baseEntitiesIndex++;

            } while (baseEntitiesIndex < baseEntities.Count);
        }

        /// <summary>
        /// Only maps with ToId -1 end up in the response; the other maps feed function inputs.
        /// Non-function sources are corrected only when the left mapping side is Prirenor.
        /// </summary>
        private List<MapInfoData> GenerateResponseTree(List<MapInfoData> maps)
        {
            var MetadataMapList = new List<MapInfoData>();

            foreach (var map in maps)
            {
                if (map.ToId == -1)
                {
                    MetadataMapList.Add(map);
                    BuildResponseTree(map);
                }

                // Complete mapping if is necessary
                if (map.FromId == -1 && LeftMappingSideIsPrirenor)
                {
                    // Rewrites the source path into one relative to the context entity. Maps with
                    // a function source keep FromField as given.
                    Correct_FromField_PrirenorXPaths(map);
                }
            }

            return MetadataMapList;
        }

        /// <summary>
        /// Splits the corrected path at facts. Segments are accumulated until the accumulated text
        /// names a fact of the current entity; that text becomes lastValidXpath and the walk
        /// restarts from the fact's right entity. FromField ends as the tail after the last fact,
        /// or as the last fact path if nothing follows it, and IsFact reflects only the final
        /// segment. Example: for 'F.x' where F is a fact, FromField becomes 'x' and IsFact is
        /// false; for 'F' alone, FromField is 'F' and IsFact is true.
        /// </summary>
        private void Correct_FromField_PrirenorXPaths(MapInfoData map)
        {
            if (map.FromId == -1)
            {
                var correctPrirenorXPath = GetCorrectPrirenorXPath(map);
                var lastValidXpath = correctPrirenorXPath;

                // Runtime-relation paths start from AppEntity; all other paths start from the
                // context entity.
                var previousEntity = map.IsRuntimeRelation && AppEntity != null ? AppEntity : CEntityManager.GetEntity(ContextEntity.Id);

                var separatedXpath = correctPrirenorXPath.Split('.');
                var actualXPath = string.Empty;
                foreach (var xPathPart in separatedXpath)
                {
                    actualXPath += xPathPart;
                    var EMFactXPath = BACEntityManagerUtil.GetEMFactXPath(previousEntity, actualXPath);
                    
                    if (EMFactXPath != null)
                    {
                        lastValidXpath = actualXPath;
                        actualXPath = string.Empty;
                        previousEntity = EMFactXPath.RightEntity;
                        map.IsFact = true;
                    }
                    else
                    {
                        map.IsFact = false;
                    }

                    if (actualXPath != string.Empty)
                    {
                        // The dot is put back only while segments are still accumulating, so a
                        // multi-segment fact name such as 'A.B' can be matched.
                        actualXPath += ".";
                    }
                }

                if (actualXPath != string.Empty)
                {
                    // Drops the trailing dot left by the last non-fact segment.
                    actualXPath = actualXPath.Remove(actualXPath.Length - 1, 1);
                }

                if (actualXPath != string.Empty)
                {
                    map.FromField = actualXPath;
                }
                else
                {
                    map.FromField = lastValidXpath;
                }
            }
        }

        /// <summary>
        /// Applies three steps in order: keep the text after 'RI:', drop a leading application
        /// entity, then drop the right-entity segments that follow facts.
        /// </summary>
        private string GetCorrectPrirenorXPath(MapInfoData map)
        {
            var fromField = map.FromField;
            List<string> xpathsAfterFact;
            var mapXPath = TakePathAfterMapPrefix(fromField);
            mapXPath = ExcludeAppEntityFromXPath(mapXPath, map);

            mapXPath = RebuildXPathWithoutRightEntities(mapXPath, out xpathsAfterFact);
            return mapXPath;
        }

        /// <summary>
        /// Adds the ToField path of one output map to ResponseTree, creating any missing nodes, and
        /// tags the final node with the map. Text up to the last ':' is dropped and leading spaces
        /// are trimmed before the path is split on '.'. If two maps end on the same node, the later
        /// map replaces the earlier one.
        /// </summary>
        private void BuildResponseTree(MapInfoData map)
        {
            string toField = map.ToField;

            ClassTree parentTree = ResponseTree;

            toField = GetNameAfterPrefix(toField).TrimStart(' ');

            string[] splittedXPath = toField.Split('.');

            var position = 0;
            foreach (string name in splittedXPath)
            {
                if (parentTree != null)
                {
                    // The current node is kept only when both its name and its Level match this
                    // segment and its position. This lets the first segment of a later path match
                    // the existing root; a first segment with a different name becomes a child of
                    // the root.
                    if (!parentTree.Name.Equals(name) || parentTree.Level != position)
                    {
                        ClassTree childTree = parentTree.GetChild(name);

                        if (childTree == null)
                        {
                            childTree = new ClassTree(name);
                            parentTree.Add(childTree);
                        }

                        parentTree = childTree;
                    }
                }
                else
                {
                    // The very first segment seen creates the root.
                    parentTree = new ClassTree(name);
                    ResponseTree = parentTree;
                }

                position++;
            }

            if (parentTree.Tag == null)
            {
                var tempData = new TempData();
                tempData.map = map;
                parentTree.Tag = tempData;
            }
            else
            {
                ((TempData)(parentTree.Tag)).map = map;
            }
        }

        /// <summary>
        /// Prepares the arguments for FormatNumber and FormatDate. The text after the first ':' of
        /// ToField is the format, with '[{dot}]' turned back into '.'. The input is read without
        /// display formatting so the executor gets the raw number or date, and a nested function
        /// input is evaluated with comesFromFunction set.
        /// </summary>
        private object PrepareParametersForFormatFunctions(BaseEntity actualBaseEntity, List<MapInfoData> maps, ref int stackTracker, MapFunctionExecutor executor, MapInfoData map)
        {
            var isImage = false;
            object value;
            var format = this.GetNameBeforePrefix(map.ToField);
            if (!string.IsNullOrEmpty(format))
            {
                format = format.Replace("[{dot}]", ".");
                executor.AddArgument("format", format);
            }

            if (map.FromId > -1)
            {
                value = this.ObtainValueFromFunctions(
                                    actualBaseEntity,
                                    maps,
                                    map,
                                    ref stackTracker,
                                    true);
            }
            else
            {
                value = this.GetBusinessData(actualBaseEntity, map.FromField, ref isImage, map.IsRuntimeRelation, false, false);
            }

            executor.AddArgument("value", value);
            return value;
        }

        /// <summary>
        /// Writes one top-level JSON string per enumerated item, keyed by ToField plus '_' and the
        /// zero-based position. For example, 'x:total' gives the keys 'total_0', 'total_1' and so
        /// on after prefix removal.
        /// </summary>
        private void FillJSONFromCollection(MapInfoData map, IEnumerator e)
        {
            var index = 0;
            while (e.MoveNext())
            {
                string newFieldName = String.Format("{0}_{1}", map.ToField, index);
                FillJSON(newFieldName, e.Current);
                index++;
            }
        }

        /// <summary>
        /// Keys are stripped to the text after the last ':' and values are stored as strings; a
        /// null value becomes an empty string through Convert.ToString.
        /// </summary>
        private void FillJSON(string fieldName, object value)
        {
            fieldName = GetNameAfterPrefix(fieldName);

            this.businessData.put(fieldName, Convert.ToString(value));
        }

        /// <summary>
        /// Evaluates the function whose id is destinyMap.FromId. Its inputs are the maps whose ToId
        /// equals that id, visited in map order, and each input's source is either another
        /// function, resolved recursively, or an xpath read. The function name decides how inputs
        /// become executor arguments. An id missing from the function table makes the lookup throw.
        /// </summary>
        private object ObtainValueFromFunctions(BaseEntity actualBaseEntity, List<MapInfoData> maps, MapInfoData destinyMap, ref int stackTracker, bool comesFromFunction = false)
        {
            var functionId = destinyMap.FromId;
            // Set only by the generic branch. FactFilter, SortFunction and the format functions
            // leave it false, so they also go through the no-input handling below.
            var functionHasInputs = false;
            var functionNameSpace = functions[functionId].ToString();

            var executor = new MapFunctionExecutor(functionId, functionNameSpace, Process, Culture, MapInSpecificLanguage, Credential);
            object value = null;
            foreach (var map in maps)
            {
                if (map.ToId != functionId)
                {
                    continue;
                }

                // A FactFilter returns at its first input without running the executor: the
                // condition taken from ToField is appended to FromField as a filter, and the map
                // is marked as a fact. Example: FromField 'Items' with the condition 'Qty&gt;2'
                // reads 'Items[Qty>2]'.
                if (functionNameSpace.Equals("FactFilter"))
                {
                    var isImage = false;
                    // Extract Xpath
                    var format = this.GetNameAfterPrefix(map.ToField);
                    // Filter conditions come HTML-escaped from the XML, so "&lt;" and "&gt;" are
                    // restored before the condition is used.
                    format = format.Replace("&lt;", "<").Replace("&gt;", ">");
                    var xpath = map.FromField;
                    if (!string.IsNullOrEmpty(format))
                    {
                        // '[{dot}]' and '[{quote}]' stand in for '.' and a single quote inside the
                        // condition. The xpath is rebuilt after each replacement, and the second
                        // build is the one that is used.
                        format = format.Replace("[{dot}]", ".");
                        xpath = string.Format("{0}[{1}]", map.FromField, format);
                        format = format.Replace("[{quote}]", "'");
                        xpath = string.Format("{0}[{1}]", map.FromField, format);

                    }

                    value = this.GetBusinessData(actualBaseEntity, xpath, ref isImage, map.IsRuntimeRelation);
                    destinyMap.IsFact = true;
                    return value;

                }

                // Nested sort inputs raise stackTracker, so they return their list before 'param'
                // is added. Only the outermost call hands sortMetadata to the executor.
                if (functionNameSpace.Equals("SortFunction"))
                {
                    if (map.FromId > -1)
                    {
                        stackTracker = stackTracker + 1;
                        value = this.ObtainValueFromFunctions(
                            actualBaseEntity,
                            maps,
                            map,
                            ref stackTracker);
                        stackTracker = stackTracker - 1;
                    }

                    // An input with a '|' in its ToField tail adds both sort metadata and its
                    // list; an input without one contributes no list.
                    var orderAndType = GetNameAfterPrefix(map.ToField);
                    orderAndType = orderAndType.Replace("&lt;", "<").Replace("&gt;", ">");
                    var isImage = false;
                    if (!string.IsNullOrEmpty(orderAndType) && orderAndType.Contains("|"))
                    {
                        sortMetadata.Add(orderAndType);
                        var xpath = map.FromField;

                        // The xpath is read only when no nested function has supplied a value.
                        if (value == null)
                        {
                                value = GetBusinessData(actualBaseEntity, xpath, ref isImage, map.IsRuntimeRelation);
                        }

                        // applying sort with standard method
                        executor.AddListToBeSorted(value);
                        destinyMap.IsFact = true;
                    }

                    // A nested sort returns its value to the enclosing sort call here.
                    if (stackTracker > 0)
                    {
                        return value;
                    }

                    // Added for every input of the outermost sort, each time with the same shared
                    // list.
                    executor.AddArgument("param", sortMetadata);
                }
                else if (functionNameSpace.Equals("FormatNumber") ||
                        functionNameSpace.Equals("FormatDate"))
                {
                    value = PrepareParametersForFormatFunctions(actualBaseEntity, maps, ref stackTracker, executor, map);
                }
                else
                {
                    // Any other function gets each input as an argument named after the ToField
                    // tail; for example, ToField 'f:start' yields the argument 'start'.
                    var isImage = false;
                    functionHasInputs = true;
                    if (map.FromId > -1)
                    {
                        value = this.ObtainValueFromFunctions(
                            actualBaseEntity,
                            maps,
                            map,
                            ref stackTracker);
                    }
                    else
                    {
                        value = this.GetBusinessData(actualBaseEntity, map.FromField, ref isImage, map.IsRuntimeRelation);
                    }

                    var name = this.GetNameAfterPrefix(map.ToField);
                    executor.AddArgument(name, value);
                }
            }

            // ProcessAttribs and TaskAttribs without inputs read their own FromField, corrected
            // like a map path, straight from the scope; the value is display-formatted only when
            // this call is not itself a function input. Other functions without inputs receive the
            // FromField tail as an unnamed argument.
            if (!functionHasInputs)
            {
                if (functionNameSpace.Equals("ProcessAttribs") ||
                     functionNameSpace.Equals("TaskAttribs"))
                {
                    var isImage = false;
                    var isScopeOrTaskAttr = true;
                    var xpath = GetCorrectPrirenorXPath(destinyMap);
                    return this.GetBusinessData(actualBaseEntity, xpath, ref isImage, destinyMap.IsRuntimeRelation, isScopeOrTaskAttr, !comesFromFunction);
                }

                this.PrepareFunctionWithoutInputParams(executor, destinyMap);
            }

            return ApplyFunction(executor);
        }

        /// <summary>
        /// Sorts a PrirenorArrayList in place with FactCompare on the given attribute and sort
        /// type, then returns it. Any other value yields null.
        /// </summary>
        private object Sort(object value, string sortAttribute, string sortType)
        {

            var list = value as PrirenorArrayList;
            if (list != null)
            {
                list.Sort(new FactCompare(sortAttribute, sortType));
            }

            return list;
        }

        /// <summary>
        /// The text after the last ':' of FromField becomes an argument with an empty name; for
        /// example, FromField 'c:Hello' passes 'Hello'.
        /// </summary>
        private void PrepareFunctionWithoutInputParams(MapFunctionExecutor executor, MapInfoData destinyMap)
        {
            var formatArgument = this.GetNameAfterPrefix(destinyMap.FromField);
            executor.AddArgument(string.Empty, formatArgument);
        }



        /// <summary>
        /// Dispatches on the executor's function name. Any name not listed yields a message string,
        /// and that string becomes the node's JSON value.
        /// </summary>
        private object ApplyFunction(MapFunctionExecutor executor)
        {
            switch (executor.FunctionName)
            {
                case "ConstantString":
                case "ConstantNumber":
                    return executor.ApplyConstant();

                case "TodayDateShort":
                case "TodayDateLong":
                    return executor.ApplyTodayDate();

                case "FormatNumber":
                    return executor.ApplyFormatNumber();

                case "CaseInfo":
                    return executor.ApplyCaseInfo();

                case "Substring":
                    return executor.ApplySubstring();

                case "Concat":
                    return executor.ApplyConcat();

                case "SortFunction":
                    return executor.ApplySort();

                case "FormatDate":
                    return executor.ApplyFormatDate();
            }

            return string.Format("Function '{0}' is not supported", executor.FunctionName);
        }

        #endregion

        #region Utils

        /// <summary>
        /// Turns each Map node into a MapInfoData. A missing fromField or toField stays null, a
        /// missing fromId or toId is -1, and non-numeric ids make Convert.ToInt32 throw.
        /// </summary>
        private List<MapInfoData> FillMapInfoData(XmlNodeList links)
        {
            var maps = new List<MapInfoData>();
            foreach (XmlNode link in links)
            {
                var mapData = new MapInfoData();
                string fromField = null;
                string toField = null;
                int fromId = -1;
                int toId = -1;
                if (link.Attributes["fromField"] != null)
                {
                    fromField = link.Attributes["fromField"].Value;
                }

                if (link.Attributes["toField"] != null)
                {
                    toField = link.Attributes["toField"].Value;
                }

                if (link.Attributes["fromId"] != null)
                {
                    fromId = Convert.ToInt32(link.Attributes["fromId"].Value);
                }

                if (link.Attributes["toId"] != null)
                {
                    toId = Convert.ToInt32(link.Attributes["toId"].Value);
                }

                mapData.AddMapData(fromField, fromId, toField, toId);
                if (LeftMappingSideIsPrirenor)
                {
                    // Takes the text between the first and second ':' of fromField; for example,
                    // 'RI:A.b' gives 'A.b'. While the left side is Prirenor, every link therefore
                    // needs a fromField that contains ':'.
                    var mapXPath = fromField.Split(':')[1];
                    // A source path that is a fact of AppEntity marks the map as a fact, and the
                    // fact's id is recorded once in factIds.
                    CFact isFactXpath = BACEntityManagerUtil.GetEMFactXPathWithoutExceptions(AppEntity, mapXPath, true);
                    if(isFactXpath != null)
                    {
                        mapData.IsFact = true;
                        if (!factIds.Contains(isFactXpath.Id))
                        {
                            factIds.Add(isFactXpath.Id);
                        }
                    }
                }
                maps.Add(mapData);
            }
            return maps;
        }

        /// <summary>
        /// Returns the text after the last ':', or the whole string when there is no ':'. For
        /// example, 'a:b:c' gives 'c'.
        /// </summary>
        private string GetNameAfterPrefix(string toField)
        {
            return toField.Substring(toField.LastIndexOf(":") + 1);
        }

        /// <summary>
        /// Returns the text after the first ':', or the whole string when there is no ':'. For
        /// example, 'a:b:c' gives 'b:c'.
        /// </summary>
        private string GetNameBeforePrefix(string toField)
        {
            return toField.Substring(toField.IndexOf(":") + 1);
        }

        /// <summary>
        /// Returns every segment but the last, keeping index brackets, by walking the original path
        /// with the segment lengths of its metadata form. Example: if the metadata form of
        /// 'Items[2].Price' is 'Items.Price', then 'Items' is copied, '[2]' is appended, the dot is
        /// skipped, and 'Items[2]' is returned.
        /// </summary>
        private string GetEntityXpath(string fullXpath)
        {
            var start = 0;
            var entityXpath = string.Empty;
            var names = BACEntityManagerUtil.convertXPathToMetadata(fullXpath).Split('.');
            for (int i = 0; i < names.Length - 1; i++)
            {
                var name = names[i];
                entityXpath = entityXpath + "." + fullXpath.Substring(start, name.Length);
                start += name.Length;
                if (fullXpath.Substring(start).StartsWith("["))
                {
                    var indexLength = fullXpath.Substring(start).IndexOf("]") + 1;
                    entityXpath += fullXpath.Substring(start, indexLength);
                    start += indexLength;
                }
                if (fullXpath.Substring(start).StartsWith("."))
                {
                    start = start + 1;
                }
            }
            // Drops the leading dot added before the first segment.
            return entityXpath.Substring(1);
        }

        #region Business data

        /// <summary>
        /// Reads one value for a map. The path is resolved to an entity plus a relative path, and
        /// the value is read localized or raw. Dates are moved to the client time zone, entities
        /// are wrapped as one-item lists, and, when formatValue is set, everything else is turned
        /// into display text. Every successful read is traced, and any exception yields null.
        /// </summary>
        private object GetBusinessData(IBaseEntity actualBaseEntity, string xpath, ref bool isImage, bool isRuntimeEntity, bool isScopeOrTaskAttr = false, bool formatValue = true)
        {
            var globalization = ServiceLocator.GlobalLazyComponentForLegacyCode<IGlobalization>.Service;
            // A relative path is prefixed with ContextXPath only for a normal scope read that does
            // not already start with it; for example, 'x' with the context 'A.' becomes 'A.x'.
            var fullXPath = !isScopeOrTaskAttr && (actualBaseEntity == null) && !xpath.StartsWith(ContextXPath) && isRuntimeEntity == false ? ContextXPath + xpath : xpath;
            var convertedFullXPath = BACEntityManagerUtil.convertXPathToMetadata(fullXPath);
            try
            {
                if (convertedFullXPath.Contains("."))
                {
                    if (fullXPath.Contains("["))
                    {
                         // A path with a '<' condition is read, with the unprefixed xpath, from
                         // the object found at ContextXPath in the scope.
                         if (fullXPath.Contains("<"))
                        {
                            actualBaseEntity = ((BaseEntity)(Scope).getXPath(ContextXPath));
                        }
                        else
                        {
                            // Other indexed paths are split into the entity part, which is
                            // navigated from the current entity or the scope, and the remainder
                            // after that part's dot.
                            var entityXpath = GetEntityXpath(fullXPath);
                            xpath = fullXPath.Substring(entityXpath.Length + 1);
                            if (actualBaseEntity != null)
                            {
                                actualBaseEntity = (BaseEntity)actualBaseEntity.getXPath(entityXpath);
                            }
                            else
                            {
                                actualBaseEntity = (BaseEntity)Scope.getXPath(entityXpath);
                            }
                        }
                    }
                    else
                    {
                        // Unindexed dotted paths are shortened to a parent entity plus the last
                        // segment when the parent holds that attribute or fact.
                        var actualXPath = TrySimplifyXPath(new XPathValue {Context = actualBaseEntity, XPath = fullXPath});
                        actualBaseEntity = actualXPath.Context;
                        xpath = actualXPath.XPath;
                    }
                }

                object value;
                if (actualBaseEntity != null && !isScopeOrTaskAttr)
                {
                    // A path ending in ']' is read raw through getXPath; other paths get the
                    // culture-specific value.
                    if (!xpath.EndsWith("]"))
                    {
                        value = actualBaseEntity.getLocalizedValue(xpath, Culture);
                    }
                    else
                    {
                        value = actualBaseEntity.getXPath(xpath);
                    }
                }
                else
                {
                    // Scope reads always use the full path, and scope or task attributes are
                    // always read this way.
                    value = Scope.getXPath(fullXPath);
                }

                // Adjust value if is Datetime
                if (value is DateTime dateTimeValue)
                {
                    // DateTime values are shifted from server time to client time, using the
                    // credential's time zone, before any formatting.
                    value = globalization.ServerDateToClientDateWhenDateHasTime(dateTimeValue, Credential?.TimeZoneName);
                }

                // An entity is wrapped in a one-item list so ProcessChildTree treats it like a
                // collection; a FileUploadRecord also sets isImage.
                if (value is BaseEntity)
                {
                    if (value is FileUploadRecord)
                    {
                        isImage = true;
                    }

                    return PrirenorArrayList.CreateWrapper(new ArrayList { value });
                }

                // Display formatting: null becomes an empty string, dates use Culture, booleans
                // become the localized yes or no resource, decimals go through ParseDecimalValue,
                // and a Microsoft.JScript ConcatString is turned into a plain string.
                if (formatValue)
                {
                    if (value == null)
                    {
                        value = string.Empty;
                    }
                    else if (value is DateTime)
                    {
                        value = ((DateTime)value).ToString(Culture);
                    }
                    else if (value is bool)
                    {
                        value = bool.Parse(value.ToString()) ? ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource(Culture.Name, "render-boolean-yes") : ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource(Culture.Name, "render-boolean-no");
                    }
                    else if (value is decimal)
                    {
                        value = ParseDecimalValue((BaseEntity)actualBaseEntity, xpath, fullXPath, value, Culture);
                    }
                    else if (value.GetType().FullName == "Microsoft.JScript.ConcatString")
                    {
                        value = value.ToString();
                    }
                }

                this.valueTraceInfo.AppendLine(string.Format("<Xpath=\"{0}\">{1}</Xpath>", fullXPath, value));
                return value;
            }
            catch
            {
            }

            // Reached only after an exception in the block above.
            return null;
        }

        /// <summary>
        /// Finds the metadata attribute behind the value. With an entity, the relative path is
        /// resolved against that entity's type; otherwise the full path is resolved from the
        /// scope's base entity.
        /// </summary>
        private CAttribute GetAttrib(BaseEntity actualBaseEntity, string xpath, string fullXPath)
        {
            CAttribute attrib;

            if (actualBaseEntity != null)
            {
                var convertedActualXPath = BACEntityManagerUtil.convertXPathToMetadata(xpath);
                attrib = BACEntityManagerUtil.GetEMAttXPath(CEntityManager.GetEntity(actualBaseEntity.getEntityName()), convertedActualXPath);
            }
            else
            {
                var convertedFullXPath = BACEntityManagerUtil.convertXPathToMetadata(fullXPath);
                attrib = BACEntityManagerUtil.GetEMAttXPath(CEntityManager.GetEntity(Scope.getBaseEntity(true).getEntityName()), convertedFullXPath);
            }
            return attrib;
        }

        /// <summary>
        /// Parses a decimal-value, checks first if it´s a currency value
        /// </summary>
        /// <param name="actualBaseEntity"></param>
        /// <param name="xpath"></param>
        /// <param name="fullXPath"></param>
        /// <param name="val"></param>
        /// <param name="culture">culture / null for default</param>
        /// <returns></returns>
        private object ParseDecimalValue(BaseEntity actualBaseEntity, string xpath, string fullXPath, object val, CultureInfo culture = null)
        {
            try
            {
                var attrib = GetAttrib(actualBaseEntity, xpath, fullXPath);

                // Default formatting is used when EnableUserCurrencyFormatInDocumentTemplates is
                // true or the attribute is not found; the setting defaults to false.
                var useRegionalSettings = CSettingsFactory.GetBoolean("EnableUserCurrencyFormatInDocumentTemplates", false);

                if (attrib != null && !useRegionalSettings)
                {
                    if (attrib != null && attrib.Type == EDataType.Money)
                    {
                        // Money attributes get currency format and other decimals get plain
                        // decimal format, both in the given culture, or in
                        // CCulture.CurrencyCulture when none is given.
                        return BAUtil.formatCurrency(Convert.ToDecimal(val), culture != null ? culture : CCulture.CurrencyCulture);
                    }
                    return BAUtil.formatDecimal(Convert.ToDecimal(val), culture != null ? culture : CCulture.CurrencyCulture);
                }
                return ParseDecimalValueByDefault(val);
            }
            catch
            {
                // Any failure, including a failed attribute lookup, falls back to the default
                // formatting.
                return ParseDecimalValueByDefault(val);
            }
        }

        /// <summary>
        /// If CurrencyCultureCurrencyDecimalDigits holds an integer, the value is rounded to that
        /// many digits with halves away from zero and returned as a double; for example, 1.125 with
        /// 2 digits gives 1.13. Otherwise it becomes an 'N' string in the current UI culture; for
        /// example, 1234.5 gives '1,234.50' under en-US. The value must be a decimal.
        /// </summary>
        private static object ParseDecimalValueByDefault(object val)
        {
            var cultureCurrencyDecimalDigitsStr = ReadAppSettings("CurrencyCultureCurrencyDecimalDigits", "");
            if (!string.IsNullOrEmpty(cultureCurrencyDecimalDigitsStr) && int.TryParse(cultureCurrencyDecimalDigitsStr, out int cultureCurrencyDecimalDigits))
            {
                return Math.Round(double.Parse(val.ToString()), cultureCurrencyDecimalDigits, MidpointRounding.AwayFromZero);
            }

            return ((decimal)val).ToString("N", System.Threading.Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// A missing or empty setting falls back to defaultValue.
        /// </summary>
        public static string ReadAppSettings(string sKey, string defaultValue)
        {
            var value = CSettingsFactory.Settings[sKey];
            if (value == null || value.Length == 0)
            {
                value = defaultValue;
            }
            return value;
        }

        #endregion

        /// <summary>
        /// Pairs an entity with a path relative to it; a null Context means the path is read from
        /// the scope.
        /// </summary>
        private class XPathValue
        {
            public IBaseEntity Context;
            public string XPath;
        }

        /// <summary>
        /// Checks if xpath for doctemplate generation contains a simpler structure
        /// </summary>
        /// <param name="actualXPath"></param>
        /// <returns></returns>
        private XPathValue TrySimplifyXPath(XPathValue actualXPath)
        {
            try
            {
                // Splits the path at its last dot; for example, 'A.B.c' gives the parent 'A.B' and
                // the leaf 'c'. With no dot, the parent is null and the leaf is the whole path.
                var lastPoint = actualXPath.XPath.LastIndexOf(".");
                var xPathBeforeLastPoint = lastPoint >= 0 ? actualXPath.XPath.Substring(0, lastPoint) : null;
                var xPathAfterLastPoint = lastPoint >= 0 ? actualXPath.XPath.Substring(lastPoint + 1) : actualXPath.XPath;

                if (actualXPath.Context is FileUploadRecord)
                {
                    // Object is already filled with the propper image
                    actualXPath.XPath = xPathAfterLastPoint;
                    // A file record keeps its context, and only the leaf is read from it.
                    return actualXPath;
                }

                IBaseEntity parentEntity;

                if (actualXPath.Context == null)
                {
                    parentEntity = (IBaseEntity)Scope.getXPath(xPathBeforeLastPoint);
                }
                else if (actualXPath.Context.getEntityName() == xPathBeforeLastPoint)
                {
                    // A context whose entity name equals the parent path is itself the parent.
                    parentEntity = actualXPath.Context;
                }
                else
                {
                    parentEntity = (IBaseEntity)actualXPath.Context.getXPath(xPathBeforeLastPoint);
                }

                // The simplified pair is used only when the parent is a NonGeneratedEntity that
                // has the leaf as an attribute or fact. Otherwise, or on any exception, the input
                // is returned unchanged.
                if (parentEntity != null &&
                    ContainsAttributeOrFact((BaseEntity)parentEntity as NonGeneratedEntity, xPathAfterLastPoint))
                {
                    return new XPathValue { Context = parentEntity, XPath = xPathAfterLastPoint };
                }

                return actualXPath;
            }
            catch (Exception)
            {
                return actualXPath;
            }
        }

        /// <summary>
        /// A null entity never matches, and this includes a parent that is not a
        /// NonGeneratedEntity.
        /// </summary>
        private static bool ContainsAttributeOrFact(NonGeneratedEntity tempGeneratedEntity, string newXPath)
        {
            if (tempGeneratedEntity == null)
            {
                return false;
            }

            return tempGeneratedEntity.containsAttribute(newXPath) || tempGeneratedEntity.containsFact(newXPath);
        }

        /// <summary>
        /// Walks the path over entity metadata starting from ContextEntity, moving to the related
        /// entity of an attribute or the right entity of a fact. The segment right after a fact is
        /// dropped, and the path up to that fact is recorded in xpathsAfterFact. Example: for
        /// 'F.R.x' where F is a fact, the result is 'F.x' and xpathsAfterFact holds 'F'. Paths
        /// without a dot, and an unnamed ContextEntity, come back unchanged.
        /// </summary>
        private string RebuildXPathWithoutRightEntities(string xpathFromMap, out List<string> xpathsAfterFact)
        {
            xpathsAfterFact = new List<string>();
            if(string.IsNullOrEmpty(ContextEntity.Name))
            {
                return xpathFromMap;
            }    

            var entity = CEntityManager.GetEntity(ContextEntity.Name);
            var newXpath = new StringBuilder();

            if (xpathFromMap.Contains('.'))
            {
                var splititngPoints = xpathFromMap.Split('.');
                var accumulatedXPath = string.Empty;
                bool passFactBarrier = false;
                foreach (var splittedPoint in splititngPoints)
                {
                    var actualAttrib = splittedPoint;
                    // On a normal entity, a segment that is not an attribute name may be the name
                    // of a related entity; it is then replaced by the name of the first attribute
                    // pointing to that entity.
                    if (entity.Type == EntityType.NORMAL && !entity.Attributes.ContainsKey(actualAttrib))
                    {
                        // Searching directly by internal name
                        foreach (CAttribute attrib in entity.Attributes.Values)
                        {
                            if (attrib.RelatedEntity != null)
                            {
                                if (attrib.RelatedEntity.Name.Equals(actualAttrib))
                                {
                                    actualAttrib = attrib.Name;
                                    break;
                                }
                            }
                        }
                    }

                    if (!passFactBarrier)
                    {
                        if (entity.Facts.Contains(actualAttrib))
                        {
                            passFactBarrier = true;
                            entity = entity.Facts[actualAttrib].RightEntity;
                        }
                        else if (entity.Attributes.Contains(actualAttrib))
                        {
                            var attrib = entity.Attributes[actualAttrib];
                            if (attrib.RelatedEntity != null)
                            {
                                entity = attrib.RelatedEntity;
                            }

                        }

                        newXpath.Append($"{actualAttrib}.");
                        accumulatedXPath += $"{actualAttrib}.";

                    }
                    else
                    {
                        // The dropped segment does not move the walk, so the next segment is
                        // looked up on the fact's right entity.
                        passFactBarrier = false;
                        accumulatedXPath = accumulatedXPath.Remove(accumulatedXPath.Length - 1, 1); // It removes the last '.'
                        xpathsAfterFact.Add(accumulatedXPath);
                        accumulatedXPath = string.Empty;
                    }
                }

                newXpath.Remove(newXpath.Length - 1, 1); // It removes the last '.'
            }
            else
            {
                newXpath.Append(xpathFromMap);
            }

            return newXpath.ToString();
        }

        /// <summary>
        /// Drops a leading entity segment; for example, 'App.Rel.x' becomes 'Rel.x'. The segment is
        /// kept only when it names a non-normal entity, no context xpath is set, and it is not
        /// AppEntity. When a further segment follows and resolves to a runtime-relations entity,
        /// the map is flagged IsRuntimeRelation. Any exception leaves the path unchanged.
        /// </summary>
        private string ExcludeAppEntityFromXPath(string mapXPath, MapInfoData map)
        {
            try
            {
                if (mapXPath.Contains('.'))
                {
                    var firstEntity = CEntityManager.GetEntity(mapXPath.Substring(0, mapXPath.IndexOf('.')));

                    if (!(firstEntity.Type != EntityType.NORMAL && string.IsNullOrEmpty(ContextXPath)) ||
                        AppEntity.GuidEnt.Equals(firstEntity.GuidEnt))
                    {
                        var xpath = mapXPath.Substring(mapXPath.IndexOf('.') + 1);
                        if (xpath.Contains("."))
                        {
                            var temp = xpath.Substring(0, xpath.IndexOf('.')); // Only for check
                            try
                            {
                                if (BACEntityManagerUtil.GetEMEntityXPath(firstEntity, temp).Type == EntityType.RutimeRelations)
                                {
                                    map.IsRuntimeRelation = true;
                                }
                            }
                            catch  // If there is any exception, we need to pass false (fwk version)
                            {
                            }
                        }

                        return xpath;
                    }
                }

                return mapXPath;
            }
            catch
            {
                return mapXPath;
            }
        }

        /// <summary>
        /// Keeps the text after the first 'RI:'; for example, 'RI:A.b' gives 'A.b'.
        /// </summary>
        private string TakePathAfterMapPrefix(string fromField)
        {
            return fromField.Substring(fromField.IndexOf("RI:") + 3);
        }

        /// <summary>
        /// Rebuilt on every call. A duplicate function id makes Dictionary.Add throw, and so does a
        /// Function node that lacks an id or name.
        /// </summary>
        private void GetFunctionsDictionary()
        {
            functions = new Dictionary<int, object>();
            var xmlFunctions = XML.SelectNodes("doc/Mapping/Functions/Function");
            foreach (XmlNode function in xmlFunctions)
            {
                var functionId = Convert.ToInt32(function.Attributes["id"].Value);
                var functionNamespace = function.Attributes["name"].Value;

                functions.Add(functionId, (object)functionNamespace);
            }
        }

        /// <summary>
        /// Returns the Map nodes in document order. This order is the map order everywhere, so it
        /// decides which map wins on a shared ToField and the order of function inputs.
        /// </summary>
        private XmlNodeList GetLinks()
        {
            return XML.SelectNodes("doc/Mapping/Links/Map");
        }

        /// <summary>
        /// A missing attribute means false; an attribute that is present must parse as a boolean.
        /// </summary>
        private void ResolvePrirenorSides()
        {
            var fromSide = XML.SelectSingleNode("doc/Mapping/Links/@fromPrireNor");
            LeftMappingSideIsPrirenor = fromSide != null ? Convert.ToBoolean(fromSide.Value) : false;
            var toSide = XML.SelectSingleNode("doc/Mapping/Links/@toPrireNor");
            RightMappingSideIsPrirenor = toSide != null ? Convert.ToBoolean(toSide.Value): false;
        }

        #endregion
    }
}
