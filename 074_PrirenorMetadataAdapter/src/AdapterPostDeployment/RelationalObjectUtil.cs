/*
 * Collects the shared lookup state and helpers that adapters use during one run. Some members pass
 * calls on to injected services for ids, functional areas, the modeler version and attribute data
 * types. Others hold dictionaries that callers set and later read back; these are stored by
 * reference, not copied. It also has small string helpers for names, numbers and HTML
 * descriptions. Only the catalog dictionary is created in the constructor; the other dictionaries
 * stay null until set.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Common;
using Prirenor.Metadata.Adapter.Process.Process;
using Prirenor.Metadata.BusinessRules.Rules;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment
{
    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.Transient)]
    class RelationalObjectUtil : IRelationalObjectUtil
    {
        private readonly IRelationGuidId _relationGuidId;
        private readonly IProcessModelerVersionFinder _processModelerVersionFinder;
        private readonly Prirenor.Metadata.Adapter.Process.IRelationFunctionalArea _relationFunctionalArea;
        private readonly Prirenor.Metadata.Adapter.Process.SubProcess.IMutliInstancePropertyContainer _mutliInstancePropertyContainer;
        private readonly Prirenor.Metadata.Adapter.Process.SubProcess.IGroupByXpathsContainer _groupByXpathsContainer;
        private readonly Prirenor.Metadata.Adapter.Process.GraphicsInfo.SequenceFlow.IConnectorPoints _connectorPoints;
        private readonly IAdapterAttributeDataTypeResolver _dataTypeResolver;
        /// <summary>
        /// Starts as an empty dictionary; SetCatalogDictionary replaces the reference rather than
        /// merging entries.
        /// </summary>
        private Dictionary<Guid, CatalogObject> _catalogObjects;
        private EProviderType _providerType;
        private Dictionary<int, Dictionary<int, Guid>> _businessKeysDictionary;
        private Dictionary<int, Dictionary<int, Guid>> _entityKeysDictionary;
        /// <summary>
        /// Null until CleanToAreaPositionDictionary runs. Calling AddToAreaPositionToAreaDictionary
        /// before that throws NullReferenceException.
        /// </summary>
        private Dictionary<Guid, Guid> _areaPositionToAreaDictionary;
        private Dictionary<int, Guid> _entityExDictionary;
        private IDictionary<Guid, IRelationalObject> _relationalSet;

        public RelationalObjectUtil(IRelationGuidId relationGuidId, IProcessModelerVersionFinder processModelerVersionFinder, Prirenor.Metadata.Adapter.Process.IRelationFunctionalArea relationFunctionalArea,
            Prirenor.Metadata.Adapter.Process.SubProcess.IMutliInstancePropertyContainer mutliInstancePropertyContainer, Prirenor.Metadata.Adapter.Process.SubProcess.IGroupByXpathsContainer groupByXpathsContainer,
            Prirenor.Metadata.Adapter.Process.GraphicsInfo.SequenceFlow.IConnectorPoints connectorPoints, IAdapterAttributeDataTypeResolver dataTypeResolver)
        {
            _relationGuidId = relationGuidId;
            _processModelerVersionFinder = processModelerVersionFinder;
            _relationFunctionalArea = relationFunctionalArea;
            _mutliInstancePropertyContainer = mutliInstancePropertyContainer;
            _groupByXpathsContainer = groupByXpathsContainer;
            _connectorPoints = connectorPoints;
            _dataTypeResolver = dataTypeResolver;
            _catalogObjects = new Dictionary<Guid, CatalogObject>();
        }

        #region IRelationalObjectUtil Members

        public IRelationGuidId GetRelations()
        {
            return _relationGuidId;
        }

        public int GetRelationGuidId(Guid guid, TableType tableType)
        {
            return _relationGuidId.GetId(guid, tableType);
        }

        public int? GetRelationGuidIdIfExists(Guid guid, TableType tableType)
        {
            return _relationGuidId.GetIdIfExists(guid, tableType);
        }

        public string GetModelerVersion()
        {
            return _processModelerVersionFinder.GetProcessModelerVersion();
        }

        public int GetFunctionalAreaId(Guid guidFunctionalAreaPosition)
        {
            return _relationFunctionalArea.GetId(guidFunctionalAreaPosition);
        }

        public void AddMultiInstancePropertyToDelete(Guid guidMultiInstanceProperty)
        {
            _mutliInstancePropertyContainer.PropertiesToDelete.Add(guidMultiInstanceProperty);
        }

        public void AddMultiInstanceGroupsToDelete(IEnumerable<Guid> multiInstanceGroups)
        {
            _groupByXpathsContainer.XpathsToDelete.AddRange(multiInstanceGroups);
        }

        public void AddPointsToDelete(IEnumerable<Guid> pointsToDelete)
        {
            _connectorPoints.PointsToDelete.AddRange(pointsToDelete);
        }

        public Dictionary<Guid, CatalogObject> GetCatalogDictionary()
        {
            return _catalogObjects;
        }

        public void SetCatalogDictionary(Dictionary<Guid, CatalogObject> catalog)
        {
            _catalogObjects = catalog;
        }

        public void SetProviderType(EProviderType providerType)
        {
            _providerType = providerType;
        }

        public EProviderType GetProviderType()
        {
            return _providerType;
        }

        public void SetBusinessKeysDictionary(Dictionary<int, Dictionary<int, Guid>> businessKeysDictionary)
        {
            _businessKeysDictionary = businessKeysDictionary;
        }

        public Dictionary<int, Dictionary<int, Guid>> GetBusinessKeysDictionary()
        {
            return _businessKeysDictionary;
        }

        public void SetEntityKeysDictionary(Dictionary<int, Dictionary<int, Guid>> entityKeysDictionary)
        {
            _entityKeysDictionary = entityKeysDictionary;
        }

        public Dictionary<int, Dictionary<int, Guid>> GetEntityKeysDictionary()
        {
            return _entityKeysDictionary;
        }

        public void SetEntityExDictionary(Dictionary<int, Guid> entityExDictionary)
        {
            _entityExDictionary = entityExDictionary;
        }

        public Dictionary<int, Guid> GetEntityExDictionary()
        {
            return _entityExDictionary;
        }

        public Dictionary<Guid, Guid> GetAreaPositionToAreaDictionary()
        {
            return _areaPositionToAreaDictionary;
        }

        /// <summary>
        /// Uses Dictionary.Add, so adding an area position that is already present throws
        /// ArgumentException.
        /// </summary>
        public void AddToAreaPositionToAreaDictionary(Guid areaPosition, Guid area)
        {
            _areaPositionToAreaDictionary.Add(areaPosition, area);
        }

        /// <summary>
        /// Replaces the dictionary with a new one; callers still holding the old reference from the
        /// getter keep the old entries.
        /// </summary>
        public void CleanToAreaPositionDictionary()
        {
            _areaPositionToAreaDictionary = new Dictionary<Guid, Guid>();
        }

        public IDictionary<Guid, IRelationalObject> GetRelationalSet()
        {
            return _relationalSet;
        }

        public void SetRelationalSet(IDictionary<Guid, IRelationalObject> relationalSetAdapter)
        {
            _relationalSet = relationalSetAdapter;
        }

        public Guid GetRuleGuid(string name)
        {
            return SystemRuleManager.Get(name).RuleGuid;
        }

        public string GetDataTypeFromEnumAttribType(int attribTypeInt)
        {            
            AttribType attribType = (AttribType)attribTypeInt;
            // Uses whatever provider type was last set; before SetProviderType it is the enum's
            // default value.
            return _dataTypeResolver.GetDataTypeFromEnumAttribType(_providerType, attribType);
        }

        public string RemoveGuidFromName(string name)
        {
            // Looks for the first underscore followed by lowercase letters or digits and a hyphen,
            // and cuts the name there. For example, "Order_3f2a9c1b-77" becomes "Order". With no
            // match the index is 0, so the name comes back unchanged; uppercase hex is not
            // matched.
            int guiIdPosition = Regex.Match(name, "_([a-z0-9]+-)").Index;
            if (guiIdPosition > 0)
            {
                name = name.Substring(0, guiIdPosition);
            }
            return name;
        }

        public string GetShortCatalogName(string name)
        {
            // Underscores are removed before truncating to 26 characters. For example,
            // "Customer_Order_Line_Item_History_Table" becomes "CustomerOrderLineItemHisto".
            name = name.Replace("_", string.Empty);

            if (name.Length > 26)
            {
                name = name.Substring(0, 26);
            }

            return name;
        }

        public int StringToInt(string value)
        {
            value = value.Replace(',', '.');
            // Commas are treated as decimal points and the fraction is cut off, not rounded. For
            // example, "12,75" gives 12. A leading separator is not cut, so ".5" reaches
            // Convert.ToInt32 whole and throws FormatException.
            return Convert.ToInt32(value.Substring(0, (value.IndexOf('.') > 0 ? value.IndexOf('.') : value.Length)));
        }

        public string FormatDescription(string description)
        {
            if (string.IsNullOrEmpty(description))
            {
                return string.Empty;
            }

            var finalDescrption = string.Empty;
            var htmlDoc = new HtmlAgilityPack.HtmlDocument();
            htmlDoc.LoadHtml(description);

            // Only top-level nodes are visited, but InnerText includes their descendants' text.
            // Each node adds a trailing space, so "<p>a</p><p>b</p>" gives "a b ".
            foreach (var node in htmlDoc.DocumentNode.ChildNodes)
            {
                finalDescrption += node.InnerText + " ";
            }

            // Text longer than 4000 characters is cut to its first 3999; text of 4000 characters
            // or fewer is returned in full.
            description = finalDescrption.Length > 4000 ? finalDescrption.Substring(0, 3999) : finalDescrption;
            return description;
        }

        #endregion
    }
}
