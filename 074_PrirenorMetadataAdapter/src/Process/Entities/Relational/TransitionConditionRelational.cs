/*
 * Builds the relational row for the condition attached to a process transition from the catalog
 * object passed in. In the shown code that object is always the transition's own catalog object.
 * The condition keeps its own guid, generated on first mapping and reused afterwards, so repeated
 * mappings target the same row id. The conditionType value in the content selects one of three
 * cases: an else branch with no rule, a fixed "True" rule, or an expression rule taken from a
 * nested reference. The idTask column is not set here; the owning transition assigns it after
 * mapping.
 */
using System;
using System.Linq;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Catalog;
using Prirenor.Injection;
using Newtonsoft.Json.Linq;
using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    /// <summary>
    /// The type of condition for a transition of a given task
    /// </summary>
    internal class TransitionConditionRelational : IRelationalTransitionCondition
    {
        /// <summary>
        /// Is this row a system data or not
        /// </summary>
        public bool? IsSystem { get; set; }
        public int idTransitionCondition { get; set; }
        public int idTask { get; set; }
        public int idTransition { get; set; }
        public int? idRule { get; set; }
        public string tcName { get; set; }
        public string tcDisplayName { get; set; }
        public bool isElse { get; set; }
        public Guid guidTransitionCondition { get; set; }
        public short dplyTransitionCondition { get; set; }
        public Guid? guidRule { get; set; }
        public bool Deleted { get; set; }

        /// <summary>
        /// Map data from catalog to relational
        /// </summary>
        /// <param name="obj"></param>
        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // A guid generated once stays on the instance, so mapping the same object twice yields
            // the same idTransitionCondition.
            if (this.guidTransitionCondition == Guid.Empty) this.guidTransitionCondition = Guid.NewGuid();

            this.idTransitionCondition = relationalObjectUtil.GetRelationGuidId((Guid)this.guidTransitionCondition, Adapter.Interfaces.TableType.TransitionCondition);
            this.tcName = string.Empty;
            // idTransition comes from the passed object's own id in the Transition table, which
            // matches the owning transition's idTransition.
            this.idTransition = relationalObjectUtil.GetRelationGuidId((Guid)obj.Id, Adapter.Interfaces.TableType.Transition);
            this.dplyTransitionCondition = (short)obj.MetadataState;
            this.Deleted = (obj.Deleted == 1);

            if (!Deleted)
            {
                JObject runtimeInfo = JObject.Parse(obj.Content);

                var jToken = runtimeInfo["conditionType"];
                // A missing conditionType falls back to None, so a transition without a condition
                // gets the "True" rule.
                string value = jToken != null ? jToken.ToString() : TransitionConditionType.None.ToString();

                // The parse ignores case, so "expression" and "Expression" both select Expression.
                // A name that is not a TransitionConditionType member makes Enum.Parse throw.
                TransitionConditionType conditionType = (TransitionConditionType)Enum.Parse(typeof(TransitionConditionType), value, true);
                
                switch (conditionType)
                {
                    // Default marks the else branch, which carries no rule guid.
                    case TransitionConditionType.Default:
                        this.isElse = true;
                        this.guidRule = null;
                        break;

                    case TransitionConditionType.None:
                        this.isElse = false;
                        this.guidRule = relationalObjectUtil.GetRuleGuid("True");
                        break;
                    case TransitionConditionType.Expression:
                        this.isElse = false;
                        string idBrule = runtimeInfo["runtime"]?["conditionRule"]?["baref"]["ref"].ToString();
                        // An empty or missing conditionRule reference falls back to the "True"
                        // rule. Otherwise the reference string must be a valid guid.
                        this.guidRule = string.IsNullOrEmpty(idBrule) ? relationalObjectUtil.GetRuleGuid("True") : new Guid(idBrule);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
