/*
 * Turns a list of ad hoc data-schema properties into a table response: a fixed header row plus one
 * row for each property that has at least one behavior. Rows are sorted by property name, and each
 * row's values follow the header order. The behaviors come from three evaluators, built once in
 * the constructor over the same entity manager and consulted in the order address, subject,
 * content.
 */
namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    using System;
    using System.Collections.Generic;
    using Prirenor.Injection.Attributes;
    using Prirenor.Metadata.Process.AdHoc;
    using PrireNor.Web.Interfaces.AdhocProcesses.Model;
    using PrireNor.Web.Interfaces.PAL;

    /// <summary>
    /// Handles conversions for attributes of AdHoc processes.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class LiveProcessAttributeService : ILiveProcessAttributeService
    {
        private readonly IBACEntityManagerUtilServices _entityManagerUtil;
        private readonly LiveProcessPropertyAddressEvaluator _addressEvaluator;
        private readonly LiveProcessPropertySubjectEvaluator _subjectEvaluator;
        private readonly LiveProcessPropertyContentEvaluator _contentEvaluator;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="entityManagerUtil">Entity manager</param>
        public LiveProcessAttributeService(IBACEntityManagerUtilServices entityManagerUtil)
        {
            // The evaluators share the one entity manager and are created here rather than
            // injected, so each service instance owns its own three.
            _entityManagerUtil = entityManagerUtil;
            _addressEvaluator = new LiveProcessPropertyAddressEvaluator(_entityManagerUtil);
            _subjectEvaluator = new LiveProcessPropertySubjectEvaluator(_entityManagerUtil);
            _contentEvaluator = new LiveProcessPropertyContentEvaluator(_entityManagerUtil);
        }

        /// <summary>
        /// Gets the Live Attributes of a specific Live Process
        /// </summary>
        /// <param name="attributes">Attributes to process</param>
        /// <returns>Returns the properties of a Live Process</returns>
        public AttributeResponseVO ProcessAttributes(IList<AdhocDataSchemaProperty> attributes)
        {
            var headers = GetHeaders();
            var rows = GetRows(attributes);

            return new AttributeResponseVO(headers, rows);
        }

        /// <summary>
        /// Properties whose behavior list comes back empty are left out, so an input of five
        /// properties where two match nothing yields three rows; an empty input yields no rows.
        /// </summary>
        private List<object> GetRows(IList<AdhocDataSchemaProperty> attributes)
        {
            var rows = new List<object>();
            // The attributes are copied, so the sort reorders the copy and not the caller's own
            // collection.
            List<AdhocDataSchemaProperty> attrs = new List<AdhocDataSchemaProperty>(attributes);
            // The sort runs ascending by Name before filtering, so the kept rows stay in name
            // order.
            attrs.Sort((p, q) => p.Name.CompareTo(q.Name));

            foreach (var attribute in attrs)
            {
                var behaviorList = GetAttributeBehaviorList(attribute);

                if (behaviorList.Count > 0)
                {
                    var row = CreateObjectFromProperty(attribute, behaviorList);

                    rows.Add(row);
                }
            }

            return rows;
        }

        /// <summary>
        /// Each row is a list in header order: display name, name, the enum member name of the
        /// type, its numeric code, then the behavior strings; Enum.GetName gives null for a value
        /// that is not a defined member.
        /// </summary>
        private object CreateObjectFromProperty(AdhocDataSchemaProperty property, List<string> behaviorList)
        {
            return new List<object>
            {
                property.DisplayName,
                property.Name,
                Enum.GetName(typeof(AdhocPropertyType), property.Type),
                (int)property.Type,
                behaviorList
            };
        }

        /// <summary>
        /// Each evaluator may append to the shared list, so entries appear in address, subject,
        /// content order.
        /// </summary>
        private List<string> GetAttributeBehaviorList(AdhocDataSchemaProperty property)
        {
            List<string> behaviorList = new List<string>();

            _addressEvaluator.AddValueTobehaviorList(property, behaviorList);
            _subjectEvaluator.AddValueTobehaviorList(property, behaviorList);
            _contentEvaluator.AddValueTobehaviorList(property, behaviorList);

            return behaviorList;
        }

        private List<string> GetHeaders()
        {
            return headers;
        }

        /// <summary>
        /// The order must stay in step with the values in CreateObjectFromProperty, since rows are
        /// positional; the same static list is returned on every call.
        /// </summary>
        private static readonly List<string> headers = new List<string>
        {
            "displayName",
            "name",
            "type",
            "typeCode",
            "emailProperties"
        };
    }
}
