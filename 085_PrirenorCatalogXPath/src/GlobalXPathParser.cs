using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;
using Prirenor.DataServices;
using Prirenor.DataServices.Catalog;
using Prirenor.BusinessEntities.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Deployment;
using Prirenor.MD.Persistence;
using PrireNor.EntityManager;
using PrireNor.EntityManager.DA;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.XPath.Parsing;
using Prirenor.Expression.XPath;
using Prirenor.Catalog.XPath.Parsing.XPath;
using Prirenor.Catalog.XPath.Parsing.Evaluator;
using Prirenor.RulesAnalysis.Cache;
using PrireNor.Cache;
using XpathContext = Prirenor.MD.Persistence.XpathContext;
using XPathContext = Prirenor.MD.Persistence.XPathContext;
using CatalogReference = Prirenor.BusinessEntities.Catalog.CatalogReference;

namespace Prirenor.Catalog.XPath
{
    /// <summary>
    /// Registered as a singleton, and the parser is shared static state, so every call goes through
    /// the same parser instance.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    /// <summary>
    /// Class that provide the XPath parsing behavior
    /// </summary>
    public class GlobalXPathParser : IGlobalXPathParser
    {

        #region Constructors

        private static XPathParser parser = new XPathParser();
        /// <summary>
        /// Declared but not read in this class.
        /// </summary>
        private const string CPPTOKEN = "BAREFCPP";

        //Injected dependencies
        private readonly IDataBaseConfigurationProvider _dataBaseConfigurationProvider;
        private IResolvePersistence _resolvePersistence;


        public GlobalXPathParser(IDataBaseConfigurationProvider dataBaseConfigurationProvider, IResolvePersistence resolvePersistence)
        {
            this._dataBaseConfigurationProvider = dataBaseConfigurationProvider;
            this._resolvePersistence = resolvePersistence;
        }

        
        #endregion
        #region IXPathParser Members
        /// <summary>
        /// Sets whether the entity layer works in upgrade mode
        /// </summary>
        public bool IsUpgrading
        {
            set
            {
                CEntityDA.IsUpgrading = value;
            }
        }

        /// <summary>
        /// Evaluate if the xpath expression has invalid references
        /// </summary>
        /// <param name="referer">The referer element</param>
        /// <param name="xpath">The xpath expression</param>
        /// <param name="context">The context where the xpath expression is in</param>
        /// <param name="referenceType">Bit based result, with the reference types contained in the expression</param>
        /// <returns></returns>
        public bool ValidateXpath(Guid referer, string xpath, XpathContext context, out int? referenceType, XPathReferenceCache cache)
        {
            //Setting Connection string
            Util.SetEntityConnector(this._resolvePersistence, this._dataBaseConfigurationProvider.GetDatabaseConfiguration());

            var CatalogContext = this.GetContext(context);

            referenceType = 0;
            // Always reports a reference type of zero. The context entity must have a value or
            // Value throws.
            return parser.IsXpathValid(xpath, context.ContextEntity.Value, cache);
        }

        /// <summary>
        /// Serializes and xpath
        /// </summary>
        /// <param name="referer">The referer element</param>
        /// <param name="xpath">The xpath expression</param>
        /// <param name="context">The context where the xpath expression is in</param>
        /// <param name="result">translated xpath</param>
        /// <returns></returns>
        public List<XPathPointer> Serialize(Guid referer, string xpath, XpathContext context, out string result)
        {
            //Create Database Connector
            Util.SetEntityConnector(this._resolvePersistence, this._dataBaseConfigurationProvider.GetDatabaseConfiguration());

            XPathContext CatalogContext = this.GetContext(context);
            return this.Serialize(referer, xpath, CatalogContext, out result);
        }

