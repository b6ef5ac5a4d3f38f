using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.EntityManager.DA;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.PAL.XPath.Parser;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

// XPath functions the two expression factories create, in the plainest form; what each
// assumes is said on it.
namespace PrireNor.EntityManager.PAL.XPath
{
    /// <summary>
    /// STAKEHOLDER(x): the stakeholder given. ASSUMED: an entity is returned as it is; from a
    /// list, its first item; anything else gives null.
    /// </summary>
    public class StakeholderExpression : AbstractXPathExpression
    {
        private readonly object _element;

        public StakeholderExpression(object element)
        {
            _element = element;
        }

        public override object eval()
        {
            if (_element is IBaseEntity)
                return _element;
            var list = _element as ArrayList;
            return list != null && list.Count > 0 ? list[0] : null;
        }
    }

    /// <summary>
    /// RELATEDITEMS(context?, entity, fact, xpathContext): the items the context reaches through a
    /// fact. ASSUMED: the value of the fact (third argument) read at the xpath context, as a list;
    /// the entity name (second argument) is the related entity and does not filter.
    /// </summary>
    public class RelatedItemsExpression : AbstractXPathExpression
    {
        private readonly object _context;
        private readonly string _entityName;
        private readonly string _factName;
        private readonly string _xpathContext;

        public RelatedItemsExpression(object context, string entityName, string factName, string xpathContext)
        {
            _context = context;
            _entityName = entityName;
            _factName = factName;
            _xpathContext = xpathContext;
        }

        public override object eval()
        {
            var context = _context as IXPathable;
            if (context == null || string.IsNullOrEmpty(_factName))
                return new ArrayList();
            object value = string.IsNullOrEmpty(_xpathContext)
                ? XPathUtil.evaluateXPath(context, _factName)
                : XPathUtil.evaluateXPath(context, _factName, _xpathContext);
            if (value is ArrayList list)
                return list;
            var result = new ArrayList();
            if (value != null)
                result.Add(value);
            return result;
        }
    }

    /// <summary>
    /// ADHOCSEARCH(name, xpathResourceInfo, attributes...): the enabled instances of the ad hoc
    /// entity of that name, each as a list of its id and the values of the attributes named.
    /// ASSUMED: the resource info (display text of the result) does not change the rows.
    /// </summary>
    public class AdhocSearchExpression : AbstractXPathExpression
    {
        protected readonly string _entityName;
        protected readonly string _xpathResourceInfo;
        protected readonly List<string> _attributes;

        public AdhocSearchExpression(string entityName, string xpathResourceInfo, IEnumerable attributes)
        {
            _entityName = entityName;
            _xpathResourceInfo = xpathResourceInfo;
            _attributes = attributes == null ? new List<string>() : attributes.Cast<object>().Select(Convert.ToString).ToList();
        }

        protected List<AdhocEntityInstance> GetInstances()
        {
            var entity = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetByName<AdhocEntity>(_entityName);
            if (entity == null || !entity.Id.HasValue)
                return new List<AdhocEntityInstance>();
            return new AdhocPersistenceManagerDA(null).GetEntityInstances(entity.Id.Value, false);
        }

        protected ArrayList ToRows(IEnumerable<AdhocEntityInstance> instances)
        {
            var result = new ArrayList();
            foreach (var instance in instances)
            {
                var row = new ArrayList { instance.Id };
                foreach (var attribute in _attributes)
                    row.Add(instance.DataMap.TryGetValue(attribute, out var value) ? value : null);
                result.Add(row);
            }
            return result;
        }

        public override object eval()
        {
            return ToRows(GetInstances());
        }
    }

    /// <summary>
    /// ADHOCSORTEDSEARCH(name, xpathResourceInfo, sort, attributes...): as ADHOCSEARCH, the rows in
    /// ascending order of the attribute named by sort (ASSUMED: one attribute name, ascending).
    /// </summary>
    public class AdhocSortedSearchExpression : AdhocSearchExpression
    {
        private readonly string _sort;

        public AdhocSortedSearchExpression(string entityName, string xpathResourceInfo, string sort, IEnumerable attributes)
            : base(entityName, xpathResourceInfo, attributes)
        {
            _sort = sort;
        }

        public override object eval()
        {
            var instances = GetInstances();
            if (!string.IsNullOrEmpty(_sort))
                instances = instances.OrderBy(i => i.DataMap.TryGetValue(_sort, out var value) ? Convert.ToString(value) : null, StringComparer.CurrentCulture).ToList();
            return ToRows(instances);
        }
    }

    /// <summary>
    /// ADHOCENTITYLIST(context?, name, filter, ...): the instances of the ad hoc entity of that
    /// name, as EntityListExpression gives them for entities. ASSUMED: showDisabledValues includes
    /// disabled instances unless filterDisabled; the filter text is kept but not applied (ad hoc
    /// instances are stored as data documents, with no query on their values).
    /// </summary>
    public class AdhocEntityListExpression : AbstractXPathExpression
    {
        private readonly string _entityName;
        private readonly string _condExpr;
        private readonly bool _filterDisabled;
        private readonly bool _showDisabledValues;

        public AdhocEntityListExpression(object context, string entityName, string condExpr, string xpathContext, bool filterDisabled, bool showDisabledValues)
        {
            _entityName = entityName;
            _condExpr = condExpr;
            _filterDisabled = filterDisabled;
            _showDisabledValues = showDisabledValues;
        }

        public override object eval()
        {
            var entity = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetByName<AdhocEntity>(_entityName);
            if (entity == null || !entity.Id.HasValue)
                return new ArrayList();
            return new ArrayList(new AdhocPersistenceManagerDA(null).GetEntityInstances(entity.Id.Value, _showDisabledValues && !_filterDisabled));
        }
    }

    /// <summary>
    /// PREDEFINEDVALUESLIST(entityGuid, attribute): ASSUMED: the values of that attribute over the
    /// enabled instances of the ad hoc entity with that id (the list of predefined values).
    /// </summary>
    public class PredefinedValuesListExpression : AbstractXPathExpression
    {
        private readonly Guid _entityId;
        private readonly string _attribute;

        public PredefinedValuesListExpression(Guid entityId, string attribute)
        {
            _entityId = entityId;
            _attribute = attribute;
        }

        public override object eval()
        {
            var result = new ArrayList();
            foreach (var instance in new AdhocPersistenceManagerDA(null).GetEntityInstances(_entityId, false))
                result.Add(instance.DataMap.TryGetValue(_attribute, out var value) ? value : null);
            return result;
        }
    }
}
