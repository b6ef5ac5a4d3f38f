/*
 * Helpers shared by the web-service interface runtime. One group turns scope definitions into
 * ClassTree nodes whose schema annotations carry id, type, name, image and display type. Another
 * builds REST URLs by replacing {Name} marks with URL-encoded values read from the scope, and
 * either returns the URL or stores it on the WebServiceDataModel. GetXML serialises an entity
 * branch to XML for an outgoing parameter. Static helpers normalise decimal and group separators
 * to a culture.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Net.Mime;
using System.Text;
using System.Threading;
using System.Xml;
using PrireNor.EntityManager.Mapping;
using PrireNor.PAL;
using PrireNor.Defs;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Mapping;
using Prirenor.BusinessEntities.Scopes;
using Prirenor.BusinessEntities.Systems;
using Prirenor.BusinessEntities.Forms;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using Prirenor.UtilCommon;
using DAEntityManager = PrireNor.EntityManager;
using Prirenor.Injection;
using Prirenor.Trace;
using PrireNor.WFES.Interfaces.Model;
using PrireNor.EntityManager.MD;
using Prirenor.Scheduler;
using static Prirenor.DataServices.DataContext;
using PrireNor.WFES.Interfaces.Trace;
using LanguageExt;
using PrireNor.Defs.Traces;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Interfaces
{
    public class InterfaceUtils
    {
        /// <summary>
        /// Fallback schema that LoadSourceSchema uses when a parameter has none.
        /// </summary>
        const string EMPTY_XSD = "<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?><xsd:schema xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" version=\"0.1\" xml:lang=\"es\"></xsd:schema>";
        /// <summary>
        /// Set only by the model constructor. The void buildFullURL writes FullRESTURL into it, so
        /// that overload needs an instance built with a model.
        /// </summary>
        private WebServiceDataModel _model;

        /// <summary>
        /// Trace output goes through one of two strategies, cloud or on-premise, chosen by
        /// TraceStrategyBuilder when the instance is created.
        /// </summary>
        private readonly ITraceStrategy<InterfaceTraceProperties> _traceStrategy =
    TraceStrategyBuilder.GetStrategy<
        InterfaceCloudTraceStrategy,
        InterfaceOnPremiseTraceStrategy,
        InterfaceTraceProperties>();

        public InterfaceUtils()
        {

        }

        [ExcludeFromCodeCoverage]
        public InterfaceUtils(WebServiceDataModel model)
        {
            _model = model;
        }

        [ExcludeFromCodeCoverage]
        public CScopesXmlHelper ScopesXmlHelper
        {
            get
            {
                return new CScopesXmlHelper();
            }
        }

        /// <summary>
        /// Builds one child node per scope item definition of the given definition id. Items linked
        /// to an entity become MasterEntity nodes flagged IsComplex. The others take the data type
        /// derived from their attribute type and stay simple.
        /// </summary>
        public ClassTree GetScopeAttributesTree(int idScopeDef)
        {
            ClassTree ct = new ClassTree();
            foreach (ScopeItemDefinition item in DataContext.Scopes.GetScopeItemDefinitionByIdDefinition(idScopeDef))
            {
                var isCollection = false;
                var type = GetEntityDataType(item);

                if (item.IdEntity.HasValue)
                {
                    isCollection = true;
                    type = EntityDataType.MasterEntity;
                }
                ClassTree childAttrib = GetEntityTree(item.IdEntity, type, item.Name, RenderType.None);
                childAttrib.IsComplex = isCollection;
                ct.Add(childAttrib);
            }
            return ct;
        }

        private EntityDataType GetEntityDataType(ScopeItemDefinition itemDef)
        {            
            EntityMapTableLoader loaderObj = new EntityMapTableLoader();
            EAttributeType attribType = EAttributeType.VarChar;
            // Definitions without a data type are treated as VarChar.
            if (itemDef.DataType.HasValue)
            {
                attribType = (EAttributeType)itemDef.DataType.Value;
            }

            // The attribute type is first reduced to its basic attribute type, so derived types
            // map to the same entity data type as their base.
            EAttributeType basicAttribType = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(attribType).BasicAttributeType.AttributeType;
            return loaderObj.GetEntityAttribDataType(basicAttribType);
        }

        /// <summary>
        /// Returns the image resource name used in tree annotations. None and any unlisted value
        /// give null, which makes GetEntityTreeAnnotation leave out the image keys. FileAttribute
        /// and FileData share one image.
        /// </summary>
        public static string GetImageName(EntityDataType dataType)
        {
            switch (dataType)
            {
                case EntityDataType.None:
                    return null;
                case EntityDataType.ApplicationEntity:
                    return "EntityApplication";
                case EntityDataType.MasterEntity:
                    return "EntityMaster";
                case EntityDataType.ParameterEntity:
                    return "EntityParameter";
                case EntityDataType.SystemEntity:
                    return "EntitySystem";
                case EntityDataType.Fact:
                    return "Facts";
                case EntityDataType.BoolAttribute:
                    return "AttributeBoolean";
                case EntityDataType.CurrencyAttribute:
                    return "AttributeCurrency";
                case EntityDataType.DateAttribute:
                    return "AttributeDate";
                case EntityDataType.FileAttribute:
                case EntityDataType.FileData:
                    return "AttributeAttachment";
                case EntityDataType.FloatAttribute:
                    return "AttributeFloat";
                case EntityDataType.LetterAttribute:
                    return "AttributeLetter";
                case EntityDataType.NumberAttribute:
                    return "AttributeNumber";
                case EntityDataType.StringAttribute:
                    return "AttributeString";
                case EntityDataType.Attribute:
                    return "Attribute";
                default:
                    return null;
            }
        }

        public HttpMethod GetHpptMethod(string method)
        {
            // Matching is exact and case sensitive, so "post", null or any unknown text falls
            // through to GET.
            switch (method)
            {
                case "POST":
                    return HttpMethod.POST;                    
                case "PUT":
                    return HttpMethod.PUT;
                case "DELETE":
                    return HttpMethod.DELETE;
                default: 
                    return HttpMethod.GET;
            }
        }

        /// <summary>
        /// A partir de los datos en la variable model se realiza la construccion de la url completa de la interfaz, la cual es setteada en
        /// el atributo FullRESTURL del objeto model.
        /// </summary>
        public void buildFullURL(IScopeable scope, CInterfaceInstanceParam[] queryParams, string baseURL, string serviceURL, string contextXpath)
        {
            string newServiceURL = ReplaceQueryParams(scope, queryParams, serviceURL, contextXpath);
            _model.FullRESTURL = concatURLs(baseURL, newServiceURL);
        }

        /// <summary>
        /// Performs the same substitution as the void overload, but for stored InterfaceParam
        /// lists, and returns the URL instead of writing it to the model.
        /// </summary>
        public string buildFullURL(IScopeable scope, List<InterfaceParam> queryParams, string baseURL, string serviceURL, string contextXpath)
        {
            string newServiceURL = ReplaceQueryParams(scope, queryParams, serviceURL, contextXpath);
            return concatURLs(baseURL, newServiceURL);
        }

        /// <summary>
        /// Always throws. The parameter index p is wrapped in a one-element list, and the message
        /// is taken from exc or left empty when no inner exception is given.
        /// </summary>
        public void ThrowInterfaceException(int p, BaseApplicationException.ENumberError error, Exception exc = null)
        {
            List<int> l = new List<int>();
            l.Add(p);
            string message = exc != null ? exc.Message : string.Empty;
            throw new CInterfaceException(l, error, message, exc);
        }

        /// <summary>
        /// Produces the value of an outgoing parameter. It loads the schema (or EMPTY_XSD) and the
        /// optional XSL, narrows the entity to sXPathContext when one is given, and has
        /// CScopesXmlHelper.toXml render param.OutputXPath. A null result becomes a type marker
        /// such as "--Type--&gt;System.String". For STRING parameters an XML result is returned as
        /// its OuterXml text.
        /// </summary>
        public object GetXML(IScopeable scope, DAEntityManager.CEntity contextEntity, string sXPathContext, string radNumber, CInterfaceInstanceParam param)
        {
            CScopesXmlHelper helper = new CScopesXmlHelper();
            object value;
            XmlDocument sourceXSD = new XmlDocument();
            XmlDocument xsl = null;

            LoadSourceSchema(param, sourceXSD);
            if (!UtilServer.IsEmptyDB(param.OutputXSL))
            {
                xsl = new XmlDocument();
                xsl.LoadXml(param.OutputXSL);
            }

            DAEntityManager.CEntity entityXPath = null;
            // With a null or empty context XPath, the context entity itself is the root for the
            // parameter's XPath.
            if (sXPathContext == null || sXPathContext.Length <= 0)
            {
                entityXPath = contextEntity;
            }
            else
            {
                // The context XPath is converted to metadata form before it is resolved against
                // the entity.
                string xpathContext = PrireNor.PAL.Util.BACEntityManagerUtil.convertXPathToMetadata(sXPathContext);
                entityXPath = PrireNor.PAL.Util.BACEntityManagerUtil.GetEMEntityXPath(contextEntity, xpathContext);
            }

            object temp = helper.toXml(radNumber, param.OutputXPath, scope, entityXPath, sourceXSD, xsl, true);
            if (temp == null)
            {
                temp = string.Format("--Type-->System.{0}", param.Type);
            }
            value = temp;
            if (param.Type.ToUpper() == "STRING" && value is XmlNode)
            {
                value = ((XmlDocument) value).OuterXml;
            }
            return value;
        }

        /// <summary>
        /// if param has not a schema, EMPTY_XSD will be set
        /// </summary>
        private static void LoadSourceSchema(CInterfaceInstanceParam param, XmlDocument xsd)
        {
            // The default is written back into param.OutputSchema, so the parameter object itself
            // is changed for later callers.
            if (string.IsNullOrEmpty(param.OutputSchema))
            {
                param.OutputSchema = EMPTY_XSD;
            }
            xsd.LoadXml(param.OutputSchema);
        }

        /// <summary>
        /// Splits a file attribute suffix off the path. "Doc.File.data" becomes XPath "Doc.File"
        /// with fileData "data", and "Doc.File.fileName" gives "fileName". A path with neither
        /// suffix leaves both arguments untouched.
        /// </summary>
        public void GetXPathFileInfo(ref string XPath, ref string fileData)
        {
            if (XPath.EndsWith(".data"))
            {
                XPath = XPath.Substring(0, XPath.LastIndexOf(".data"));
                fileData = "data";
            }
            else if (XPath.EndsWith(".fileName"))
            {
                XPath = XPath.Substring(0, XPath.LastIndexOf(".fileName"));
                fileData = "fileName";
            }
        }


        public void Trace(DateTime dtNow, string sFilePrefix, string sText)
        {
            // Writes sText through the selected strategy as an xml trace whose name starts with
            // sFilePrefix.
            _traceStrategy.Trace(new InterfaceTraceProperties() { NamePrefix = sFilePrefix, Extension = "xml" }, sText);
        }

        /// <summary>
        /// Normalises a number text to formatCulture. The last '.' or ',' becomes the decimal
        /// separator, then the separators in the integer part become the group separator. With
        /// en-US, "1.234,56" first turns into "1.234.56", then the integer part "1.234" becomes
        /// "1,234", giving "1,234.56".
        /// </summary>
        public static string FixCurrencySeparator(string value, CultureInfo formatCulture)
        {
            value = FixDecimalValueBySeparator(value, formatCulture);
            return FixNumberGroupSeparator(value, formatCulture);
        }

        public static string FixDecimalValueBySeparator(string value, CultureInfo formatCulture = null)
        {
            // Without a culture, the current thread's UI culture decides the separator.
            if (formatCulture == null)
            {
                formatCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;                
            }
            // Convert.ToChar needs a one-character separator string; any other length throws.
            var newSeparator = Convert.ToChar(formatCulture.NumberFormat.NumberDecimalSeparator);            
            var characters = new List<char>(value.ToCharArray());
            var decimalInfo = GetDecimalInfo(value);
            
            // An index of -1 means the value has no '.' or ',', so it is returned unchanged.
            if(decimalInfo.IndexSeparator != -1)
            {
                characters[decimalInfo.IndexSeparator] = newSeparator;
            }

            return string.Join("", characters);
        }
        
        private static string FixNumberGroupSeparator(string value, CultureInfo formatCulture)
        {            
            var decimalInfo = GetDecimalInfo(value);
            var groupSeparator = Convert.ToChar(formatCulture.NumberFormat.NumberGroupSeparator);

            // Only the integer part, before the last separator, is searched; the decimal part is
            // appended back unchanged.
            string auxValue = (decimalInfo.IndexSeparator != -1) ? value.Substring(0, decimalInfo.IndexSeparator) : value;

            // Whichever of '.' or ',' appears first in the integer part is taken as the group
            // separator, and all its occurrences are replaced. The other character, if also
            // present, is left as it is.
            Option<char> separator = auxValue.Find(c => c.Equals('.') || c.Equals(','));

            auxValue = separator.IsSome ? auxValue.Replace((char)separator, groupSeparator) : auxValue;
            return auxValue + decimalInfo.DecimalValue;
        }

        private static (int IndexSeparator, string DecimalValue) GetDecimalInfo(string value)
        {
            List<char> characters = new List<char>(value.ToCharArray());
            // The last '.' or ',' is taken as the decimal separator. When neither occurs, FindLast
            // returns the default char, which LastIndexOf does not find, so the index is -1 and
            // the decimal part is empty.
            var decimalSeparator = characters.FindLast((c) => c.Equals('.') || c.Equals(','));            
            int index = value.LastIndexOf(decimalSeparator);
            // DecimalValue includes the separator itself: "12,5" gives index 2 and ",5".
            string decimalValue = index != -1 ? value.Substring(index, value.Length - index) : string.Empty;

            return (index, decimalValue);
        }

        /// <summary>
        /// Generate a tree node from entity's information
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <param name="type">Type of entity</param>
        /// <param name="name">Name of entity</param>
        private ClassTree GetEntityTree(int? id, EntityDataType type, string name, RenderType displayType)
        {
            return new ClassTree(GetEntityTreeAnnotation(id, type, name, displayType), name);
        }

        /// <summary>
        /// Create an entity's annotation that contains its relevant information
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <param name="type">Type of entity</param>
        /// <param name="name">Name of entity</param>
        private System.Xml.Schema.XmlSchemaAnnotation GetEntityTreeAnnotation(int? id, EntityDataType type, string name, RenderType displayType)
        {
            Dictionary<string, string> annotationValues = new Dictionary<string, string>();
            // A null id becomes an empty string, both here and in the annotation id below.
            annotationValues.Add("id", Convert.ToString(id));
            annotationValues.Add("type", type.ToString());
            annotationValues.Add("name", name);

            string imgName = GetImageName(type);
            // ImageResourcePath is a fixed non-empty constant, so whether the image keys are added
            // depends on GetImageName returning a name.
            if (!string.IsNullOrEmpty(InterfaceUtils.ImageResourcePath) && !string.IsNullOrEmpty(imgName))
            {
                annotationValues.Add("ResourceFile", InterfaceUtils.ImageResourcePath);
                annotationValues.Add("Image", imgName);
            }

            annotationValues.Add("displayType", displayType.ToString());
            return UtilCommons.GenerateAnnotation(id.ToString(), annotationValues);
        }


        /// <summary>
        /// Replace marks in service URL with interface parameters, encoding replaced values.
        /// </summary>
        private string ReplaceQueryParams(IScopeable scope, List<InterfaceParam> queryParams, string serviceURL, string contextXpath)
        {
            StringBuilder sbFullServiceUrl = new StringBuilder(serviceURL);
            // Each {Name} mark in the service URL is replaced everywhere it appears. Example:
            // "/orders/{id}?q={name}" with id 42 and name "a b" gives "/orders/42?q=a+b".
            foreach (InterfaceParam param in queryParams)
            {
                object xpathValue;
                string encodedValue;
                string markInURL = "{" + param.Name + "}";

                // A constant value takes precedence over any XPath, and double quotes are stripped
                // from it.
                if (!string.IsNullOrEmpty(param.ConstantValue))
                {
                    xpathValue = Convert.ToString(param.ConstantValue).Replace("\"", "");
                    xpathValue = RecoverOriginalMetadataValueAndFixDataForService(param, xpathValue);
                }
                else
                {
                    // The parameter's own XPath wins over the catalog OutputXPath. When a context
                    // XPath is given, the two are joined with a dot.
                    var xpath = !string.IsNullOrEmpty(param.XPath) ? param.XPath : param.OutputXPath.Xpath.BaXpath.Xpath;
                    xpathValue = string.IsNullOrEmpty(contextXpath) ? scope.getXPath(xpath) : scope.getXPath(string.Format("{0}.{1}", contextXpath, xpath));
                }


                encodedValue = String.Empty;
                // A null value removes the mark and leaves an empty segment in the URL.
                if (xpathValue != null)
                {
                    encodedValue = System.Web.HttpUtility.UrlEncode(Convert.ToString(xpathValue));
                }
                sbFullServiceUrl.Replace(markInURL, encodedValue);
            }

            return sbFullServiceUrl.ToString();
        }

        private object RecoverOriginalMetadataValueAndFixDataForService(InterfaceParam param, object val)
        {
            var value = val.ToString();
            // Constants prefixed "Out:____" lose the prefix, so "Out:____Status" returns "Status".
            // The parameter's ConstantValue is overwritten with "Out", so a later substitution
            // with the same object uses "Out" as its constant.
            if (value.StartsWith("Out:____"))
            {
                value = value.ToString().Replace("Out:____", "");
                param.ConstantValue = "Out";
            }
            return value;
        }

        private string ReplaceQueryParams(IScopeable scope, CInterfaceInstanceParam[] queryParams, string serviceURL, string contextXpath)
        {
            StringBuilder sbFullServiceUrl = new StringBuilder(serviceURL);
            foreach (CInterfaceInstanceParam param in queryParams)
            {
                // Values come only from OutputXPath, prefixed with the context XPath when there is
                // one; this overload has no constants.
                object xpathValue = string.IsNullOrEmpty(contextXpath) ? scope.getXPath(param.OutputXPath) : scope.getXPath(string.Format("{0}.{1}", contextXpath, param.OutputXPath));
                string encodedValue = String.Empty;
                string markInURL = "{" + param.Name + "}";
                if (xpathValue != null)
                {
                    encodedValue = System.Web.HttpUtility.UrlEncode(Convert.ToString(xpathValue));
                }
                sbFullServiceUrl.Replace(markInURL, encodedValue);
            }

            return sbFullServiceUrl.ToString();
        }

        private string concatURLs(string baseURL, string serviceURL)
        {
            // Plain concatenation with no separator handling, so the slash between the base and
            // service parts must already be in one of the inputs.
            return baseURL + serviceURL;
        }

        /// <summary>
        /// Resource file name put into tree annotations next to the image name.
        /// </summary>
        protected const string ImageResourcePath = "EntityManager.Nodes";
    }
}