        /// <summary>
        /// Serializes and xpath within an already resolved catalog context
        /// </summary>
        /// <param name="referer">The referer element</param>
        /// <param name="xpath">The xpath expression</param>
        /// <param name="context">The resolved context where the xpath expression is in</param>
        /// <param name="result">translated xpath</param>
        /// <returns></returns>
        public List<XPathPointer> Serialize(Guid referer, string xpath, XPathContext context, out string result)
        {
            //Create Database Connector
            Util.SetEntityConnector(this._resolvePersistence, this._dataBaseConfigurationProvider.GetDatabaseConfiguration());

            List<XPathPointer> referencesPointer = new List<XPathPointer>();
            // The translator gets the numeric ids from the resolved context; unset context parts
            // keep their default values.
            ReferenceTranslator xref = new ReferenceTranslator(
                new XPathReferenceContext(context.IdGlobalContext, context.IdScopeDef, context.IdContextEntity), referer, null);
            if (!String.IsNullOrEmpty(xpath))
            {
                result = xref.RegisterXPath(xpath);
                // Each detected reference becomes a pointer pair of reference pointer and
                // referenced object.
                if (xref.AllDetectedReferences != null && xref.AllDetectedReferences.Count > 0)
                {
                    foreach (CatalogReference reference in xref.AllDetectedReferences)
                    {
                        XPathPointer pointer = new XPathPointer(reference.ReferencePointerGuid, reference.ReferencedObjectGuid);
                        referencesPointer.Add(pointer);
                    }
                }
                else if (!result.StartsWith("id", StringComparison.CurrentCultureIgnoreCase)&& !result.StartsWith("@"))
                {
                    // An expression with no catalog references cannot be stored, so it is reported
                    // as null.
                    result = null;
                }
            }
            else
            {
                result = null;
            }
            return referencesPointer;
        }

        /// <summary>
        /// Serialize a filter that contains XPath reference with pointers
        /// </summary>
        /// <param name="xpath"></param>
        /// <param name="result">translated xpath</param>
        /// <returns></returns>
        public List<XPathPointer> SerializeFilter(Guid referer, string xpath, XpathContext context, out string result)
        {
            //Create Database Connector
            Util.SetEntityConnector(this._resolvePersistence, this._dataBaseConfigurationProvider.GetDatabaseConfiguration());

            List<XPathPointer> referencesPointer = new List<XPathPointer>();
            var CatalogContext = this.GetContext(context);

            ReferenceTranslator xref = new ReferenceTranslator(
                new XPathReferenceContext(CatalogContext.IdGlobalContext, CatalogContext.IdScopeDef, CatalogContext.IdContextEntity), referer, null);
            if (!String.IsNullOrEmpty(xpath))
            {
                // Unlike Serialize, a filter with no detected references always produces a null
                // result.
                result = xref.RegisterCondition(xpath);
                if (xref.AllDetectedReferences != null && xref.AllDetectedReferences.Count > 0)
                {
                    foreach (CatalogReference reference in xref.AllDetectedReferences)
                    {
                        XPathPointer pointer = new XPathPointer(reference.ReferencePointerGuid, reference.ReferencedObjectGuid);
                        referencesPointer.Add(pointer);
                    }
                }
                else
                {
                    result = null;
                }
            }
            else
            {
                result = null;
            }
            return referencesPointer;
        }

        /// <summary>
        /// Deserialize the XPath to create new XPath
        /// </summary>
        /// <param name="xpathPointerFormat">XPath expression with pointers inside</param>
        /// <param name="references">XPath References</param>
        /// <returns></returns>
        public string Deserialize(string xpathPointerFormat, List<Reference> references)
        {
            //Create Database Connector
            Util.SetEntityConnector(this._resolvePersistence, this._dataBaseConfigurationProvider.GetDatabaseConfiguration());

            string result = xpathPointerFormat;
            foreach (var r in references)
            {
                // Pointers are matched in their 32-digit N format; each found pointer is replaced
                // by the element name, and an unknown target makes GetName throw.
                if (xpathPointerFormat.Contains(r.Pointer.ToString("N")))
                {
                    string n = this.GetName(r.Target);
                    result = result.Replace(r.Pointer.ToString("N"), n);
                }
            }
            return result;

        }
        #endregion

        #region Private members

        /// <summary>
        /// Only context parts that have a value are resolved to numeric ids; the rest stay unset.
        /// </summary>
        private XPathContext GetContext(XpathContext context)
        {
            //Create Database Connector
            CConfiguration dbconfig = this._dataBaseConfigurationProvider.GetDatabaseConfiguration();
            XPathContext CatalogContext = new XPathContext();

            if (context.ContextEntity.HasValue)
            {
                int idEntity = CEntityManager.GetEntityIdFromGuid(context.ContextEntity.Value);
                CatalogContext.IdContextEntity = idEntity;
            }

            if (context.ScopeDefinition.HasValue)
            {
                int idScopeDef = Util.GetScopeDefinitionId(dbconfig, context.ScopeDefinition.Value);
                CatalogContext.IdScopeDef = idScopeDef;
            }

            if (context.GlobalContext.HasValue)
            {
                int idGlobalContex = CEntityManager.GetEntityIdFromGuid(context.GlobalContext.Value);
                CatalogContext.IdGlobalContext = idGlobalContex;
            }
            return CatalogContext;
        }

