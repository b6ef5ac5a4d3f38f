/*
 * Turns a requested expression kind and its loose argument array into an expression object that
 * renders the matching function call as text. A single switch picks the type and a fixed function
 * name. Most kinds become a UnariyExpression or BinaryExpression whose arguments are converted to
 * invariant-culture strings. Paging, columns, parameters and XPath kinds get their own expression
 * types. The GUID and tag name given at construction are the only state. Both reach only the
 * XPathExpressionEvaluator instances, and any kind without a case ends in an
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PrireNor.PAL.XPath.Parser;
using Prirenor.BusinessEntities.Catalog;

namespace Prirenor.Catalog.XPath.Parsing.XPath
{
    /// <summary>
    /// Object exression evaluator factory
    /// </summary>
    public class MetadataEvaluatorFactory : IExpressionFactory
    {
        /// <summary>
        /// Tag name forwarded to each XPathExpressionEvaluator this factory builds; it stays empty
        /// when the single-argument constructor is used.
        /// </summary>
        private string tagname = string.Empty;
        /// <summary>
        /// Referring object GUID, set by both constructors and passed only to the
        /// XPathExpressionEvaluator instances; every other kind ignores it.
        /// </summary>
        private Guid refererguid;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataEvaluatorFactory"/> class.
        /// </summary>
        /// <param name="refereObjectGuid">The refere object GUID.</param>
        public MetadataEvaluatorFactory(Guid refereObjectGuid)
        {
            // Leaves tagname at its empty default, so XPath expressions built by this instance
            // receive an empty tag name.
            refererguid = refereObjectGuid;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataEvaluatorFactory"/> class.
        /// </summary>
        /// <param name="refereObjectGuid">Reference object guid </param>
        /// <param name="tagName">Tag name</param>
        public MetadataEvaluatorFactory(Guid refereObjectGuid, string tagName)
        {
            // Both values are fixed for the factory's lifetime, so every XPath expression it
            // produces shares the same GUID and tag name.
            refererguid = refereObjectGuid;
            tagname = tagName;
        }
        #endregion

        #region IExpressionFactory Members

        /// <summary>
        /// Builds an xpath expression.
        /// </summary>
        /// <param name="type">Requested expression type.</param>
        /// <param name="constructorParams">Expression constructor params.</param>
        /// <returns>Xpath expression.</returns>
        public AbstractXPathExpression GetExpression(EExpressionType type, params object[] constructorParams)
        {
            // Stays null only when no case matches type, because every case assigns a newly
            // constructed object; the check after the switch relies on this.
            AbstractXPathExpression resultExpression = null;
            // Callers must order constructorParams the way each case indexes them; too few entries
            // throw IndexOutOfRangeException, and only ENTITYLIST and XPATH look at the count at
            // all.
            switch (type)
            {
                #region Sumary fuctions
                //the Xpath functions to get sumary data from a list
                case EExpressionType.COUNT:
                    // Aggregate kinds read one argument; Convert.ToString with the invariant
                    // culture turns null into an empty string and formats numbers without
                    // culture-specific separators, so 1.5 stays "1.5", and COUNT with "items"
                    // renders "count(items)" through UnariyExpression.eval.
                    resultExpression = new UnariyExpression("count",
                                         Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.SUM:
                    resultExpression = new UnariyExpression("sum",
                                        Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.MIN:
                    resultExpression = new UnariyExpression("min",
                        Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.MAX:
                    resultExpression = new UnariyExpression("max",
                        Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.AVG:
                    resultExpression = new UnariyExpression("avg",
                         Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.EXISTS:
                    resultExpression = new UnariyExpression("exists",
                         Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.EMPTY:
                    resultExpression = new UnariyExpression("empty",
                         Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                    
                #endregion

                #region Data functions
                // The first argument is handed over as an object and turned to text by ToString
                // inside PageExpression, so a null there throws NullReferenceException; index and
                // size go through Convert.ToInt32, where null becomes 0 and a non-numeric string
                // throws FormatException, so "items", "3", "25" renders "page(items,3,25)".
                case EExpressionType.PAGE:
                    resultExpression = new PageExpression(
                                    constructorParams[0], 
                                    Convert.ToInt32(constructorParams[1], CultureInfo.InvariantCulture),
                                    Convert.ToInt32(constructorParams[2], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.REMOVE:
                    // Binary kinds read exactly positions 0 and 1 of constructorParams, each
                    // converted with the invariant culture; any further entries are ignored.
                    resultExpression = new BinaryExpression("remove",
                                      Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                                      Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                
                 case EExpressionType.DISTINCT:
                    // The kind is DISTINCT, but the rendered function is "distinct-values".
                    resultExpression = new UnariyExpression("distinct-values",
                                          Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
               
                case EExpressionType.SORT:
                    resultExpression = new BinaryExpression("sort",
                                      Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                                      Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.INDEX_OF:
                    // The kind is INDEX_OF, but the rendered function is "index-of".
                    resultExpression = new BinaryExpression("index-of",
                      Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                      Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.TOTAL_PAGES:
                    // Same two-argument form as SORT and REMOVE, with the function name written in
                    // camel case rather than hyphenated.
                    resultExpression = new BinaryExpression("totalPages",
                                      Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                                      Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                #endregion

                #region Display functions
                case EExpressionType.ENTITYLIST:
                    // The arity is chosen by count: exactly three arguments give a
                    // TernaryExpression rendering "entity-list(a,b,c)", while any other count
                    // falls to the binary form built from the first two, so a fourth argument is
                    // dropped and a single argument throws IndexOutOfRangeException.
                    if (constructorParams.Length == 3)
                    {
                        resultExpression = new TernaryExpression("entity-list",
                            Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                            Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture),
                            Convert.ToString(constructorParams[2], CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        resultExpression = new BinaryExpression("entity-list",
                            Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                            Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    }
                    break;
                case EExpressionType.COLUMNS:
                    // The first argument stays an object and the second is cast directly to
                    // ArrayList, so a value of another type throws InvalidCastException while null
                    // passes; ColumnsExpression renders "columns(" plus the first argument's text
                    // plus ")".
                    resultExpression = new ColumnsExpression(
                                        constructorParams[0],
                                        (System.Collections.ArrayList)constructorParams[1]
                                        );
                    break;
                case EExpressionType.CONCAT:
                    resultExpression = new BinaryExpression("concat",
                                            Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                                            Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                
                #endregion              
                    
                // Predicate kinds each read one argument and follow the unary pattern, for example
                // IS_NULL with "name" renders "is-null(name)" and a null argument renders
                // "is-null()".
                case EExpressionType.IS_EMPTY:
                    resultExpression = new UnariyExpression("is-empty",
                                      Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.IS_NULL:
                    resultExpression = new UnariyExpression("is-null",
                                      Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.IS_NOT_NULL:
                    resultExpression = new UnariyExpression("is-not-null",
                                     Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.IS_NOT_EMPTY:
                    resultExpression = new UnariyExpression("is-not-empty",
                                          Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.IS_TRUE:
                    resultExpression = new UnariyExpression("is-true",
                                        Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.IS_FALSE:
                    resultExpression = new UnariyExpression("is-false",
                                     Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                    //References Functions
                case EExpressionType.FILEUPLOADED:
                    // Reference kinds use the same one-argument unary form, so FILEUPLOADED with
                    // "doc" renders "file-uploaded(doc)".
                    resultExpression = new UnariyExpression("file-uploaded",
                                       Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.FILENOTUPLOADED:
                    resultExpression = new UnariyExpression("file-not-uploaded",
                                      Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.LETTEREDITED:
                    resultExpression = new UnariyExpression("letter-edited",
                                      Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.LETTERNOTEDITED:
                    resultExpression = new UnariyExpression("letter-not-edited",
                                     Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                    //Comparision operators
                case EExpressionType.EQUALS:
                    // Each comparison kind maps to a hyphenated function name, for example EQUALS
                    // to "equals" and LESS_EQUALS_THAN to "less-equals-than".
                    resultExpression = new BinaryExpression("equals",
                                        Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                                        Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.NOT_EQUALS:
                    resultExpression = new BinaryExpression("not-equals",
                                                Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                                                Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.LESS_THAN:
                    resultExpression = new BinaryExpression("less-than",
                        Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                        Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.LESS_EQUALS_THAN:
                    resultExpression = new BinaryExpression("less-equals-than",
                        Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                        Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.GREATER_THAN:
                    resultExpression = new BinaryExpression("greater-than",
                                        Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                                        Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.GREATER_EQUALS_THAN:
                    resultExpression = new BinaryExpression("greater-equals-than",
                                        Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                                        Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                // The text-matching kinds use the same two-argument binary form as the comparisons
                // above, each with its own hyphenated function name.
                case EExpressionType.LIKE:
                    resultExpression = new BinaryExpression("like",
                                                    Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                                                    Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.DOESNOTCONTAIN:
                    resultExpression = new BinaryExpression("does-not-contain",
                                                    Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                                                    Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.BEGINSWITH:
                    resultExpression = new BinaryExpression("begins-with",
                                                    Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                                                    Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.DOESNOTBEGINWITH:
                    resultExpression = new BinaryExpression("does-not-begins-with",
                                                    Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                                                    Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.AND_LOGICALOPERATOR:
                    resultExpression = new BinaryExpression("and",
                        Convert.ToString(constructorParams[0]),
                        Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.OR_LOGICALOPERATOR:
                    resultExpression = new BinaryExpression("or",
                                      Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture),
                                      Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.OPERATOR_TRUE:
                    // OPERATOR_TRUE and OPERATOR_FALSE read no arguments, so constructorParams may
                    // be empty; with an empty argument UnariyExpression.eval renders
                    // "booleanTrue()" including the parentheses.
                    resultExpression = new UnariyExpression("booleanTrue",
                                                            "");
                    break;
                case EExpressionType.OPERATOR_FALSE:
                    resultExpression = new UnariyExpression("booleanFalse",
                                                        "");
                    break;
                case EExpressionType.PARAMETER:
                    // ParameterExpression prefixes the name with "@", so "id" renders "@id"; a
                    // null name becomes an empty string through Convert.ToString and renders just
                    // "@".
                    resultExpression = new ParameterExpression(
                                        Convert.ToString(constructorParams[0], 
                                         CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.CONSTANT:
                    // An empty function name makes UnariyExpression.eval return the argument text
                    // alone, with no function name or parentheses around it.
                    resultExpression = new UnariyExpression(string.Empty,
                                            Convert.ToString(constructorParams[1],
                                         CultureInfo.InvariantCulture));
                    break;
                case EExpressionType.XPATH:
                    if (constructorParams.Length == 3)
                    {
                        // With exactly three arguments, the first passes through as an object, the
                        // second is converted to a string, and the third is taken as the catalog
                        // reference list; the as cast yields null instead of throwing when the
                        // third holds another type. The factory adds its own GUID and tag name
                        // plus a literal false.
                        resultExpression = new XPathExpressionEvaluator(
                                            refererguid,
                                            constructorParams[0],
                                            Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture),
                                            tagname,
                                            false,
                                            constructorParams[2] as List<CatalogReference>);
                    }
                    else
                    {
                        resultExpression = new XPathExpressionEvaluator(
                                            refererguid,
                                            constructorParams[0],
                                            Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture),
                                            tagname,
                                            false,
                                            constructorParams[3] as List<CatalogReference>);
                    }
                    break;
                case EExpressionType.BANOW:
                    // BANOW reads no arguments and, with an empty argument, renders "BANow()".
                    resultExpression = new UnariyExpression("BANow", "");
                    break;
                case EExpressionType.ISINVALIDEMAIL:
                    // One argument in the unary form, so "mail" renders "is-invalid-email(mail)".
                    resultExpression = new UnariyExpression("is-invalid-email",
                        Convert.ToString(constructorParams[0], CultureInfo.InvariantCulture));
                    break;
                    
            }
            // Reached only when type matched no case in the switch; the message appends the enum
            // value's name so the unsupported kind can be identified.
            if (resultExpression == null)
            {
                throw new InvalidOperationException(
                                "Unable to execute xpath operation: " + type);
            }
            return resultExpression;
        }

        #endregion
    }
}
