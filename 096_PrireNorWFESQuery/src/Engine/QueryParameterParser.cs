/*
 * Turns one query filter on a metadata parameter into an expression tree for the query engine.
 * BuildSearchCriteria picks a builder by the filter's runtime type. Each builder first walks the
 * XPath through the entity resolver to learn the target's data type, size, item type and entity.
 * It then parses the raw value with the values parser and wraps it in comparison, In, Like,
 * Between or null-check nodes. Several values or key columns are folded into right-nested Or/And
 * chains, and date values are widened to whole days or shifted from user to server time using the
 * credential's time zone. Each metadata lookup resets and moves the shared resolver as a side
 * effect.
 */
using System;
using System.Collections.Generic;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.QueryEngine;
using PrireNor.Globalization;
using Prirenor.DA.Defs;
using PrireNor.Globalization.TimeZone;
using PrireNor.WFES.Query.Facade;
using Prirenor.Injection.Attributes;

namespace PrireNor.WFES.Query.Engine;

/// <summary>
/// Registered as a singleton, so one instance serves every caller; its only instance state is the
/// injected values parser.
/// </summary>
[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
internal class QueryParameterParser : IQueryParameterParser
{
    /// <summary>
    /// Parses raw filter values into typed objects for a given culture and data type; used by the
    /// exact, like and range builders.
    /// </summary>
    readonly IQueryValuesParser _queryValuesParser;

    /// <summary>
    /// What GetXPathMetadata learns about the last XPath segment; MaxSize stays 0 and IsEncrypted
    /// stays false unless the segment is an attribute.
    /// </summary>
    private class XPathMetadata
    {
        public int MaxSize = 0;
        public EDataType DataType;
        public EItemType XPathType;
        public int IdEntity;
        public bool IsEncrypted = false;
    }

    public QueryParameterParser(IQueryValuesParser queryValuesParser)
    {
        this._queryValuesParser = queryValuesParser;
    }

    /// <summary>
    /// Dispatches on the filter's runtime type, and the first matching check wins. Exact, not-exact
    /// and not-exact-or-null filters all reach BuildExactSearch, which picks the operator itself;
    /// full-like, approximate and wildcard filters all reach BuildLikeSearch, which adds a trailing
    /// % only for the first two. Any other type, including a null filter, ends in the exception
    /// below.
    /// </summary>
    public IExpression BuildSearchCriteria(IEntityResolver resolver, QueryMDParameter curParam, QueryParameter filter, CultureInformation culture, ICredential credential)
    {
        if (filter is ExactQueryParam)
        {
            return this.BuildExactSearch(curParam, (ExactQueryParam)filter, resolver, culture, credential);
        }
        else if (filter is FullLikeQueryParam)
        {
            return this.BuildLikeSearch(curParam, (ApproxQueryParam)filter, resolver, culture);
        }
        else if (filter is ApproxQueryParam)
        {
            return this.BuildLikeSearch(curParam, (ApproxQueryParam)filter, resolver, culture);
        }
        else if (filter is BetweenParameter)
        {
            return this.BuildRangeSearch(curParam, (BetweenParameter)filter, resolver, culture, credential);
        }
        else if (filter is IsNullQueryParam)
        {
            return this.BuildIsNullSearch(curParam, (IsNullQueryParam)filter, resolver, culture);
        }
        else if (filter is IsNotNullQueryParam)
        {
            return this.BuildIsNotNullSearch(curParam, (IsNotNullQueryParam)filter, resolver, culture);
        }
        else if (filter is WildcardQueryParam)
        {
            return this.BuildLikeSearch(curParam, (WildcardQueryParam)filter, resolver, culture);
        }
        else if (filter is NotExactQueryParam)
        {
            return this.BuildExactSearch(curParam, (NotExactQueryParam)filter, resolver, culture, credential);
        }
        else if (filter is NotExactOrNullQueryParam)
        {
            return this.BuildExactSearch(curParam, (NotExactOrNullQueryParam)filter, resolver, culture, credential);
        }

        throw new Exception("Invalid Query Parameter");
    }

    /// <summary>
    /// Builds equality-style filters. A primary-key target becomes an Or of per-key And chains over
    /// business-key columns; a single value becomes one comparison, with midnight equality dates
    /// widened into a day range; several values become one In-style node.
    /// </summary>
    private IExpression BuildExactSearch(QueryMDParameter curParam, SimpleQueryParam filter, IEntityResolver resolver, CultureInformation culture, ICredential credential)
    {
        XPathMetadata metadata = GetXPathMetadata(resolver, curParam.XPath);

        EOperatorType eOperator = EOperatorType.Equals;

        // Encrypted attributes are rejected before any value is parsed.
        if (metadata.IsEncrypted) throw new Exception("Filter not supported on an encrypted Attribute.");
        var value = this._queryValuesParser.ProcessValue(culture, filter.Value, metadata.DataType);
        // The parser may return an array for multi-value input; a scalar is wrapped into a
        // one-element array so both cases share the code below.
        var objectsValues = value as object[] ?? new[] { value };

        // The operator defaults to Equals; NotExact gives NotEquals and NotExactOrNull gives
        // NotEqualsOrNull, and the same choice is applied per key column below.
        if (filter is NotExactQueryParam)
        {
            eOperator = EOperatorType.NotEquals;
        }
        else
        {
            if (filter is NotExactOrNullQueryParam)
            {
                eOperator = EOperatorType.NotEqualsOrNull;
            }
        }

        // Surrogate key values are resolved into the entity's business-key columns. Each resolved
        // key yields one comparison per column joined by And, and the keys are joined by Or: two
        // keys with two columns each give (a AND b) OR (c AND d).
        if (metadata.XPathType == EItemType.PrimaryKey)
        {
            List<IExpression> orChain = new List<IExpression>();
            IEnumerable<BusinessKeyData> surrogateKeys = resolver.GetPrimaryKeyFromSurrogateKeyValues(metadata.IdEntity, objectsValues);
            foreach (BusinessKeyData surrogateKey in surrogateKeys)
            {
                List<IExpression> andChain = new List<IExpression>();
                foreach (ColumnData columnData in surrogateKey.Columns)
                {
                    andChain.Add(new BinaryExpression
                    {
                        Operator = new Operator
                        {
                            Type = eOperator
                        },
                        LeftArgument = new BusinessKeyColumnArgument
                        {
                            XPath = filter.XPath,
                            BusinessKeyColumn = columnData.ColumnName
                        },
                        RightArgument = new DataArgument
                        {
                            Value = columnData.Value,
                            Type = metadata.DataType,
                            Size = metadata.MaxSize
                        }
                    });
                }

                IExpression exp = BuildAndExpressionChain(andChain);
                orChain.Add(exp);
            }

            return BuildOrExpressionChain(orChain);
        }

        // One value: a single comparison, unless a midnight date turns it into a range.
        if (objectsValues.Length == 1)
        {
            if (metadata.DataType == EDataType.DateTime || metadata.DataType == EDataType.Time)
            {
                // A midnight value is read as a whole day: 2024-05-10 00:00:00 becomes the range
                // 00:00:00 to 23:59:59 of that day. Only an equality filter is widened this way;
                // not-equal filters compare the value as given.
                if (eOperator == EOperatorType.Equals && ((DateTime)objectsValues[0]).TimeOfDay.TotalSeconds == 0.0)
                {
                    // Both ends are set, so BuildRangeSearch emits a Between node for the day.
                    var retF = new BetweenParameter
                    {
                        XPath = curParam.XPath,
                        FromValue = objectsValues[0],
                        ToValue = ((DateTime)objectsValues[0]).AddHours(23).AddMinutes(59).AddSeconds(59)
                    };
                    return this.BuildRangeSearch(curParam, retF, resolver, culture, credential);
                }
            }

            if (metadata.DataType == EDataType.DateTime || metadata.DataType == EDataType.Time)
            {
                if (objectsValues[0] is DateTime)
                {
                    // An empty time zone is passed when there is no credential or it carries none.
                    var cTimeZoneManager = new CTimeZoneManager(credential?.TimeZone ?? string.Empty, string.Empty);
                    // Only values with a time of day are shifted from user to server time;
                    // midnight equality values were already turned into a range above.
                    ApplyTimeZoneToDateTime(cTimeZoneManager, ref objectsValues[0]);
                }
            }

            // The left side is the parameter itself, typed with the resolved data type; the right
            // side is the parsed value sized by the target's max size.
            return new BinaryExpression
            {
                Operator = new Operator
                {
                    Type = eOperator
                },
                LeftArgument = new ParameterArgument
                {
                    Parameter = curParam,
                    ExpectedType = metadata.DataType
                },
                RightArgument = new DataArgument
                {
                    Value = objectsValues[0],
                    Type = metadata.DataType,
                    Size = metadata.MaxSize
                }
            };
        }

        // Several values: the three filter kinds map to In, NotIn and NotInOrNull, and the whole
        // array goes into one group argument. Date values on this path get neither the whole-day
        // widening nor the time-zone shift.
        eOperator = EOperatorType.In;

        if (filter is NotExactQueryParam)
        {
            eOperator = EOperatorType.NotIn;
        }
        else
        {
            if (filter is NotExactOrNullQueryParam)
            {
                eOperator = EOperatorType.NotInOrNull;
            }
        }

        return new InExpression
        {
            Operator = new Operator
            {
                Type = eOperator
            },
            LeftArgument = new ParameterArgument
            {
                Parameter = curParam,
                ExpectedType = metadata.DataType
            },
            RightArgument = new DataGroupArgument
            {
                Values = objectsValues,
                Type = metadata.DataType,
                Size = metadata.MaxSize
            }
        };
    }

    /// <summary>
    /// Needs only the metadata lookup and the encryption check; the filter and culture carry no
    /// value for a null test.
    /// </summary>
    private IExpression BuildIsNullSearch(QueryMDParameter curParam, IsNullQueryParam filter, IEntityResolver resolver, CultureInformation culture)
    {
        XPathMetadata metadata = GetXPathMetadata(resolver, curParam.XPath);

        EOperatorType eOperator = EOperatorType.IsNull;
        if (metadata.IsEncrypted)
        {
            throw new Exception("Filter not supported on an encrypted Attribute.");
        }
        return new IsNullExpression
        {
            Operator = new Operator
            {
                Type = eOperator
            },
            LeftArgument = new ParameterArgument
            {
                Parameter = curParam,
                ExpectedType = metadata.DataType
            }
        };
    }

    /// <summary>
    /// Same as BuildIsNullSearch, with the IsNotNull operator and node.
    /// </summary>
    private IExpression BuildIsNotNullSearch(QueryMDParameter curParam, IsNotNullQueryParam filter, IEntityResolver resolver, CultureInformation culture)
    {
        XPathMetadata metadata = GetXPathMetadata(resolver, curParam.XPath);

        EOperatorType eOperator = EOperatorType.IsNotNull;
        if (metadata.IsEncrypted)
        {
            throw new Exception("Filter not supported on an encrypted Attribute.");
        }
        return new IsNotNullExpression
        {
            Operator = new Operator
            {
                Type = eOperator
            },
            LeftArgument = new ParameterArgument
            {
                Parameter = curParam,
                ExpectedType = metadata.DataType
            }
        };
    }

    /// <summary>
    /// Builds one Like comparison per value and joins them with Or. Full-like and approximate
    /// filters get a trailing %, so 'Ana' becomes 'Ana%'; wildcard filters keep the value as typed.
    /// Only string-like targets are accepted, unless the OData case applies, where numeric and date
    /// values are matched as text.
    /// </summary>
    private IExpression BuildLikeSearch(QueryMDParameter parameter, SimpleQueryParam filter, IEntityResolver resolver, CultureInformation culture)
    {
        XPathMetadata metadata = GetXPathMetadata(resolver, parameter.XPath);
        string wildcardToken = "";
        string searchType = "Wildcard";
        object valueParameter;
        // Decided before parsing, because it changes the type the raw value is parsed as.
        var specialFilterForOdataIsNeeded = SpecialFilterForOdataIsNeeded(metadata, filter);
        if (specialFilterForOdataIsNeeded)
        {
            valueParameter = this._queryValuesParser.ProcessValue(culture, filter.Value, EDataType.Text);
        }
        else
        {
            valueParameter = this._queryValuesParser.ProcessValue(culture, filter.Value, metadata.DataType);
        }

        int size = metadata.MaxSize;
        var valuesList = new List<object>(valueParameter as object[] ?? new[] { valueParameter });
        var values = new List<object>(valuesList.Count);
        if (filter is FullLikeQueryParam || filter is ApproxQueryParam)
        {
            wildcardToken = "%";
            searchType = "Approximate";
        }

        foreach (object value in valuesList)
        {
            // string.Concat renders any parsed value as text; a null value becomes just the token.
            string cValue = string.Concat(value, wildcardToken);
            values.Add(cValue);
            size = cValue.Length > size ? cValue.Length : size;
        }

        // Non-string targets are rejected unless the OData case applies; the message names the
        // data type and the search kind, Wildcard or Approximate.
        if (!specialFilterForOdataIsNeeded && !IsStringParameter(metadata.DataType)) throw new Exception(string.Format("This Type of Parameter: {0} can not be used on {1} Searches", metadata.DataType, searchType));

        IExpression o = null;

        // Walks backwards and puts each new term on the left, so three values give v0 OR (v1 OR
        // v2) in input order.
        for (int i = values.Count - 1; i >= 0; i--)
        {
            object value = values[i];
            // The declared size is the larger of the pattern's length and the target's max size: a
            // 12-character pattern on a 10-character column is sent with size 12.
            int lenght = value.ToString().Length > metadata.MaxSize ? value.ToString().Length : metadata.MaxSize;
            // In the OData case the right side is typed Text while the left side keeps the
            // column's own type.
            EDataType datatypeValue = specialFilterForOdataIsNeeded ? EDataType.Text : metadata.DataType;
            BinaryExpression o2 = new BinaryExpression
            {
                Operator = new Operator
                {
                    Type = EOperatorType.Like
                },
                LeftArgument = new ParameterArgument
                {
                    Parameter = parameter,
                    ExpectedType = metadata.DataType
                },
                RightArgument = new DataArgument
                {
                    Value = value,
                    Type = datatypeValue,
                    Size = lenght
                }
            };

            if (o == null)
            {
                o = o2;
                continue;
            }
            o = new OrExpression
            {
                Operator = new Operator
                {
                    Type = EOperatorType.Or
                },
                LeftArgument = o2,
                RightArgument = o
            };
        }
        // Null only if the parser returned an empty array.
        return o;
    }

    /// <summary>
    /// True only when an 'odata' entry is present in the operation cache, the target is numeric or
    /// date/time, and the filter's XPath is not exactly 'id' (ordinal, case-sensitive comparison).
    /// </summary>
    private bool SpecialFilterForOdataIsNeeded(XPathMetadata xPathMetadata, SimpleQueryParam queryParam)
    {
        return CCacheManager.OperationCache.GetData("odata", "data") != null && IsNumericValueOrDateTime(xPathMetadata.DataType) && !queryParam.XPath.Equals("id");
    }

    private bool IsNumericValueOrDateTime(EDataType dataType)
    {
        return dataType == EDataType.SmallInt || dataType == EDataType.Numeric || dataType == EDataType.Int || dataType == EDataType.BigInt
               || dataType == EDataType.Float || dataType == EDataType.Float || dataType == EDataType.Money || dataType == EDataType.DateTime || dataType == EDataType.Time;
    }

    /// <summary>
    /// Builds range filters. A missing or NullRangeSearchParameter end leaves that side open: only
    /// an upper end gives &lt;=, only a lower end gives &gt;=, both give Between. Date ends pass
    /// through BuildDateRange, so a midnight upper end becomes 23:59:59 of its day; only the
    /// two-sided case applies the time zone.
    /// </summary>
    private IExpression BuildRangeSearch(QueryMDParameter parameter, BetweenParameter filter, IEntityResolver resolver, CultureInformation culture, ICredential credential)
    {
        XPathMetadata metadata = GetXPathMetadata(resolver, parameter.XPath);

        // Open ends skip the parser, so neither null nor the marker object is ever parsed.
        object fromRange = filter.FromValue == null || filter.FromValue is NullRangeSearchParameter ? null : this._queryValuesParser.ProcessValue(culture, filter.FromValue, metadata.DataType);
        object toRange = filter.ToValue == null || filter.ToValue is NullRangeSearchParameter ? null : this._queryValuesParser.ProcessValue(culture, filter.ToValue, metadata.DataType);

        var expressions = new List<IExpression>();
        BinaryExpression exp = new BinaryExpression();

        // No lower end: parameter <= upper end.
        if (fromRange == null)
        {
            exp.LeftArgument = new ParameterArgument
            {
                Parameter = parameter,
                ExpectedType = metadata.DataType
            };
            exp.Operator = new Operator { Type = EOperatorType.LowerOrEqualsThan };

            if (metadata.DataType == EDataType.DateTime || metadata.DataType == EDataType.Time)
            {
                // With no lower end, only element 1 of the built range is used; a 2024-05-03 00:00
                // end becomes 2024-05-03 23:59:59.
                var validRange = this.BuildDateRange(fromRange, toRange);
                exp.RightArgument = new DataArgument
                {
                    Value = validRange[1],
                    Type = metadata.DataType,
                    Size = metadata.MaxSize
                };
            }
            else
            {
                exp.RightArgument = new DataArgument
                {
                    Value = toRange,
                    Type = metadata.DataType,
                    Size = metadata.MaxSize
                };
            }

            expressions.Add(exp);
        }
        else
        {
            // Lower end only: parameter >= lower end.
            if (toRange == null)
            {
                exp.LeftArgument = new ParameterArgument
                {
                    Parameter = parameter,
                    ExpectedType = metadata.DataType
                };
                exp.Operator = new Operator { Type = EOperatorType.GreaterOrEqualsThan };

                if (metadata.DataType == EDataType.DateTime || metadata.DataType == EDataType.Time)
                {
                    // Element 0 keeps the lower end's clock time, so a midnight start stays
                    // 00:00:00.
                    var validRange = this.BuildDateRange(fromRange, toRange);
                    exp.RightArgument = new DataArgument
                    {
                        Value = validRange[0],
                        Type = metadata.DataType,
                        Size = metadata.MaxSize
                    };
                }
                else
                {
                    exp.RightArgument = new DataArgument
                    {
                        Value = fromRange,
                        Type = metadata.DataType,
                        Size = metadata.MaxSize
                    };
                }

                expressions.Add(exp);
            }
            else
            {
                // Both ends present: exp is replaced by a Between node whose right side is the
                // two-value group [from, to].
                exp = new BetweenExpression();
                exp.LeftArgument = new ParameterArgument
                {
                    Parameter = parameter,
                    ExpectedType = metadata.DataType
                };
                exp.Operator = new Operator { Type = EOperatorType.Between };

                if (metadata.DataType == EDataType.DateTime || metadata.DataType == EDataType.Time)
                {
                    // Time zone first, then BuildDateRange: 2024-05-01 00:00 to 2024-05-03 00:00
                    // becomes 2024-05-01 00:00:00 to 2024-05-03 23:59:59, while an end with a time
                    // of day is shifted to server time and kept.
                    ApplyTimeZoneToDateTimeAndCreateRange(credential, ref fromRange, ref toRange);

                    exp.RightArgument = new DataGroupArgument
                    {
                        Values = this.BuildDateRange(fromRange, toRange),
                        Type = metadata.DataType,
                        Size = metadata.MaxSize
                    };
                }
                else
                {
                    exp.RightArgument = new DataGroupArgument
                    {
                        Values = new[] { fromRange, toRange },
                        Type = metadata.DataType,
                        Size = metadata.MaxSize
                    };
                }

                expressions.Add(exp);
            }
        }

        // Each branch adds exactly one expression, so the chain returns it unchanged.
        return BuildOrExpressionChain(expressions);
    }

    /// <summary>
    /// Folds from the end so the result is right-nested in list order: [a, b, c] gives a OR (b OR
    /// c), and a one-element list returns its element as is. The list must hold at least one
    /// expression, since an empty one makes the first index -1.
    /// </summary>
    private static IExpression BuildOrExpressionChain(List<IExpression> expressions)
    {
        int i = expressions.Count - 1;
        IExpression ret = expressions[i];

        i--;

        for (; i >= 0; i--)
        {
            ret = new OrExpression
            {
                Operator = new Operator
                {
                    Type = EOperatorType.Or
                },
                LeftArgument = expressions[i],
                RightArgument = ret
            };
        }

        return ret;
    }

    /// <summary>
    /// Same folding as BuildOrExpressionChain, but joins with an And operator inside a plain
    /// BinaryExpression rather than an OrExpression node.
    /// </summary>
    private static IExpression BuildAndExpressionChain(List<IExpression> expressions)
    {
        int i = expressions.Count - 1;
        IExpression ret = expressions[i];

        i--;
        for (; i >= 0; i--)
        {
            ret = new BinaryExpression()
            {
                Operator = new Operator
                {
                    Type = EOperatorType.And
                },
                LeftArgument = expressions[i],
                RightArgument = ret
            };
        }

        return ret;
    }

    /// <summary>
    /// Resets the resolver, then moves it through every dot-separated segment but the last and
    /// returns that last segment. 'Order.Customer.Name' moves through Order and Customer and
    /// returns 'Name'. Empty segments from doubled dots are dropped; the XPath needs at least one
    /// non-empty segment.
    /// </summary>
    private static string MoveToLastItemXPath(IEntityResolver resolver, string xpath)
    {
        resolver.Reset();

        var items = xpath.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

        int i = 0;
        for (; i < items.Length - 1; i++)
        {
            string item = items[i];

            resolver.MoveToEntity(item);
        }

        return items[i];
    }

    /// <summary>
    /// Classifies the last segment with the resolver positioned by MoveToLastItemXPath. Relations
    /// and 1xN facts report the related entity, typed Numeric; a primary key reports the owning
    /// entity, typed Numeric; an attribute reports its own type, max size and encryption flag;
    /// SHDisabled is typed Boolean. Any other item type yields null.
    /// </summary>
    private static XPathMetadata GetXPathMetadata(IEntityResolver resolver, string XPath)
    {
        string lastItem = MoveToLastItemXPath(resolver, XPath);
        EItemType eItemType = resolver.GetItemType(lastItem);
        switch (eItemType)
        {
            case EItemType.Fact1xN:
            case EItemType.Relation:
                // Steps into the related entity so its metadata, not the owner's, is read; the
                // resolver stays there afterwards.
                resolver.MoveToEntity(lastItem);
                var relationEntityMetadata = resolver.GetEntityMetadata();
                return new XPathMetadata
                {
                    XPathType = eItemType,
                    IdEntity = relationEntityMetadata.IdEntity,
                    DataType = EDataType.Numeric,
                    MaxSize = 0
                };

            case EItemType.PrimaryKey:
                var entityMetadata = resolver.GetEntityMetadata();
                return new XPathMetadata
                {
                    XPathType = eItemType,
                    IdEntity = entityMetadata.IdEntity,
                    DataType = EDataType.Numeric,
                    MaxSize = 0
                };

            case EItemType.Attribute:

                var attrMetadata = resolver.GetAttributeMetadata(lastItem);
                var entMetadata = resolver.GetEntityMetadata();
                return new XPathMetadata
                {
                    XPathType = eItemType,
                    IdEntity = entMetadata.IdEntity,
                    DataType = attrMetadata.AttributeType.DataType,
                    MaxSize = attrMetadata.MaxSize,
                    IsEncrypted = attrMetadata.AttributeType.IsEncrypted
                };

            case EItemType.SHDisabled:
                var shEntityMetadata = resolver.GetEntityMetadata();
                return new XPathMetadata
                {
                    XPathType = eItemType,
                    IdEntity = shEntityMetadata.IdEntity,
                    DataType = EDataType.Boolean,
                    MaxSize = 0
                };

        }
        return null;
    }

    /// <summary>
    /// Returns [from, to] with midnight ends widened: a midnight start is rebuilt as 00:00:00 and a
    /// midnight end becomes 23:59:59 of its day, while ends with a time of day are kept as given.
    /// Ends that are not DateTime, including null, become null. Rebuilt values carry
    /// DateTimeKind.Unspecified.
    /// </summary>
    private object[] BuildDateRange(object fromRange, object toRange)
    {
        object[] ret = new object[2];

        if (fromRange is DateTime)
        {
            DateTime aux = (DateTime)fromRange;
            if (aux.TimeOfDay.TotalSeconds > 0)
            {
                ret[0] = fromRange;
            }
            else
            {
                ret[0] = new DateTime(aux.Year, aux.Month, aux.Day, 00, 00, 00);
            }
        }
        else
        {
            ret[0] = null;
        }

        if (toRange is DateTime)
        {
            DateTime aux = (DateTime)toRange;
            if (aux.TimeOfDay.TotalSeconds > 0)
            {
                ret[1] = toRange;
            }
            else
            {
                ret[1] = new DateTime(aux.Year, aux.Month, aux.Day, 23, 59, 59);
            }
        }
        else
        {
            ret[1] = null;
        }

        return ret;
    }

    /// <summary>
    /// Shifts each end that has a time of day from user to server time. When both ends are
    /// midnight, neither is shifted and the upper end moves to the last second of its day, so
    /// 2024-05-03 00:00 becomes 2024-05-03 23:59:59. A non-DateTime end counts as not whole-day, so
    /// then no end is moved.
    /// </summary>
    public void ApplyTimeZoneToDateTimeAndCreateRange(ICredential credential, ref object oFrom, ref object oTo)
    {
        if (oFrom is DateTime || oTo is DateTime)
        {
            var cTimeZoneManager = new CTimeZoneManager(credential?.TimeZone ?? string.Empty, string.Empty);
            var fromIsWholeDay = ApplyTimeZoneToDateTime(cTimeZoneManager, ref oFrom);
            var toIsWholeDay = ApplyTimeZoneToDateTime(cTimeZoneManager, ref oTo);

            if (fromIsWholeDay && toIsWholeDay)
            {
                oTo = ((DateTime)oTo).AddDays(1).AddSeconds(-1);
            }
        }
    }

    /// <summary>
    /// Returns whether the value is a DateTime at exactly midnight. Only values with a non-zero
    /// time of day are converted through UserDateToServerDate and written back through the ref;
    /// other values are left untouched, and non-DateTime values return false.
    /// </summary>
    public bool ApplyTimeZoneToDateTime(CTimeZoneManager timeZoneManager, ref object dateTime)
    {
        var wholeDay = dateTime is DateTime && ((DateTime)dateTime).TimeOfDay.TotalSeconds == 0;

        if (dateTime is DateTime)
        {
            if (((DateTime)dateTime).TimeOfDay.TotalSeconds > 0)
            {
                dateTime = timeZoneManager.UserDateToServerDate((DateTime)dateTime);
            }
        }

        return wholeDay;
    }

    /// <summary>
    /// The types Like searches accept outside the OData case: text, GUID and file values.
    /// </summary>
    private static bool IsStringParameter(EDataType type)
    {
        return type == EDataType.Text
            || type == EDataType.Text
            || type == EDataType.Guid
            || type == EDataType.File;
    }
}
