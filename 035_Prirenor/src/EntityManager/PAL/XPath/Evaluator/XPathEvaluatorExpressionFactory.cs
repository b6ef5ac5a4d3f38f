/*
 * Turns a parsed XPath function call into the matching expression object. GetExpression reads the
 * argument values in insertion order, picks the expression class for the function type and
 * converts each argument with GetParameter, GetDateTime or GetGuidFrom. Many functions take an
 * optional leading target argument: if the first value is a string, the evaluation context is used
 * as the target and the arguments start at index 0; otherwise index 0 is the target and the rest
 * shift by one. Creation only builds the object, and unmapped function types yield null.
 */
namespace PrireNor.EntityManager.PAL.XPath.Evaluator
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Linq;

    using PrireNor.PAL;
    using PrireNor.PAL.XPath;
    using PrireNor.PAL.XPath.Parser;
    using PrireNor.Defs;
    using PrireNor.EntityManager.PAL.XPath.Evaluator;
    using Prirenor.Expression.XPath.Elements;

    using System.Threading;

    /// <summary>
    /// Xpath methods factory
    /// </summary>
    internal class XPathEvaluatorExpressionFactory
    {
        #region Methods
        /// <summary>
        /// Create the specific <p>AbstractXPathExpression</p> target for the specific function type and the given parameter set
        /// </summary>
        public static AbstractXPathExpression GetExpression(XPathFunctionType type, object context, string xpathContext, XPathEvaluatorExtraParameters extraParameters, XPathFunctionParameters parameterSet)
        {
            // Without extra parameters the credential is null; it is only handed to the action,
            // constructor and entity-action expressions below.
            ICredential credential = extraParameters != null ? extraParameters.Credential : null;

            // Values keeps the order in which the parser added the arguments, so every index below
            // depends on argument position.
            object[] parameters = parameterSet.Values.ToArray();
            
            switch (type)
            {
                case XPathFunctionType.SUM:
                    // Direct indexing, unlike GetParameter, throws IndexOutOfRangeException when
                    // the call has no arguments.
                    return new SumExpression(parameters[0]);
                case XPathFunctionType.COUNT:
                    return new CountExpression(parameters[0]);
                case XPathFunctionType.MAX:
                    return new MaxExpression(parameters[0]);
                case XPathFunctionType.MIN:
                    return new MinExpression(parameters[0]);
                case XPathFunctionType.AVG:
                    return new AvgExpression(parameters[0]);
                case XPathFunctionType.EQUALS:
                    // The casts throw InvalidCastException for a value that does not implement
                    // IComparable, while a null value passes through unchanged.
                    return new EqualsExpression((IComparable)parameters[0], (IComparable)parameters[1]);
                case XPathFunctionType.NOTEQUALS:
                    return new NotEqualsExpression((IComparable)parameters[0], (IComparable)parameters[1]);
                case XPathFunctionType.LESSTHAN:
                    return new LessThanExpression((IComparable)parameters[0], (IComparable)parameters[1]);
                case XPathFunctionType.LESSEQUALSTHAN:
                    return new LessEqualsThanExpression((IComparable)parameters[0], (IComparable)parameters[1]);
                case XPathFunctionType.GREATERTHAN:
                    return new GreaterThanExpression((IComparable)parameters[0], (IComparable)parameters[1]);
                case XPathFunctionType.GREATEREQUALSTHAN:
                    return new GreaterEqualsThanExpression((IComparable)parameters[0], (IComparable)parameters[1]);
                case XPathFunctionType.LIKE:
                    // GetParameter returns null for a missing argument, so a one-argument call
                    // passes null as the second string rather than failing here.
                    return new LikeExpression(GetParameter<string>(parameters, 0), GetParameter<string>(parameters, 1));
                case XPathFunctionType.DOESNOTCONTAIN:
                    return new DoesNotContainExpression(GetParameter<string>(parameters, 0), GetParameter<string>(parameters, 1));
                case XPathFunctionType.BEGINSWITH:
                    return new BeginsWithExpression(GetParameter<string>(parameters, 0), GetParameter<string>(parameters, 1));
                case XPathFunctionType.DOESNOTBEGINWITH:
                    return new DoesNotBeginWithExpression(GetParameter<string>(parameters, 0), GetParameter<string>(parameters, 1));
                case XPathFunctionType.ISTRUE:
                    return new IsTrueExpression(parameters[0]);
                case XPathFunctionType.ISFALSE:
                    return new IsFalseExpression(parameters[0]);
                case XPathFunctionType.ISEMPTY:
                    return new IsEmptyExpression(parameters[0]);
                case XPathFunctionType.ISNOTEMPTY:
                    return new IsNotEmptyExpression(parameters[0]);
                case XPathFunctionType.ISNULL:
                    return new IsNullExpression(parameters[0]);
                case XPathFunctionType.ISNOTNULL:
                    return new IsNotNullExpression(parameters[0]);
                case XPathFunctionType.CONCAT:
                    return new ConcatExpression(GetParameter<string>(parameters, 0), GetParameter<string>(parameters, 1));
                case XPathFunctionType.SUBSTRING:
                    // With four or more arguments the first is skipped as a target; for example,
                    // (node, "abcdef", "1", "3") passes "abcdef", "1", "3", while ("abcdef", "1",
                    // "3") uses indices 0 to 2.
                    return parameters.Length > 3 ? new SubstringExpression(GetParameter<string>(parameters, 1), GetParameter<string>(parameters, 2), GetParameter<string>(parameters, 3)) : new SubstringExpression(GetParameter<string>(parameters, 0), GetParameter<string>(parameters, 1), GetParameter<string>(parameters, 2));
                case XPathFunctionType.TOSTRINGDATE:
                    // GetDateTime accepts a DateTime, null or a parseable string, and throws
                    // ArgumentException for any other text.
                    return new ToStringDateExpression(GetDateTime(parameters[0]), GetParameter<string>(parameters, 1));
                case XPathFunctionType.TOSTRINGDATEUNIX:
                    return new ToStringDateWithUnixTimespan(GetDateTime(parameters[0]));
                case XPathFunctionType.TODATE:
                    return new ToDateExpression(GetParameter<string>(parameters, 0), GetParameter<string>(parameters, 1));
                case XPathFunctionType.TODATEUNIX:
                    return new ToDateWithUnixTimespan(GetParameter<string>(parameters, 0));
                case XPathFunctionType.EXISTS:
                    return new ExistsExpression(parameters[0]);
                case XPathFunctionType.EMPTY:
                    return new EmptyExpression(parameters[0]);
                case XPathFunctionType.DISTINCTVALUES:
                    return new DistinctExpression(parameters[0]);
                case XPathFunctionType.FILTER:
                    return new FilterExpression(parameters[0], GetParameter<string>(parameters, 1));
                case XPathFunctionType.PAGE:
                 // Page numbers go through ToString and Convert.ToInt32, so "10" and 10 both give
                 // 10, text that is not a number throws FormatException, and a missing argument
                 // gives 0.
                 return new PageExpression(parameters[0], GetParameter<int>(parameters, 1), GetParameter<int>(parameters, 2));
                case XPathFunctionType.TOTALPAGES:
                    return new TotalPagesExpression(parameters[0], GetParameter<int>(parameters, 1));
                case XPathFunctionType.INDEXOF:
                    return new IndexOfExpression(parameters[0], GetParameter<string>(parameters, 1));
                case XPathFunctionType.REMOVE:
                    return new RemoveExpression(parameters[0], GetParameter<string>(parameters, 1));
                case XPathFunctionType.COLUMNS:
                    // Every argument after the first is passed as the column list, which is an
                    // empty array when only the source is given.
                    return new ColumnsExpression(parameters[0], GetParametersSubSet(parameters, 1));
                case XPathFunctionType.ALLCOLUMNS:
                    return new AllColumnsExpression(parameters[0]);
                case XPathFunctionType.SORT:
                    return new SortExpression(parameters[0], GetParameter<string>(parameters, 1));
                case XPathFunctionType.MULTISORT:
                    return new MultiSortExpression(parameters[0], GetParameter<string>(parameters, 1), GetParametersSubSet(parameters, 2));
                case XPathFunctionType.LOCALIZE:
                    return new LocalizeExpression(parameters[0]);
                case XPathFunctionType.LOCALIZEVALUE:
                    // A string first argument is the attribute and the current context is
                    // localized; otherwise index 0 is the target and index 1 the attribute.
                    return parameters[0] is string ? new LocalizeAttributeValueExpression(context, GetParameter<string>(parameters, 0), xpathContext) : new LocalizeAttributeValueExpression(parameters[0], GetParameter<string>(parameters, 1), xpathContext);
                case XPathFunctionType.SORTEDSEARCH:
                    // The string/non-string test on index 0 shifts all later indices by one, so
                    // the trailing subset starts at 3 or 4.
                    return parameters[0] is string ?
                        new SortedSearchExpression(context, GetParameter<string>(parameters, 0), GetParameter<string>(parameters, 1), GetParameter<string>(parameters, 2), xpathContext, GetParametersSubSet(parameters, 3)) :
                        new SortedSearchExpression(parameters[0], GetParameter<string>(parameters, 1), GetParameter<string>(parameters, 2), GetParameter<string>(parameters, 3), xpathContext, GetParametersSubSet(parameters, 4));
                case XPathFunctionType.SEARCH:
                    return parameters[0] is string ?
                        new SearchExpression(context, GetParameter<string>(parameters, 0), GetParameter<string>(parameters, 1), xpathContext, GetParametersSubSet(parameters, 2)) :
                        new SearchExpression(parameters[0], GetParameter<string>(parameters, 1), GetParameter<string>(parameters, 2), xpathContext, GetParametersSubSet(parameters, 3));
                case XPathFunctionType.ENTITYENABLED:
                    // With no arguments the current evaluation context is the entity that is
                    // checked.
                    return parameters.Length == 0 ? new EntityEnabledExpression(context) : new EntityEnabledExpression(parameters[0]);
                case XPathFunctionType.ENTITYLIST:
                    // Partial count is optional
                    bool? partialCount = null;
                    // Given ("a", "b"), partialCount stays null and the last flag defaults to
                    // false because index 3 is missing; ("a", "b", "true", "true") sets both to
                    // true.
                    if (parameters[0] is string)
                    {
                        if (parameters.Length >= 3)
                        {
                            // Convert.ToBoolean of the text accepts only "True" or "False" in any
                            // case, so a value like "1" throws FormatException.
                            partialCount = GetParameter<bool>(parameters, 2);
                        }

                        return new EntityListExpression(context, GetParameter<string>(parameters, 0), GetParameter<string>(parameters, 1), xpathContext, partialCount, GetParameter<bool>(parameters, 3));
                    }
                    else
                    {
                        // With an explicit target every index moves up by one, so the partial
                        // count needs at least four arguments.
                        if (parameters.Length >= 4)
                        {
                            partialCount = GetParameter<bool>(parameters, 3);
                        }

                        return new EntityListExpression(parameters[0], GetParameter<string>(parameters, 1), GetParameter<string>(parameters, 2), xpathContext, partialCount, GetParameter<bool>(parameters, 4));
                    }

                case XPathFunctionType.RULEEVALUATEFILTER:
                    // The XPath context precedes the two string arguments in this constructor,
                    // unlike most other expressions here.
                    return parameters[0] is string ? new FilterRuleExpression(context, xpathContext, GetParameter<string>(parameters, 0), GetParameter<string>(parameters, 1)) : new FilterRuleExpression(parameters[0], xpathContext, GetParameter<string>(parameters, 1), GetParameter<string>(parameters, 2));
                case XPathFunctionType.MULTIPLEXPATHVALUES:
                    // The whole argument array is handed over unconverted.
                    return new MultipleXpathsExpression(parameters);
                
                case XPathFunctionType.GETXPATH:
                    // The direct cast throws InvalidCastException when the first argument is not
                    // IXPathable.
                    return new XpathExpression((IXPathable)parameters[0], GetParameter<string>(parameters, 1));

                case XPathFunctionType.XPATHMETAVALUE:
                    // Delegated because this case also needs the argument keys, not just their
                    // values.
                    return XPathEvaluatorExpressionFactory.CreateXpathMetadataExpression(context, xpathContext, parameterSet, parameters);
                
                case XPathFunctionType.RULE:
                    return parameters[0] is string ?
                        new RuleExpression(context, GetParameter<string>(parameters, 0), xpathContext) :
                        new RuleExpression(parameters[0], GetParameter<string>(parameters, 1), xpathContext);
                case XPathFunctionType.GLOBALFILTER:
                    return new GlobalFilterExpression(parameters[0], GetParameter<string>(parameters, 1), GetParametersSubSet(parameters, 2));
                case XPathFunctionType.RELATEDITEMS:
                    return parameters[0] is string
                        ? new RelatedItemsExpression(context, GetParameter<string>(parameters, 0), GetParameter<string>(parameters, 1), GetParameter<string>(parameters, 2))
                        : new RelatedItemsExpression(parameters[0], GetParameter<string>(parameters, 1), GetParameter<string>(parameters, 2), GetParameter<string>(parameters, 3));
                case XPathFunctionType.GETENTITYNAME:
                    // Guid.Parse throws FormatException for text that is not a GUID and
                    // ArgumentNullException when the argument is missing.
                    return new GetEntityNameExpression(Guid.Parse(GetParameter<string>(parameters, 0)));
                case XPathFunctionType.GETDISPLAYATTRIBUTENAMEENTITY:
                    return new GetDisplayAttribNameEntityExpression(Guid.Parse(GetParameter<string>(parameters, 0)));
                case XPathFunctionType.RESOLVEDISPLAYATTRIBNAMEENTITY:
                    return new ResolveDisplayNameEntityExpression(context, Guid.Parse(GetParameter<string>(parameters, 0)));
                

                /***************
                 * ADHOC OPs
                 * ************/
                case XPathFunctionType.ADHOCSORTEDSEARCH: //name:string, xpathResourceInfo:string, sort:string, attributes?:[] 
                    // Ad hoc operations never use the evaluation context; all inputs come from the
                    // arguments.
                    return new AdhocSortedSearchExpression(GetParameter<string>(parameters, 0), GetParameter<string>(parameters, 1), GetParameter<string>(parameters, 2), GetParametersSubSet(parameters, 3));
                case XPathFunctionType.ADHOCSEARCH: //name:string, xpathResourceInfo:string, attributes?:[] 
                    return new AdhocSearchExpression(GetParameter<string>(parameters, 0), GetParameter<string>(parameters, 1), GetParametersSubSet(parameters, 2));

                // Current user
                case XPathFunctionType.GETUSERIDFROMXPATHCONTEXT:
                    // No arguments means the user id is read from the current context; otherwise
                    // from the given target.
                    return parameters.Length == 0 ?  new GetUserIdFromXpathContextExpression(context, xpathContext) : new GetUserIdFromXpathContextExpression(parameters[0], xpathContext);

                case XPathFunctionType.USERAUTHINFO:
                    return parameters[0] is string ?
                        new UserAuthExpression(context, xpathContext, GetParameter<string>(parameters, 0)) :
                        new UserAuthExpression(parameters[0], xpathContext, GetParameter<string>(parameters, 1));
                case XPathFunctionType.STAKEHOLDERS:
                    // Unlike the cases above, the target is chosen by argument count: exactly one
                    // argument uses the context as target, any other count reads the target from
                    // index 0 and the value from index 1.
                    return parameters.Length == 1
                        ? new AllStakeholdersExpression(context, xpathContext, parameters[0])
                        : new AllStakeholdersExpression(parameters[0], xpathContext, parameters[1]);

                case XPathFunctionType.STAKEHOLDERASSOCIATES:
                    return new StakeholdersAssociatesExpression(parameters[0]);

                case XPathFunctionType.STAKEHOLDER:
                    return new StakeholderExpression(parameters[0]);
                
                case XPathFunctionType.ENTITYACTIONS:
                    // The credential and raw context are passed on as well as the parsed
                    // arguments, so the expression can act for the caller.
                    return new EntityActionsExpression(Guid.Parse(GetParameter<string>(parameters, 0)), GetParameter<int>(parameters, 1), GetParameter<int>(parameters, 2), GetParameter<string>(parameters, 3), credential, context, GetParameter<string>(parameters, 4));

                case XPathFunctionType.EXECUTEACTION:
                    // The as-cast yields null when the context does not implement IScopeable
                    // instead of throwing.
                    return new ExecuteActionExpression(Guid.Parse(GetParameter<string>(parameters, 0)), GetParameter<string>(parameters, 1), credential, context as IScopeable);

                case XPathFunctionType.EXECUTECONSTRUCTOR:
                    return new ExecuteConstructorExpression(Guid.Parse(GetParameter<string>(parameters, 0)), GetParameter<string>(parameters, 1), credential, context as IScopeable);

                case XPathFunctionType.ACTIVITYITEMS:
                    return new ActivityItemsExpression(Guid.Parse(GetParameter<string>(parameters, 0)));

                case XPathFunctionType.GETACTIVITYWORK:
                    return new GetActivityWorkExpression(Guid.Parse(GetParameter<string>(parameters, 0)));

                case XPathFunctionType.ENTITYTEMPLATE:
                    // GetGuidFrom gives null for a value that is not a GUID, so unlike the
                    // Guid.Parse cases this does not throw for bad text.
                    return new EntityTemplateExpression(GetParameter<string>(parameters, 0), GetGuidFrom(parameters[1]), context as IScopeable, xpathContext);

                case XPathFunctionType.ENTITYCONSTRUCTORS:
                    return new EntityConstructorsExpression(Guid.Parse(GetParameter<string>(parameters, 0)), GetParameter<int>(parameters, 1), GetParameter<string>(parameters, 2), GetParameter<string>(parameters, 3), credential);

                case XPathFunctionType.KEYVALUEACTIONS:
                    return new KeyValueActionsExpression(context, xpathContext, GetParameter<string>(parameters, 0));

                case XPathFunctionType.THUMBNAIL:
                    // Built through a static factory method rather than a constructor.
                    return ThumbnailExpression.CreateThumbnailExpression(parameters[0], GetParameter<int>(parameters, 1), GetParameter<int>(parameters, 2), GetParameter<bool>(parameters, 3));

                case XPathFunctionType.GENERATEPRINTFILES:
                    // The subset from index 0 is a copy of all arguments.
                    return new GenerateFileExpression(context, xpathContext, GetParametersSubSet(parameters, 0));

                case XPathFunctionType.CONSTANT:
                    return new ConstantExpression(parameters[0]);

                case XPathFunctionType.EXPORTABLE:
                    // When index 0 is a string, index 1 still fills the second constructor slot
                    // and index 0 the fourth; with a target, indices 1 and 2 take those slots.
                    return parameters[0] is string ?
                        new ExportTableExpression(
                context,
                                GetParameter<string>(parameters, 1),
                                xpathContext,
                                GetParameter<string>(parameters, 0),
                                GetParameter<ArrayList>(parameters, 2),
                                GetParametersSubSet(parameters, 3)
                            ) :
                        new ExportTableExpression(
                                parameters[0],
                                GetParameter<string>(parameters, 1),
                                xpathContext,
                                GetParameter<string>(parameters, 2),
                                GetParameter<ArrayList>(parameters, 3),
                                GetParametersSubSet(parameters, 4));

                case XPathFunctionType.SENDEMAIL:
                    // The five indices are read directly, so a call with fewer than five arguments
                    // throws IndexOutOfRangeException.
                    return new SendEmailExpression(
                        context,
                        xpathContext,
                        Convert.ToString(parameters[0]),
                        Convert.ToString(parameters[1]),
                        Convert.ToString(parameters[2]),
                        Convert.ToString(parameters[3]),
                        Convert.ToString(parameters[4]));

                case XPathFunctionType.AND:
                    // Both operands are converted through their text, so a missing operand counts
                    // as false.
                    return new AndExpression(GetParameter<bool>(parameters, 0), GetParameter<bool>(parameters, 1));

                case XPathFunctionType.OR:
                    return new OrExpression(GetParameter<bool>(parameters, 0), GetParameter<bool>(parameters, 1));
                
                case XPathFunctionType.ADHOCENTITYLIST:
                    return parameters[0] is string ?
                            new AdhocEntityListExpression(context, GetParameter<string>(parameters, 0), GetParameter<string>(parameters, 1), xpathContext, GetParameter<bool>(parameters, 2), GetParameter<bool>(parameters, 3)) :
                            new AdhocEntityListExpression(parameters[0], GetParameter<string>(parameters, 1), GetParameter<string>(parameters, 2), xpathContext, GetParameter<bool>(parameters, 3), GetParameter<bool>(parameters, 4));
                
                case XPathFunctionType.GETADHOCATTRIBNAME:
                    // With more than two arguments the first is treated as a target and skipped,
                    // and the two GUIDs come from indices 1 and 2.
                    return parameters.Count() > 2 ?
                                new GetAdhocAttribNameExpression(Guid.Parse(GetParameter<string>(parameters, 1)), Guid.Parse(GetParameter<string>(parameters, 2))) :
                                new GetAdhocAttribNameExpression(Guid.Parse(GetParameter<string>(parameters, 0)), Guid.Parse(GetParameter<string>(parameters, 1)));

                case XPathFunctionType.PREDEFINEDVALUESLIST:
                    return new PredefinedValuesListExpression(Guid.Parse(GetParameter<string>(parameters, 0)), GetParameter<string>(parameters, 1));

                case XPathFunctionType.GETADHOCQUERYFILTER:
                    return new GetAdhocQueryFilterExpression(Guid.Parse(GetParameter<string>(parameters, 0)), Guid.Parse(GetParameter<string>(parameters, 1)), GetParameter<string>(parameters, 2));

                case XPathFunctionType.GETADHOCATTRIBVALUE:
                    // The context itself must be IXPathable; the cast throws InvalidCastException
                    // otherwise.
                    return new GetAdhocAttribValueExpression((IXPathable)context, Guid.Parse(GetParameter<string>(parameters, 0)), Guid.Parse(GetParameter<string>(parameters, 1)));
                
                default:
                    // Callers receive null for an unmapped function type and must check for it.
                    return null;
            }
        }

        /// <summary>
        /// Creates the xpath metadata expression.
        /// </summary>
        private static AbstractXPathExpression CreateXpathMetadataExpression(
            object context,
            string xpathContext,
            XPathFunctionParameters parameterSet,
            object[] parameters)
        {
            // Collects all the parameters to create the XPath metadata expression
            string xpath = parameterSet.Keys.ToArray()[0];
            // The key of the first parameter holds its XPath text; it is prefixed with the context
            // path unless the context is empty or starts with "@Context".
            if (!string.IsNullOrEmpty(xpathContext) && !xpathContext.StartsWith("@Context"))
            {
                xpath = PrireNor.PAL.XPath.XPathUtil.concatXPath(xpathContext, xpath);
            }

            // Evaluates if the target metadata is in a different entity context
            if (parameters.Length == 5)
            {
                // With five arguments the target becomes the GUID at index 4 instead of the
                // current context, so metadata is read from another entity.
                context = Guid.Parse(GetParameter<string>(parameters, 4));
            }

            // Index 0 is not read as a value here; its key supplied the path above.
            return new XpathMetavalueExpression(
                context,
                xpath,
                GetParameter<string>(parameters, 1),
                GetParameter<bool>(parameters, 2),
                GetParameter<string>(parameters, 3));
        }

        /// <summary>
        /// Get a parameters sub set by the starting index, this allow to get parameters after the starting index
        /// </summary>
        private static object[] GetParametersSubSet(object[] parameters, int startingIndex)
        {
            // Skip past the end returns an empty array, never null.
            return parameters.Skip(startingIndex).ToArray();
        }

        /// <summary>
        /// Casts a parameter to the given type
        /// </summary>
        private static T GetParameter<T>(object[] parameters, int index)
        {
            // Validates the parameter exists otherwise returns the default value
            if (index >= parameters.Length)
            {
                // A missing argument gives null for string, 0 for int and false for bool.
                return default(T);
            }

            // Performs type casting
            object result;
            if (typeof(T) == typeof(int))
            {
                // Going through ToString lets a numeric string and a boxed number convert alike; a
                // null element throws NullReferenceException here.
                result = Convert.ToInt32(parameters[index].ToString());
            }
            else if (typeof(T) == typeof(bool))
            {
                result = Convert.ToBoolean(parameters[index].ToString());
            }
            else if (typeof(T) == typeof(string))
            {
                // Convert.ToString turns a null element into an empty string rather than null.
                result = Convert.ToString(parameters[index]);
            }
            else
            {
                // Any other type is returned as stored, and the final cast throws
                // InvalidCastException if it does not match.
                result = parameters[index];
            }

            // The result is held as object so one generic cast works for every branch.
            return (T)result;
        }

        /// <summary>
        /// Gets the date time of the given parameter, it can be a string, a Nullable that must contains a DateTime
        /// or a DateTime
        /// </summary>
        private static DateTime? GetDateTime(object parameter)
        {
            // At runtime a boxed DateTime? is a DateTime, so the second test adds nothing; null
            // returns null without parsing.
            if (parameter is DateTime || parameter is DateTime? || parameter == null)
            {
                return (DateTime?)parameter;
            }

            // If the parameter is a string tries to convert the parameter to a Valid Datetime, using the Date time string
            DateTime result;
            // The attempts run in order and the first success wins: culture-aware parsing with the
            // current UI culture, then the listed exact patterns with the current culture.
            if (DateTime.TryParse(parameter.ToString(), Thread.CurrentThread.CurrentUICulture, DateTimeStyles.None, out result) ||
                DateTime.TryParseExact(parameter.ToString(), "o", null, DateTimeStyles.None, out result) ||
                DateTime.TryParseExact(parameter.ToString(), "YYYY-MM-DDThh:mm:ss", null, DateTimeStyles.None, out result) ||
                DateTime.TryParseExact(parameter.ToString(), "YYYY-MM-DD", null, DateTimeStyles.None, out result) ||
                DateTime.TryParseExact(parameter.ToString(), "hh:mm:ss", null, DateTimeStyles.None, out result))
            {
                return result;
            }

            // Reached only when every attempt fails.
            throw new ArgumentException(string.Format("Cannot convert the date parameter {0}", parameter));
        }

        /// <summary>
        /// Gets the guid id of the given parameter
        /// </summary>
        /// <returns>The Guid</returns>
        private static Guid? GetGuidFrom(object parameter)
        {
            Guid guidValue;
            // ToString throws NullReferenceException for a null parameter; text that is not a GUID
            // gives null below.
            if (Guid.TryParse(parameter.ToString(), out guidValue))
            {
                return guidValue;
            }
          
            return null;
        }
        #endregion
    }
}
