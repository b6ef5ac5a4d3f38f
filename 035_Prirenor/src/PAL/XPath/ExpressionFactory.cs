/*
 * Builds an XPath expression object from an expression type and a positional list of untyped
 * arguments. GetExpression switches on the type and converts each argument to what that
 * expression's constructor needs. It uses Convert.ToString, Convert.ToInt32, Convert.ToBoolean,
 * direct casts, "as" casts or Guid parsing, and the choice decides whether bad input throws or
 * becomes a default. Some types accept more than one argument count and choose a constructor by
 * the array length. Date arguments for TODATESTRING and TODATESTRINGUNIX go through GetDateTime,
 * which tries several parse attempts in order before giving up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using PrireNor.EntityManager.PAL.XPath;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
    #region Class(es)

    /// <summary> 
    ///	Generates a xpath expression according the type of operation needed
    /// </summary>
    class ExpressionFactory : IExpressionFactory
    {
        #region Methods
        /// <summary>
        /// Generates a xpath expression according the type of operation needed
        /// </summary>        
        /// <param name="type">Type of expression</param>
        /// <param name="constructorParams">Expression constructor parameters that is going to be
        ///  executed separated with comma(Element to be evaluated)</param>
        /// <returns>Expression generated</returns>
        public AbstractXPathExpression GetExpression(EExpressionType type, params Object[] constructorParams)
        {

            // Every case, including the ones that share a body, assigns this before breaking, so
            // the null start value never reaches the return on its own.
            AbstractXPathExpression expression = null;

            // Argument positions are fixed per type and lengths are not checked, so passing fewer
            // arguments than a case reads throws IndexOutOfRangeException rather than a
            // descriptive error.
            switch (type)
            {
                case EExpressionType.SUM:

                    expression = new SumExpression(constructorParams[0]);

                    break;

                case EExpressionType.COUNT:

                    expression = new CountExpression(constructorParams[0]);

                    break;

                case EExpressionType.SORT:

                    // The second argument is turned into text with the invariant culture, so a
                    // numeric value does not pick up a culture-specific decimal separator.
                    expression = new SortExpression(constructorParams[0], Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));

                    break;

                case EExpressionType.PAGE:

                    // Both numeric arguments go through Convert.ToInt32: null becomes 0, a numeric
                    // string such as "10" becomes 10, and non-numeric text throws FormatException
                    // here at build time.
                    expression = new PageExpression(constructorParams[0], Convert.ToInt32(constructorParams[1]), Convert.ToInt32(constructorParams[2]));

                    break;

                case EExpressionType.INDEX_OF:

                    expression = new IndexOfExpression(constructorParams[0], Convert.ToString(constructorParams[1], CultureInfo.InvariantCulture));

                    break;

                case EExpressionType.AVG:

                    expression = new AvgExpression(constructorParams[0]);

                    break;

                case EExpressionType.DISTINCT:

                    expression = new DistinctExpression(constructorParams[0]);

                    break;

                case EExpressionType.EXISTS:

                    expression = new ExistsExpression(constructorParams[0]);

                    break;

                case EExpressionType.EMPTY:

                    expression = new EmptyExpression(constructorParams[0]);

                    break;

                case EExpressionType.MIN:

                    expression = new MinExpression(constructorParams[0]);

                    break;

                case EExpressionType.MAX:

                    expression = new MaxExpression(constructorParams[0]);

                    break;

                case EExpressionType.REMOVE:

                    expression = new RemoveExpression(constructorParams[0], Convert.ToString(constructorParams[1]));

                    break;

                case EExpressionType.COLUMNS:

                    // A direct cast, so a null second argument passes through as null but any
                    // non-ArrayList value throws InvalidCastException.
                    expression = new ColumnsExpression(constructorParams[0], (ArrayList)constructorParams[1]);

                    break;

                case EExpressionType.TOTAL_PAGES:

                    // The second argument is coerced to int the same way as in PAGE, so null
                    // becomes 0.
                    expression = new TotalPagesExpression(
                        constructorParams[0],
                        Convert.ToInt32(constructorParams[1]));

                    break;

                case EExpressionType.ENTITYLIST:

                    // Six arguments mean the custom-order form, where an extra string sits at
                    // index 2 and the later arguments shift by one. Otherwise the five-argument
                    // layout is read. The "as" casts give null instead of throwing when a value
                    // has the wrong type.
                    if (constructorParams.Length == 6) // Custom order
                        expression = new EntityListExpression(
                            constructorParams[0],
                            Convert.ToString(constructorParams[1]),
                            Convert.ToString(constructorParams[2]),
                            constructorParams[3] as string,
                            constructorParams[4] as bool?,
                            constructorParams[5] as bool?);
                    else
                        expression = new EntityListExpression(
                            constructorParams[0],
                            Convert.ToString(constructorParams[1]),
                            constructorParams[2] as string,
                            constructorParams[3] as bool?,
                            constructorParams[4] as bool?);

                    break;

                case EExpressionType.RULEFILTER:

                    // All three text arguments go through Convert.ToString, so a null argument
                    // becomes an empty string rather than null.
                    expression = new FilterRuleExpression(
                        constructorParams[0],
                        Convert.ToString(constructorParams[1]),
                        Convert.ToString(constructorParams[2]),
                        Convert.ToString(constructorParams[3]));

                    break;

                case EExpressionType.SEARCH:

                    // Index 3 and index 4 use "as" casts, so a wrong type silently becomes null
                    // here, while indices 1 and 2 are converted to text.
                    expression = new SearchExpression(
                        constructorParams[0],
                        Convert.ToString(constructorParams[1]),
                        Convert.ToString(constructorParams[2]),
                        constructorParams[3] as string,
                        constructorParams[4] as ArrayList);

                    break;


                case EExpressionType.SORTEDSEARCH:

                    // Same shape as SEARCH with one more "as string" argument inserted before the
                    // list, which moves the list to index 5.
                    expression = new SortedSearchExpression(
                        constructorParams[0],
                        Convert.ToString(constructorParams[1]),
                        Convert.ToString(constructorParams[2]),
                        constructorParams[3] as string,
                        constructorParams[4] as string,
                        constructorParams[5] as ArrayList);

                    break;


                case EExpressionType.CONCAT:

                    // Unlike most cases, there is no element at index 0: both operands are plain
                    // text.
                    expression = new ConcatExpression(Convert.ToString(constructorParams[0]), Convert.ToString(constructorParams[1]));

                    break;


                case EExpressionType.XPATH:
                    // Two arguments select the two-string constructor; any other count reads a
                    // third string at index 2. The first argument must implement IXPathable or the
                    // cast throws.
                    if (constructorParams.Length == 2)
                        expression = new XpathExpression((IXPathable)constructorParams[0], Convert.ToString(constructorParams[1])
                            );
                    else
                        expression = new XpathExpression((IXPathable)constructorParams[0], Convert.ToString(constructorParams[1]), Convert.ToString(constructorParams[2])
                            );

                    break;

                case EExpressionType.CONSTANT:

                    // The value is read from index 1, not index 0.
                    expression = new ConstantExpression(constructorParams[1]);

                    break;

                case EExpressionType.EQUALS:

                    // Each operand is cast to IComparable, so a value that does not implement it
                    // throws InvalidCastException here, while null passes through to the
                    // comparison.
                    expression = new EqualsExpression((IComparable)constructorParams[0], (IComparable)constructorParams[1]);

                    break;

                case EExpressionType.NOT_EQUALS:

                    expression = new NotEqualsExpression((IComparable)constructorParams[0], (IComparable)constructorParams[1]);

                    break;

                case EExpressionType.LESS_THAN:

                    expression = new LessThanExpression((IComparable)constructorParams[0], (IComparable)constructorParams[1]);

                    break;

                case EExpressionType.LESS_EQUALS_THAN:


                    expression = new LessEqualsThanExpression((IComparable)constructorParams[0], (IComparable)constructorParams[1]);

                    break;

                case EExpressionType.GREATER_THAN:

                    expression = new GreaterThanExpression((IComparable)constructorParams[0], (IComparable)constructorParams[1]);

                    break;

                case EExpressionType.GREATER_EQUALS_THAN:

                    expression = new GreaterEqualsThanExpression((IComparable)constructorParams[0], (IComparable)constructorParams[1]);

                    break;

                //---------------------
                // FUNCTIONS
                //---------------------

                case EExpressionType.WITH:
                // The WITH label above has no body, so it falls through and builds the same
                // IsEmptyExpression as IS_EMPTY.
                case EExpressionType.IS_EMPTY:

                    expression = new IsEmptyExpression(constructorParams[0]);

                    break;

                case EExpressionType.IS_NULL:

                    expression = new IsNullExpression(constructorParams[0]);

                    break;

                case EExpressionType.IS_NOT_NULL:

                    expression = new IsNotNullExpression(constructorParams[0]);

                    break;

                case EExpressionType.IS_NOT_EMPTY:

                    expression = new IsNotEmptyExpression(constructorParams[0]);

                    break;

                case EExpressionType.IS_TRUE:

                    expression = new IsTrueExpression(constructorParams[0]);

                    break;

                case EExpressionType.IS_FALSE:

                    expression = new IsFalseExpression(constructorParams[0]);

                    break;

                case EExpressionType.LIKE:

                    // Both operands are converted to text, so a null becomes an empty string
                    // before the pattern expression is built.
                    expression = new LikeExpression(Convert.ToString(constructorParams[0]), Convert.ToString(constructorParams[1]));

                    break;

                case EExpressionType.DOESNOTCONTAIN:

                    expression = new DoesNotContainExpression(Convert.ToString(constructorParams[0]), Convert.ToString(constructorParams[1]));

                    break;

                case EExpressionType.BEGINSWITH:

                    expression = new BeginsWithExpression(Convert.ToString(constructorParams[0]), Convert.ToString(constructorParams[1]));

                    break;

                case EExpressionType.DOESNOTBEGINWITH:

                    expression = new DoesNotBeginWithExpression(Convert.ToString(constructorParams[0]), Convert.ToString(constructorParams[1]));

                    break;

                //--------------------
                // LOGICAL OPERATORS
                //--------------------

                case EExpressionType.AND_LOGICALOPERATOR:

                    // Operands arrive as already computed values and are coerced with
                    // Convert.ToBoolean: null becomes false, "True" or "false" text parses
                    // regardless of case, and other text throws FormatException.
                    expression = new AndExpression(Convert.ToBoolean(constructorParams[0]), Convert.ToBoolean(constructorParams[1]));

                    break;

                case EExpressionType.OR_LOGICALOPERATOR:

                    expression = new OrExpression(Convert.ToBoolean(constructorParams[0]), Convert.ToBoolean(constructorParams[1]));

                    break;

                case EExpressionType.OPERATOR_FALSE:

                    // The constant cases ignore constructorParams entirely, so callers may pass an
                    // empty array.
                    expression = new ConstantExpression(false);

                    break;

                case EExpressionType.OPERATOR_TRUE:

                    expression = new ConstantExpression(true);

                    break;

                //--------------
                // VARIABLES
                //--------------
                case EExpressionType.PARAMETER:

                    // The raw first argument is handed over unconverted.
                    expression = new Parameter(constructorParams[0]);

                    break;

                //-----------------
                // OTHERS
                //---------------

                case EExpressionType.LOCALIZE:
                    // The raw first argument is passed unconverted.
                    expression = new LocalizeExpression(constructorParams[0]);
                    break;

                case EExpressionType.LOCALIZEVALUE:
                    // Direct string casts keep a null as null, where Convert.ToString would give
                    // an empty string; a non-string value throws InvalidCastException.
                    expression = new LocalizeAttributeValueExpression(constructorParams[0], (string)constructorParams[1], (string)constructorParams[2]);
                    break;

                case EExpressionType.XPATHVALUECONTEXT:

                    // Both branches share the element at index 0; only the layout of the remaining
                    // arguments differs by count.
                    object element2 = constructorParams[0];

                    // The five-argument form reads a metavalue string at index 2 and the flag at
                    // index 4, leaving index 3 unread. Any other count takes the flag from index 2
                    // and uses the shorter constructor.
                    if (constructorParams.Length == 5)
                    {
                        string path = Convert.ToString(constructorParams[1]);
                        string metavalue = Convert.ToString(constructorParams[2]);
                        expression = new XpathMetavalueExpression(element2, path, metavalue, Convert.ToBoolean(constructorParams[4]));
                    }
                    else
                    {
                        string path = Convert.ToString(constructorParams[1]);
                        expression = new XpathMetavalueExpression(element2, path, Convert.ToBoolean(constructorParams[2]));
                    }
                    break;

                case EExpressionType.XPATHMETAVALUE:

                    object element3 = constructorParams[0];

                    // The six-argument form resolves the path against a parent XPath at index 3
                    // and passes an extra string from index 5; any other count uses the same short
                    // form as XPATHVALUECONTEXT.
                    if (constructorParams.Length == 6)
                    {
                        string path = Convert.ToString(constructorParams[1]);
                        string metavalue = Convert.ToString(constructorParams[2]);
                        string parentXpath = Convert.ToString(constructorParams[3]);
                        // XPathUtil.concatXPath joins the parent and child paths into the path
                        // that is normally used.
                        string actualXpath = XPathUtil.concatXPath(parentXpath, path);

                        // When the parent path starts with "@Context", the joined result is
                        // discarded and the child path is used as given. Convert.ToString never
                        // returns null, so StartsWith is not called on null.
                        if (parentXpath.StartsWith("@Context"))
                            actualXpath = path;

                        expression = new XpathMetavalueExpression(element3,
                            actualXpath,
                            metavalue,
                            Convert.ToBoolean(constructorParams[4]), Convert.ToString(constructorParams[5]));
                    }
                    else
                    {
                        string path = Convert.ToString(constructorParams[1]);
                        expression = new XpathMetavalueExpression(element3, path, Convert.ToBoolean(constructorParams[2]));
                    }
                    break;


                case EExpressionType.RULE:

                    // Only indices 0, 1 and 3 are read, so callers must still supply a value at
                    // index 2 to keep the later position in place.
                    string val = Convert.ToString(constructorParams[1]);

                    expression = new RuleExpression(constructorParams[0], val, Convert.ToString(constructorParams[3]));


                    break;


                case EExpressionType.THUMBNAIL:
                    {
                        // Width and height are coerced with Convert.ToInt32 and the flag with
                        // Convert.ToBoolean, so null arguments become 0, 0 and false.
                        var imgWidth = Convert.ToInt32(constructorParams[1]);
                        var imgHeight = Convert.ToInt32(constructorParams[2]);
                        var keepAspecRatio = Convert.ToBoolean(constructorParams[3]);
                        // Built through a static creation method rather than a constructor, so the
                        // returned object is whatever that method decides.
                        expression = ThumbnailExpression.CreateThumbnailExpression(constructorParams[0], imgWidth, imgHeight, keepAspecRatio);
                        break;
                    }

                case EExpressionType.GLOBALFILTER:

                    // The third argument is passed as a raw object; GlobalFilterExpression's
                    // constructor accepts an ArrayList or IEnumerable<object> of column names and
                    // strips matching quotes from them.
                    expression = new GlobalFilterExpression(constructorParams[0], Convert.ToString(constructorParams[1]), constructorParams[2]);

                    break;

                case EExpressionType.FILTER:

                    // The two-argument FilterExpression constructor leaves its root context null,
                    // so its eval never rewrites the filter text through CEMUtil.replaceFilter.
                    expression = new FilterExpression(constructorParams[0], Convert.ToString(constructorParams[1]));

                    break;

                case EExpressionType.SUBSTRING:
                    // All three operands are converted to text, so numeric positions arrive as
                    // strings such as "2".
                    expression = new SubstringExpression(Convert.ToString(constructorParams[0]), Convert.ToString(constructorParams[1]), Convert.ToString(constructorParams[2]));
                    break;
                case EExpressionType.TODATESTRING:
                    // The value may be a DateTime or text; GetDateTime throws ArgumentException if
                    // every parse attempt fails.
                    var value = GetDateTime(constructorParams[0]);
                    // A null or empty second argument becomes string.Empty. The null test comes
                    // first so that ToString is never called on null.
                    var outputFormat = constructorParams[1] != null && !string.IsNullOrEmpty(constructorParams[1].ToString()) ? Convert.ToString(constructorParams[1]) : string.Empty;
                    expression = new ToStringDateExpression(value, outputFormat);
                    break;

                case EExpressionType.TODATESTRINGUNIX:
                    // Same date resolution as TODATESTRING, with no format argument read.
                    expression = new ToStringDateWithUnixTimespan(GetDateTime(constructorParams[0]));
                    break;

                case EExpressionType.TODATE:
                    // The input stays as text here; unlike TODATESTRING, parsing is left to the
                    // expression itself.
                    var parameter = Convert.ToString(constructorParams[0]);
                    // Same null-or-empty guard as the output format in TODATESTRING.
                    var inputDateFormat = constructorParams[1] != null && !string.IsNullOrEmpty(constructorParams[1].ToString()) ? Convert.ToString(constructorParams[1]) : string.Empty;
                    expression = new ToDateExpression(parameter, inputDateFormat);
                    break;

                case EExpressionType.TODATEUNIX:
                    // Only the first argument is read, as text.
                    expression = new ToDateWithUnixTimespan(Convert.ToString(constructorParams[0]));
                    break;

                case EExpressionType.GENERATEPRINTFILES:

                    // Index 2 is cast directly to ArrayList, so a value of another type throws
                    // InvalidCastException.
                    expression = new GenerateFileExpression(constructorParams[0], Convert.ToString(constructorParams[1]), (ArrayList)constructorParams[2]);

                    break;

                case EExpressionType.EXPORTTABLE:

                    // Index 4 must be an ArrayList and index 5 a List<string>. Both are direct
                    // casts, so another type throws while null passes.
                    expression = new ExportTableExpression(
                                                            constructorParams[0],
                                                            Convert.ToString(constructorParams[1]),
                                                            Convert.ToString(constructorParams[2]),
                                                            Convert.ToString(constructorParams[3]),
                                                            (ArrayList)constructorParams[4],
                                                            (List<string>)constructorParams[5]
                                                            );

                    break;

                case EExpressionType.SENDEMAIL:
                    // Seven arguments: an IXPathable element followed by six values, each
                    // converted to text, so nulls become empty strings.
                    expression = new SendEmailExpression(
                        (IXPathable)constructorParams[0],
                        Convert.ToString(constructorParams[1]),
                        Convert.ToString(constructorParams[2]),
                        Convert.ToString(constructorParams[3]),
                        Convert.ToString(constructorParams[4]),
                        Convert.ToString(constructorParams[5]),
                        Convert.ToString(constructorParams[6]));

                    break;

                case EExpressionType.MULTISORT:
                    // The list at index 2 is a direct cast, unlike the "as" casts in SEARCH, so a
                    // wrong type throws here.
                    expression = new MultiSortExpression(
                        constructorParams[0],
                        Convert.ToString(constructorParams[1]),
                        (ArrayList)constructorParams[2]
                        );

                    break;

                case EExpressionType.ENTITYENABLED:

                    // Only the first argument is read and passed unconverted.
                    expression = new EntityEnabledExpression(constructorParams[0]);

                    break;

                case EExpressionType.GETUSERIDFROMXPATHCONTEXT:

                    // The element is passed raw and the second argument is converted to text.
                    expression = new GetUserIdFromXpathContextExpression(constructorParams[0],
                                                                          Convert.ToString(constructorParams[1])
                        );

                    break;

                case EExpressionType.USERAUTH:

                    // Same layout as GETUSERIDFROMXPATHCONTEXT with one more text argument at
                    // index 2.
                    expression = new UserAuthExpression(constructorParams[0],
                                                         Convert.ToString(constructorParams[1]),
                                                         Convert.ToString(constructorParams[2]));

                    break;

                case EExpressionType.ALLCOLUMNS:

                    // The third argument is passed as a raw object, as in GLOBALFILTER.
                    expression = new AllColumnsExpression(constructorParams[0],
                                                           Convert.ToString(constructorParams[1]),
                                                           constructorParams[2]);

                    break;

                case EExpressionType.ALLSTAKEHOLDERS:

                    expression = new AllStakeholdersExpression(constructorParams[0],
                                                                Convert.ToString(constructorParams[1]),
                                                                constructorParams[2]);

                    break;

                case EExpressionType.STAKEHOLDER:

                    expression = new StakeholderExpression(constructorParams[0]);

                    break;

                case EExpressionType.STAKEHOLDERSASSOCIATES:

                    expression = new StakeholdersAssociatesExpression(constructorParams[0]);

                    break;
                case EExpressionType.ENTITYACTIONS:

                    // The identifier is converted to text before Guid construction, so a Guid
                    // value or its string form both work. Empty or malformed text throws
                    // FormatException. The two integers go through Convert.ToInt32, and the
                    // constructor's last two parameters are always given null and "".
                    expression = new EntityActionsExpression(new Guid(Convert.ToString(constructorParams[0])),
                                                                Convert.ToInt32(constructorParams[1]),
                                                                Convert.ToInt32(constructorParams[2]),
                                                                Convert.ToString(constructorParams[3]),
                                                                (Defs.ICredential)constructorParams[4],
                                                                null,
                                                                ""

                        );

                    break;

                case EExpressionType.ENTITYTEMPLATE:

                    var fileName = Convert.ToString(constructorParams[0]);

                    // A null or empty second argument yields a Guid? with no value; any other text
                    // must be a valid GUID or the Guid constructor throws FormatException.
                    Guid? activityId = string.IsNullOrEmpty(Convert.ToString(constructorParams[1])) ? new Guid?() : new Guid(Convert.ToString(constructorParams[1]));

                    expression = new EntityTemplateExpression(
                                                                fileName,
                                                                activityId,
                                                                (IScopeable)constructorParams[2],
                                                                Convert.ToString(constructorParams[3])
                        );

                    break;

                case EExpressionType.EXECUTEACTION:

                    // Uses the same identifier handling as ENTITYACTIONS. Index 2 is cast to the
                    // credential interface and index 3 to IScopeable, and both are direct casts.
                    expression = new ExecuteActionExpression(new Guid(Convert.ToString(constructorParams[0])),
                                                                Convert.ToString(constructorParams[1]),
                                                                (Defs.ICredential)constructorParams[2],
                                                                (IScopeable)constructorParams[3]);


                    break;

                case EExpressionType.EXECUTECONSTRUCTOR:

                    // Same argument layout and conversions as EXECUTEACTION.
                    expression = new ExecuteConstructorExpression(new Guid(Convert.ToString(constructorParams[0])),
                                                                Convert.ToString(constructorParams[1]),
                                                                (Defs.ICredential)constructorParams[2],
                                                                (IScopeable)constructorParams[3]);

                    break;

                case EExpressionType.ENTITYCONSTRUCTORS:

                    // Reads five arguments: a GUID, an int, two strings and a credential.
                    // Conversions match ENTITYACTIONS.
                    expression = new EntityConstructorsExpression(new Guid(Convert.ToString(constructorParams[0])),
                                                                                        Convert.ToInt32(constructorParams[1]),
                                                                                        Convert.ToString(constructorParams[2]),
                                                                                        Convert.ToString(constructorParams[3]),
                                                                                        (Defs.ICredential)constructorParams[4]);

                    break;

                case EExpressionType.ACTIVITY_ITEMS:

                    // Guid.Parse is applied to ToString of the argument, so a null first argument
                    // throws NullReferenceException rather than FormatException.
                    expression = new ActivityItemsExpression(Guid.Parse(constructorParams[0].ToString()));
                    break;

                case EExpressionType.GET_ACTIVITY_WORK:

                    expression = new GetActivityWorkExpression(Guid.Parse(constructorParams[0].ToString()));

                    break;
                case EExpressionType.RELATED_ITEMS:

                    // ToString is called directly on indices 1 and 2, so null there throws
                    // NullReferenceException. The fourth constructor argument is always null.
                    expression = new RelatedItemsExpression(constructorParams[0],
                            constructorParams[1].ToString(),
                            constructorParams[2].ToString(),
                            null);
                    break;

                case EExpressionType.KEYVALUEACTIONS:

                    // Same direct ToString calls as RELATED_ITEMS, with the same null behaviour.
                    expression = new KeyValueActionsExpression(constructorParams[0],
                                                                constructorParams[1].ToString(),
                                                                constructorParams[2].ToString());

                    break;

                case EExpressionType.ADHOCENTITYLIST:
                    
                    // Builds exactly the same EntityListExpression as ENTITYLIST, with the same
                    // six-versus-five argument rule.
                    if (constructorParams.Length == 6) // Custom order
                        expression = new EntityListExpression(
                            constructorParams[0],
                            Convert.ToString(constructorParams[1]),
                            Convert.ToString(constructorParams[2]),
                            constructorParams[3] as string,
                            constructorParams[4] as bool?,
                            constructorParams[5] as bool?);
                    else
                        expression = new EntityListExpression(
                            constructorParams[0],
                            Convert.ToString(constructorParams[1]),
                            constructorParams[2] as string,
                            constructorParams[3] as bool?,
                            constructorParams[4] as bool?);

                    break;
                    
                case EExpressionType.GETENTITYNAME:
                    // Null or non-GUID text throws, as in ACTIVITY_ITEMS.
                    expression = new GetEntityNameExpression(Guid.Parse(constructorParams[0].ToString()));
                    break;

                case EExpressionType.GETADHOCATTRIBNAME:

                    // Both identifiers must parse as GUIDs; either failure throws before
                    // construction.
                    expression = new GetAdhocAttribNameExpression(Guid.Parse(constructorParams[0].ToString()), Guid.Parse(constructorParams[1].ToString()));

                    break;

                case EExpressionType.PREDEFINEDVALUESLIST:

                    // The GUID at index 0 is parsed and the text at index 1 comes from a direct
                    // ToString, so null there throws.
                    expression = new PredefinedValuesListExpression(Guid.Parse(constructorParams[0].ToString()), constructorParams[1].ToString());

                    break;
                    
                case EExpressionType.ADHOCSEARCH:

                    // Unlike SEARCH, there is no element at index 0: the first two arguments are
                    // text and the list comes from an "as" cast at index 2.
                    expression = new AdhocSearchExpression(Convert.ToString(constructorParams[0]),
                                                      Convert.ToString(constructorParams[1]),
                                                      constructorParams[2] as ArrayList);

                    break;


                case EExpressionType.ADHOCSORTEDSEARCH:

                    // The sort text sits at index 2 and the list moves to index 3; both use "as"
                    // casts that yield null on a wrong type.
                    expression = new AdhocSortedSearchExpression(
                                                           Convert.ToString(constructorParams[0]),
                                                           Convert.ToString(constructorParams[1]),
                                                           constructorParams[2] as string,
                                                           constructorParams[3] as ArrayList);

                    break;

                default:

                    // Any enum value without a case ends here, and the message includes the type's
                    // name.
                    throw new InvalidOperationException("Unable to execute xpath operation: " + type);
            }


            // For THUMBNAIL the value is whatever the static creation method returned; every other
            // case returns a newly constructed object.
            return expression;
        }

        /// <summary>
        /// Function to convert the date parameter 
        /// </summary>
        /// <param name="constructorParam">Date Parameter</param>
        /// <returns>return the parameter as a date</returns>
        private static DateTime GetDateTime(object constructorParam)
        {
            // Converts one argument to a DateTime. An existing DateTime is unboxed and returned;
            // anything else is turned into text and parsed.
            DateTime result;
            if (constructorParam is DateTime)
            {
                result = (DateTime)constructorParam;
                return result;
            }

            // Attempts run left to right and && stops at the first success, so the
            // culture-sensitive TryParse using the current UI culture wins over the exact
            // round-trip "o" pattern and the later exact patterns. A null argument throws
            // NullReferenceException at ToString before any attempt.
            if (!DateTime.TryParse(constructorParam.ToString(), Thread.CurrentThread.CurrentUICulture, DateTimeStyles.None, out result) &&
            !DateTime.TryParseExact(constructorParam.ToString(), "o", null, DateTimeStyles.None, out result) &&
           !DateTime.TryParseExact(constructorParam.ToString(), "YYYY-MM-DDThh:mm:ss", null, DateTimeStyles.None, out result)
           && !DateTime.TryParseExact(constructorParam.ToString(), "YYYY-MM-DD", null, DateTimeStyles.None, out result)
           && !DateTime.TryParseExact(constructorParam.ToString(), "hh:mm:ss", null, DateTimeStyles.None, out result)
           )
            {
                // Reached only when every attempt failed; the message embeds the original
                // argument.
                throw new ArgumentException(string.Format("Cannot convert the date parameter {0}", constructorParam));
            }

            // Holds the value from whichever parse attempt succeeded first.
            return result;

        }
        #endregion
    }


    #endregion
}
