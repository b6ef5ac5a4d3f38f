using System.Text.RegularExpressions;
using Prirenor.Catalog.XPath.Parsing.Evaluator;
using PrireNor.PAL.XPath.Parser;

using Prirenor.Catalog.XPath.Parsing.XPath;

using Prirenor.MD.Deployment;
using Antlr.Runtime;

namespace Prirenor.Catalog.XPath.Parsing
{
	using Prirenor.BusinessEntities.Catalog;
	using Prirenor.DA;
	using Prirenor.DA.Defs;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
	using System.Linq;
    using Prirenor.Expression.XPath;
    using Prirenor.Catalog.XPath.Resources;

	/// <summary>
	/// Translates references from Prirenor XPath notation to the Guid Based Notation
	/// </summary>
	public class ReferenceTranslator
	{
		#region Public

		#region Properties
		/// <summary>
		/// Gets the referer Guid
		/// </summary>
		public Guid Refererguid { get { return refererguid; } }

		/// <summary>
		/// Gets the base contexxt.
		/// </summary>
		/// <value>The base context.</value>
		public XPathReferenceContext BaseContext { get { return basecontext; } }

        /// <summary>
        /// Gets all detected references
        /// </summary>
        public List<CatalogReference> AllDetectedReferences
        {
            get
            {
                return _allDetectedReferences;
            }
            set
            {
                _allDetectedReferences = value;
            }
        }

		#endregion

		#region Register Methods

