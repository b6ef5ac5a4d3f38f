/*
 * Maps a multi-instance properties catalog object into a relational row plus its child group rows.
 * MapFromCatalog first fixes the row's guid and id. If the object is of the multi-instance type
 * and not deleted, it then parses the JSON content: isSequential comes from
 * multiInstanceLoopCharacteristics, and cardinality, ordering, target xpath and group-by xpaths
 * come from runtime. Groups held in BAMultiInstanceGroups before the call are compared by guid
 * with the rebuilt ones. Any earlier group that is not rebuilt is flagged Deleted, put back in the
 * set, and passed to relationalObjectUtil for deletion. All integer ids come from
 * relationalObjectUtil lookups by guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Process.Catalog;
using Newtonsoft.Json.Linq;
using PrireNor.Commons.Converter;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    public class BaMultiInstancePropertyRelational : IRelationalBaMultiInstanceProperty
    {
        public BaMultiInstancePropertyRelational()
        {
            // The set starts empty, so MapFromCatalog can copy and clear it on the first call
            // without a null check.
            BAMultiInstanceGroups = new HashSet<BaMultiInstanceGroupRelational>();
        }

        public bool? IsSystem { get; set; }
        public int idMultiInstanceProperty { get; set; }
        public bool sequential { get; set; }
        public string loopCardinalityXPath { get; set; }
        public int? loopCardinalityInt { get; set; }
        public int loopCardinalityType { get; set; }
        public int? orderByAttrib { get; set; }
        public int? orderDirection { get; set; }
        public bool canClearPrevious { get; set; }
        public string targetXPath { get; set; }
        public Guid guidMultiInstanceProperty { get; set; }
        public short dplyMultiInstanceProperty { get; set; }
        public bool Deleted { get; set; }
        public HashSet<BaMultiInstanceGroupRelational> BAMultiInstanceGroups { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // An existing guid is kept and only an unset one gets a fresh value, so repeated calls
            // on the same instance pass the same guid to GetRelationGuidId.
            if (guidMultiInstanceProperty == Guid.Empty)
            {
                guidMultiInstanceProperty = Guid.NewGuid();
            }
            idMultiInstanceProperty = relationalObjectUtil.GetRelationGuidId(guidMultiInstanceProperty, TableType.BaMultiInstanceProperty);
            
            // Deleted is set before the type check, so a deleted object still gets its guid, id
            // and flag, but none of its content is parsed and its groups are left as they were.
            Deleted = obj.Deleted == 1;

            // For any other object type, only the guid, the id and the Deleted flag change.
            if ((MetaDataCatalogObjectType)obj.Type == MetaDataCatalogObjectType.MultiInstanceProperties && !Deleted)
            {
                var jObjectMulti = JObject.Parse(obj.Content);

                var runtime = jObjectMulti["runtime"];
                var multiInstanceLoopCharacteristics = jObjectMulti["multiInstanceLoopCharacteristics"];

                if (multiInstanceLoopCharacteristics != null)
                {
                    // isSequential is read without a null check, so the characteristics object
                    // must contain it whenever that object is present.
                    sequential = multiInstanceLoopCharacteristics["isSequential"].ToObject<bool>();
                }

                if (runtime != null)
                {
                    // loopCardinalityInt and orderDirection become null when their keys are
                    // absent. canClearPrevious has no ?. operator, so runtime must carry that key.
                    loopCardinalityInt = runtime["loopCardinalityInt"]?.ToObject<int>();
                    canClearPrevious = runtime["canClearPrevious"].ToObject<bool>();
                    orderDirection = runtime["orderDirection"]?.ToObject<int>();

                    MultInstanceCardinalityType multInstanceCardinalityTypeResult;
                    // When loopCardinalityType is missing or is not a name or number of
                    // MultInstanceCardinalityType, TryParse leaves the enum's default, so the
                    // stored value is 0.
                    Enum.TryParse(runtime["loopCardinalityType"]?.ToString(), out multInstanceCardinalityTypeResult);
                    loopCardinalityType = (int)multInstanceCardinalityTypeResult;

                    // Each xpath sits under its Ref.baxpath.xpath path. A missing loop xpath stays
                    // null, but a missing target xpath becomes an empty string.
                    loopCardinalityXPath = runtime["loopCardinalityXPathRef"]?["baxpath"]?["xpath"]?.ToString();
                    targetXPath = runtime["targetXPathRef"]?["baxpath"]?["xpath"]?.ToString() ?? string.Empty;

                    // With no orderByAttribRef the whole chain yields null and orderByAttrib is
                    // null. Otherwise the ref string is parsed as a guid and looked up as an
                    // attrib id through GetRelationGuidIdIfExists.
                    var orderByAttribString = runtime["orderByAttribRef"]?["baref"]?["ref"].ToString();
                    orderByAttrib = orderByAttribString != null ? relationalObjectUtil.GetRelationGuidIdIfExists(new Guid(orderByAttribString), TableType.Attrib) : (int?)null;

                    // A runtime value that is absent or is not a JSON array counts as having no
                    // groups.
                    var groupsJArray = runtime["groupByAttributesXPathListRef"] as JArray;
                    // The previous groups are snapshotted before the set is cleared, so groups
                    // dropped from the JSON can be found below and marked deleted.
                    var traceBaMultiInstanceGroups = new List<BaMultiInstanceGroupRelational>(BAMultiInstanceGroups);
                    BAMultiInstanceGroups.Clear();
                    if (groupsJArray != null && groupsJArray.Any())
                    {
                        // GroupOrder starts at 1 and rises only for tokens that have an xpath, so
                        // tokens without one leave no gap. For example, xpaths at array positions
                        // 0 and 2, with none at 1, get orders 1 and 2.
                        var groupOrder = 1;
                        foreach (var groupsToken in groupsJArray)
                        {
                            var xpath = groupsToken["baxpath"]?["xpath"]?.ToString();
                            if (xpath != null)
                            {
                                // The guid comes from a key joining property id, order and xpath.
                                // For example, property 12, order 1 and xpath /a give "12_1_/a".
                                // Because the order is part of the key, a shift changes it: if the
                                // earlier groups were /a and /b and only /b remains, /b's key
                                // changes from "12_2_/b" to "12_1_/b". The old /b row is then
                                // treated as removed, and a new one is added.
                                var guidMIGroup = (Guid)ConvertType.To<Guid>(string.Format("{0}_{1}_{2}", idMultiInstanceProperty, groupOrder, xpath));

                                // Rebuilt groups always get dplyMultiInstanceGroup 0, and Deleted
                                // keeps its default of false.
                                var baMulInstanceGroup = new BaMultiInstanceGroupRelational
                                {
                                    idMultiInstanceGroup = relationalObjectUtil.GetRelationGuidId(guidMIGroup, TableType.BaMultiInstanceGroup),
                                    idMultiInstanceProperty = idMultiInstanceProperty,
                                    GroupOrder = groupOrder,
                                    xpath = xpath,
                                    guidMultiInstanceGroup = guidMIGroup,
                                    dplyMultiInstanceGroup = (short)0
                                };

                                BAMultiInstanceGroups.Add(baMulInstanceGroup);
                                groupOrder++;
                            }
                        }

                        //deleted groups
                        var groupsToRemove = traceBaMultiInstanceGroups.Where(p => 
                                !BAMultiInstanceGroups.Any(p2 => p2.guidMultiInstanceGroup == p.guidMultiInstanceGroup));
                        // Earlier groups whose guid is not among the rebuilt ones are queued for
                        // deletion by guid. They are then flagged and added back to the set, so
                        // the set holds both live and deleted groups.
                        relationalObjectUtil.AddMultiInstanceGroupsToDelete(groupsToRemove.Select(g => g.guidMultiInstanceGroup));

                        foreach (var g in groupsToRemove)
                        {
                            g.Deleted = true;
                            BAMultiInstanceGroups.Add(g);
                        }
                    }
                    else
                    {
                        // When the JSON has no groups, every earlier group is queued for deletion
                        // and kept in the set, flagged Deleted.
                        relationalObjectUtil.AddMultiInstanceGroupsToDelete(traceBaMultiInstanceGroups.Select(g => g.guidMultiInstanceGroup));
                        foreach (var g in traceBaMultiInstanceGroups)
                        {
                            g.Deleted = true;
                            BAMultiInstanceGroups.Add(g);
                        }
                    }
                }
            }
        }
    }
}