        /// <summary>
        /// Get the name of a element given a guid
        /// </summary>
        /// <param name="guid">Guid of the element to find the name</param>
        /// <returns>The name of the element</returns>
        private string GetName(Guid guid)
        {
            string name = string.Empty;
            // Tables are searched in a fixed order and the first match wins, so a guid present in
            // several tables takes the earlier name.
            if (this.SearchCachedGuid("ATTRIB", "attribName", "guidAttrib", guid, out name)) { return name; }
            if (this.SearchCachedGuid("FACT", "factName", "guidFact", guid, out name)) { return name; }
            if (this.SearchCachedGuid("BASCOPEITEMDEF", "sidName", "guidScopeItemDef", guid, out name)) { return name; }
            if (this.SearchCachedGuid("ENTITY", "entName", "guidEnt", guid, out name)) { return name; }

            throw new Exception(string.Format("Guid = {0} not exist on valid tables (ATTIB, FACT, BASCOPEITEMDEF, ENTITY) for XPath elements", guid));
        }

        /// <summary>
        /// Search in temporal cache given the guid and the table name for get the name of the element
        /// </summary>
        /// <param name="tableName">The tablename where find the BOID where the guid belongs</param>
        /// <param name="nameColumnName">Column name than hold the name of the element</param>
        /// <param name="guidColumnName">Column name than hold the unique id (Guid)</param>
        /// <param name="guid">Guid of the element to find the name</param>
        /// <returns>The name of the element</returns>
        private bool SearchCachedGuid(string tableName, string nameColumnName, string guidColumnName, Guid guid, out string name)
        {
            // Both hits and misses are cached per table and guid, so a name added later is not
            // seen until the cache entry is gone.
            var resultSearch = CCacheManager.GlobalCache.AddOrGetData("EAM", "XPATHMETATADA_" + tableName + "_" + guid.ToString(), () =>
            {
                var val2 = string.Empty;
                return new Tuple<bool, string>(this.SearchGuid(tableName, nameColumnName, guidColumnName, guid, out val2), val2);
            });
            name = resultSearch.Item2;
            return resultSearch.Item1;
        }

        /// <summary>
        /// Search in DB given the guid and the table name for get the name of the element
        /// </summary>
        /// <param name="tableName">The tablename where find the BOID where the guid belongs</param>
        /// <param name="nameColumnName">Column name than hold the name of the element</param>
        /// <param name="guidColumnName">Column name than hold the unique id (Guid)</param>
        /// <param name="guid">Guid of the element to find the name</param>
        /// <returns>The name of the element</returns>
        private bool SearchGuid(string tableName, string nameColumnName, string guidColumnName, Guid guid, out string name)
        {
            using (var dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(this._dataBaseConfigurationProvider.GetDatabaseConfiguration()))
            {
                name = string.Empty;
                // The table and column names are put into the SQL text directly, so they must be
                // the fixed names passed by GetName; only the guid is a parameter.
                var query = string.Format("SELECT {0} FROM {1} WHERE {2} = @guidParam", nameColumnName, tableName, guidColumnName);
                dataProvider.AddParameter("@guidParam", guid.ToString());
                var result = dataProvider.RunQueryScalar(query);
                // A null or database null result counts as not found and leaves the name empty.
                if (result != null && result != DBNull.Value)
                {
                    name = result.ToString();
                    return true;
                }
                return false;
            }
        }

        private bool isTheSameSize(string result, string xpath)
        {
            // Compares only the number of dots in the two strings, for example a.b.c and x.y.z
            // both have two.
            int open1 = result.Count(x => x == '.');
            int open2 = xpath.Count(x => x == '.');
            return open1 == open2;
        }
        #endregion
        #region Public references obtain

        public System.Guid? FindGuidOfLastXpathElement(Guid context, string xpath, XPathReferenceCache cache)
        {
            return parser.FindGuidOfLastXpathElement(xpath, context, cache);

        }

        public bool ValidateXPath(Guid context, String xpath, XPathReferenceCache cache)
        {
            return parser.IsXpathValid(xpath, context, cache);
        }


        public Stack<object> FindStackOfXpathElement(Guid baseElementGuid, string expression, XPathReferenceCache cache = null)
        {
            // A fresh reference cache is made when none is given, so nothing is shared between
            // such calls.
            var result = parser.FindStackOfXpathElement(expression, baseElementGuid, cache ?? new XPathReferenceCache());
            return result;
        }

        #endregion
    }
}