		/// <summary>
		/// Registers the expression.
		/// </summary>
		/// <param name="runtimeExpression">The runtime expression.</param>
		/// <param name="expressionType">Type of the expression.</param>
		/// <returns>String representing the parsed expression</returns>
		public string RegisterExpression(string runtimeExpression, string tagName, ExpressionType expressionType, out int? refenceType)
		{
            // On null or empty input the reference type is 0, the result is empty and the detected
            // reference list is left untouched.
            if (string.IsNullOrEmpty(runtimeExpression))
            {
                refenceType = 0;
                return String.Empty;
            }
            // The old parser does not report a reference type, so it is always 0 on this path.
            if (oldXpathParserEnabled)
            {
                refenceType = 0;
                return this.RegisterExpressionOldParser(runtimeExpression, tagName, expressionType);
            }

            else
			{
                // Rule references are wrapped in quotes so the parser reads them as string
                // literals. For example, @rule12 > 0 becomes "@rule12" > 0. The Contains check
                // only avoids running the regex when there is nothing to wrap.
                if (runtimeExpression.Contains(ReferenceRule))
			    {
			        var pattern = String.Concat(@"(", ReferenceRule, @"\d+)");
			        var replacement = @"""$1""";
			        var resultrule = Regex.Replace(runtimeExpression, pattern, replacement);
			        runtimeExpression = resultrule;
			    }
                var extraParameters = new XPathEvaluatorExtraParameters
                {
                    Referer = this.Refererguid
                };

                string result = XpathEvaluatorExtension.ParseAndEval(parser, this.basecontext, runtimeExpression, extraParameters);
                // References found here are appended to the same list instance, so a list passed
                // to the constructor keeps receiving them.
                this._allDetectedReferences.AddRange(extraParameters.DetectedReferences);

                refenceType = extraParameters.ReferenceType;

                // Undoes the quoting added before parsing, so the result holds @rule12 bare again.
                if (result.Contains(@"""" + ReferenceRule))
			    {
			        var pattern = String.Concat(@"""(", ReferenceRule, @"\d+)""");
			        var replacement = @"$1";
			        result = Regex.Replace(result, pattern, replacement);
			    }

				return result;
			}
		}

		/// <summary>
		/// Registers the expression.
		/// </summary>
		/// <param name="runtimeExpression">The runtime expression.</param>
		/// <param name="expressionType">Type of the expression.</param>
		/// <returns>String representing the parsed expression</returns>
		public string RegisterExpression(string runtimeExpression, string tagName, ExpressionType expressionType)
		{
             int? refenceType;
             return this.RegisterExpression(runtimeExpression, tagName, expressionType, out refenceType);
		}
       

		/// <summary>
		/// Registers the expression.
		/// </summary>
		/// <param name="runtimeExpression">The runtime expression.</param>
		/// <param name="expressionType">Type of the expression.</param>
		/// <returns>String representing the parsed expression</returns>
		public string RegisterExpression(string runtimeExpression, ExpressionType expressionType)
		{
			return this.RegisterExpression(runtimeExpression, string.Empty, expressionType);
		}

		/// <summary>
		/// Registers the condition.
		/// </summary>
		/// <param name="runtimeCondition">The runtime condition.</param>
		/// <returns></returns>
		public string RegisterCondition(string runtimeCondition, string tagName)
		{
			return this.RegisterExpression(runtimeCondition, tagName, ExpressionType.Condition);
		}

		/// <summary>
		/// Registers the condition.
		/// </summary>
		/// <param name="runtimeCondition">The runtime condition.</param>
		/// <returns></returns>
		public string RegisterCondition(string runtimeCondition)
		{
            return this.RegisterCondition(runtimeCondition, string.Empty);
		}

		/// <summary>
		/// Registers the xpath expression.
		/// </summary>
		/// <param name="runtimeXPath">The runtime XPath.</param>
		/// <returns></returns>
        public string RegisterXPath(string runtimeXPath, string tagName, out int? referenceType)
		{
			return this.RegisterExpression(runtimeXPath, tagName, ExpressionType.XPath, out referenceType);
		}

		/// <summary>
		/// Registers the xpath expression.
		/// </summary>
		/// <param name="runtimeXPath">The runtime XPath.</param>
		/// <returns></returns>
		public string RegisterXPath(string runtimeXPath, string tagName)
		{
		    int? referenceType;
			return this.RegisterExpression(runtimeXPath, tagName, ExpressionType.XPath, out referenceType);
		}		

		/// <summary>
		/// Registers the xpath expression.
		/// </summary>
		/// <param name="runtimeXPath">The runtime XPath.</param>
		/// <returns></returns>
		public string RegisterXPath(string runtimeXPath, out int? referenceType)
		{
			return this.RegisterXPath(runtimeXPath, string.Empty, out referenceType);
		}

		/// <summary>
		/// Registers the xpath expression.
		/// </summary>
		/// <param name="runtimeXPath">The runtime XPath.</param>
		/// <returns></returns>
		public string RegisterXPath(string runtimeXPath)
		{
		    int? referenceType ;
			return this.RegisterXPath(runtimeXPath, string.Empty, out referenceType);
		}

		#endregion

		#endregion

		#region This values
		/// <summary>
		/// Register expression using the XPathParserLib
		/// </summary>
		/// <param name="runtimeExpression">The runtime expression.</param>
		/// <param name="tagName">The tag name.</param>
		/// <param name="expressionType">Type of the expression.</param>
		/// <returns>String representing the parsed expression</returns>
		private string RegisterExpressionOldParser(string runtimeExpression, string tagName, ExpressionType expressionType)
		{
			string parsedExpression;

			switch (expressionType)
			{
				case ExpressionType.XPath:
                    // An XPath starting with @ is returned unchanged, and no references are
                    // recorded for it.
                    if (runtimeExpression.StartsWith("@"))
                    {
                        parsedExpression = runtimeExpression;
                        break;
                    }

                    var lexer = new xpathLexer(new ANTLRStringStream(runtimeExpression));
                    // The old parser appends into the same list instance this translator exposes.
                    var oldParser = new xpathParser(new CommonTokenStream(lexer))
                    {
                        AllDetectedReferences = _allDetectedReferences
                    };
                    parsedExpression = Convert.ToString(oldParser.eval(this.basecontext, string.Empty, new MetadataEvaluatorFactory(this.Refererguid, tagName), null));

					break;

				default:
                    var expressionParser = new XPathExpressionEvaluator(this.Refererguid, this.basecontext, runtimeExpression, tagName, false, _allDetectedReferences);
                    parsedExpression = expressionParser.eval().ToString();

					// Remove leading and trailing quotes
					parsedExpression = parsedExpression.Substring(1, parsedExpression.Length - 2);

					break;
			}

			return parsedExpression;
		}

		/// <summary>
		/// Gets the BLOB.
		/// </summary>
		/// <param name="referer">The referer.</param>
		/// <param name="blobContent">Content of the BLOB.</param>
		/// <param name="tagName">The tag name.</param>
        /// <param name="returnNames">Wheater to get the names of the objects translated or the guids</param>
		/// <returns></returns>
		private static string InternalGetBlob(Guid referer, string blobContent, string tagName, bool returnNames = true)
		{
			// Matches tokens shaped like TokenizeGUID output, for example <ATTR<[0123abcd...]>>.
			// tagName goes into the pattern unescaped, so regex metacharacters in it change the
			// match.
			Regex regex = new Regex("<" + tagName + "<\\[\\w(\\w|\\.)*\\]>>");

			return regex.Replace(blobContent, m => EvaluateTokens(m, referer, tagName, returnNames));
		}

		private static string EvaluateTokens(Match match, Guid referer, string tagName, bool returnNames)
		{
			try
			{
				// Stripping the brackets and the tag name leaves the 32-character "N" Guid text.
				string guid = match.Value
					.Replace("<", "")
					.Replace(">", "")
					.Replace("[", "")
					.Replace("]", "")
					.Replace(tagName, ""); //Removes the type from the guid


				// Any failure while parsing the Guid, looking up the reference or finding the name
				// falls to the catch, which leaves the token as it was.
				Guid pointer = new Guid(guid);

				CatalogReference reference = CatalogManager.GetReferenceByPointer(referer, pointer);

				// Tokens starting with <BAREFEXE are resolved against the catalog table. All
				// others go through the relational lookup in GetName.
				var referencedObject = match.Value.StartsWith("<BAREFEXE") ? GetSearchFormInCatalog(reference) : GetObjectFromRelationalData(reference);

                return (returnNames) ? referencedObject.ObjectName : referencedObject.GuidObject.ToString();
			}
			catch
			{
				// The expression is wrong, return the same value
				return match.Value;
			}
		}

		/// <summary>
		/// Gets the BLOB.
		/// </summary>
		/// <param name="referer">The referer.</param>
		/// <param name="blobContent">Content of the BLOB.</param>
		/// <returns></returns>
		public static string GetBlob(Guid referer, string blobContent, string tagName, bool returnNames)
		{
			return InternalGetBlob(referer, blobContent, tagName, returnNames);
		}

		/// <summary>
		/// Gets the BLOB.
		/// </summary>
		/// <param name="referer">The referer.</param>
		/// <param name="blobContent">Content of the BLOB.</param>
		/// <returns></returns>
		public static string GetBlob(Guid referer, string blobContent, string tagName)
		{
			return InternalGetBlob(referer, blobContent, tagName, true);
		}

		private static CatalogEntry GetSearchFormInCatalog(CatalogReference reference)
		{
			CatalogEntry catalogEntry = new CatalogEntry();
			
			string name;
			SearchGuid("BABIZAGICATALOG", "objName", "guidObject", reference.ReferencedObjectGuid, out name);

			catalogEntry.GuidObject = reference.ReferencedObjectGuid;
			catalogEntry.ObjectName = name;

			return catalogEntry;
		}
        private static CatalogEntry GetObjectFromRelationalData(CatalogReference reference)
        {
            return new CatalogEntry
            {
                GuidObject = reference.ReferencedObjectGuid,
                ObjectName = GetName(reference.ReferencedObjectGuid)
            };
        }

        private static string GetName(Guid guid)
        {
            /* Common path: get both, name and type */
            string name;

            // Tables are tried in a fixed order and the first hit wins, so a Guid present in two
            // tables resolves to the earlier table's name.
            if (SearchGuid("ATTRIB", "attribName", "guidAttrib", guid, out name))
            {
                return name;
            }

            if (SearchGuid("FACT", "factName", "guidFact", guid, out name))
            {
                return name;
            }

            if (SearchGuid("BASCOPEITEMDEF", "sidName", "guidScopeItemDef", guid, out name))
            {
                return name;
            }

            if (SearchGuid("ENTITY", "entName", "guidEnt", guid, out name))
            {
                return name;
            }

            // When called from EvaluateTokens, this exception is swallowed and the original token
            // is kept.
            throw new Exception(string.Format("Guid = {0} not exist on valid tables (ATTIB, FACT, BASCOPEITEMDEF, ENTITY) for XPath elements", guid));
        }

        private static bool SearchGuid(string tableName, string nameColumnName, string guidColumnName, Guid guid, out string name)
        {
            // Uses the default provider with no configuration argument, unlike Util, which takes
            // an explicit configuration.
            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                name = string.Empty;
                string strSql = string.Format("SELECT {0} FROM {1} WHERE {2} = @guidParam", nameColumnName, tableName, guidColumnName);
                dataProvider.AddParameter("@guidParam", guid.ToString());

                var result = dataProvider.RunQueryScalar(strSql);
                // A missing row or a NULL column both return false, with name left empty.
                if (result != null && result != DBNull.Value)
                {
                    name = result.ToString();
                    return true;
                }
                
                return false;
            }
        }

		public static string TokenizeGUID(string tokenName, Guid guid)
		{
			// The "N" format gives 32 hex digits with no hyphens, so the \w pattern in
			// InternalGetBlob matches the result.
			return "<" + tokenName + "<[" + guid.ToString("N") + "]>>";
		}

		public static string GetTokenizedReferencePointer(Guid referer, Guid referenced, string tokenName)
		{
			CatalogReference reference = CatalogManager.GetReference(referer, referenced);
			return ReferenceTranslator.TokenizeGUID(tokenName, reference.ReferencePointerGuid);
		}

		#endregion

		# region private variables
		private Guid refererguid;
		private XPathReferenceContext basecontext;
		#endregion

        #region Fields

        /// <summary>
        /// The key is read once per AppDomain. A value Convert.ToBoolean rejects makes type
        /// initialization fail, which leaves the class unusable. A missing key selects the new
        /// parser.
        /// </summary>
        static ReferenceTranslator()
        {
            try
            {
                string oldXpathParserValue = ConfigurationManager.AppSettings["EnableOldXpathParserForCatalog"];
                if (oldXpathParserValue != null)
                {
                    if (Convert.ToBoolean(oldXpathParserValue))
                        oldXpathParserEnabled = true;
                }
            }
            catch (Exception)
            {
                throw new Exception("Cannot read configuration key 'EnableOldXpathParserForCatalog'");
            }
            if (!oldXpathParserEnabled)
            {
                // The new parser is captured only when the old one is disabled; otherwise parser
                // stays null and is not used.
                parser = XpathEvaluatorExtension.Parser;
            }
        }

        /// <summary>
        /// Prefix of the rule references inside expressions
        /// </summary>
        private const string ReferenceRule = "@rule";

        /// <summary>
        /// Contains all detected references during parsing
        /// </summary>
        private List<CatalogReference> _allDetectedReferences = new List<CatalogReference>();
        private static bool oldXpathParserEnabled ;
        private static XPathParser parser;
        #endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the ReferenceTranslator class
		/// </summary>
		/// <param name="baseContext">The base context</param>
		/// <param name="refererGuid">The referer</param>
		/// <param name="pDetectedReferences">The already detected references</param>
        public ReferenceTranslator(XPathReferenceContext baseContext, Guid refererGuid, List<CatalogReference> pDetectedReferences)
		{
            this.basecontext = baseContext;
            this.refererguid = refererGuid;

            // With null, the translator keeps its own empty list. Otherwise the caller's list is
            // shared, and the old parser adds to it directly.
            if (pDetectedReferences != null)
            {
                this._allDetectedReferences = pDetectedReferences;
            }
		}
		#endregion
	}
}
