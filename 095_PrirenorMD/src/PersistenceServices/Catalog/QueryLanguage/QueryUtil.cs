/*
 * Provides helpers for the query language. They turn operators into text tokens, number SQL-style
 * parameters, strip quotes, and resolve tag names to tag ids through the schema the repository
 * loads for an object type. They also read a select item's Data field, which is either "*" or a
 * comma-separated property list, and decide whether any item needs object content. Each schema
 * lookup reloads the schema from the repository, and nothing is cached between calls.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog.QueryLanguage;
using PrireNor.Commons.Converter;
using System;
using System.Collections.Generic;

namespace Prirenor.MD.PersistenceServices.Catalog.QueryLanguage
{
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class QueryUtil : IQueryUtil
    {
        #region Variables

        private IExpressionParser _expressionParser;

        #endregion

        #region Constructor

        public QueryUtil(IExpressionParser expressionParser)
        {
            _expressionParser = expressionParser;
        }

        #endregion

        /// <summary>
        /// Operators that have no case here, such as None, yield null.
        /// </summary>
        public string GetOperatorString(ExpressionOperator oper)
        {
            switch (oper)
            {
                case ExpressionOperator.And:
                    return "AND";
                case ExpressionOperator.Or:
                    return "OR";
                case ExpressionOperator.Equals:
                    return "=";
                case ExpressionOperator.NotEquals:
                    return "<>";
                case ExpressionOperator.GreaterThan:
                    return "<";
                case ExpressionOperator.LessThan:
                    return ">";
                case ExpressionOperator.GreatherOrEqualThan:
                    return "<=";
                case ExpressionOperator.LessOrEqualThan:
                    return ">=";
                case ExpressionOperator.In:
                    return "IN";
                case ExpressionOperator.Like:
                    return "LIKE";
            }
            return null;
        }

        public string GetParamName(ref int numParams)
        {
            const string paramName = "@Param{0}";
            return string.Format(paramName, ++numParams);
        }

        public string GetTrimmedValueWithoutSingleQuotes(string val)
        {
            // Trimming comes first so that surrounding whitespace does not stop the quote test.
            // For example, "  'abc' " becomes "'abc'" and then "abc".
            val = val.Trim();
            if (_expressionParser.IsStringConstant(val))
            {
                val = val.Substring(1, val.Length - 2);
            }

            return val;
        }

        /// <summary>
        /// Exactly one side of the node must name a tag in the schema, and the left side is tried
        /// first. For Equals(left "Color", right "'Red'") with Color defined, the method returns
        /// Color's id and sets compareValue to "'Red'", still quoted. The reversed order gives the
        /// same result. If both sides or neither side are tags, InvalidExpressionException is
        /// thrown.
        /// </summary>
        public Guid GetTagId(Objects type, ExpressionNode expNode,
            IFileRepository repository, ref string compareValue)
        {
            Guid tagId = Guid.Empty;

            Guid? leftGuid = GetTagId(type, expNode.LeftNode.Value, repository);
            if (leftGuid != null)
            {
                // The right side is looked up here as well, so this call loads the schema a second
                // time.
                if (GetTagId(type, expNode.RightNode.Value, repository) != null)
                {
                    throw new InvalidExpressionException();
                }
                else
                {
                    tagId = leftGuid.Value;
                    compareValue = expNode.RightNode.Value;
                }
            }
            else
            {
                Guid? rightGuid = GetTagId(type, expNode.RightNode.Value, repository);
                if (rightGuid == null)
                {
                    throw new InvalidExpressionException();
                }
                else
                {
                    tagId = rightGuid.Value;
                    compareValue = expNode.LeftNode.Value; ;
                }
            }

            return tagId;
        }

        public bool IsSelectAllData(SelectItem item)
        {
            if (item.Data == null)
            {
                return false;
            }

            // Only a Data value that is exactly "*" after trimming counts, so "Name,*" returns
            // false.
            if (!string.IsNullOrWhiteSpace(item.Data) && (string.Compare(item.Data.Trim(), "*") == 0))
            {
                return true;
            }
            return false;
        }

        public List<string> GetPropertiesInQuery(SelectItem selectItem)
        {
            // For example, Data "Name, Size" yields ["Name", "Size"]. Blank Data or "*" yields
            // null, meaning no explicit property list.
            if (!string.IsNullOrWhiteSpace(selectItem.Data) && (string.Compare(selectItem.Data.Trim(), "*") != 0))
            {
                var propertiesInQuery = new List<string>(selectItem.Data.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                return propertiesInQuery.ConvertAll(s => s.Trim());
            }

            return null;
        }

        /// <summary>
        /// Returns true at the first item whose Data contains "*" anywhere, whose References is
        /// set, or whose Children recursively need content. This means "Name,*" counts here even
        /// though IsSelectAllData rejects it. A null array or null children return false.
        /// </summary>
        public bool IsRequiredContent(SelectItem[] selectItems)
        {
            if (selectItems == null)
                return false;

            foreach (SelectItem item in selectItems)
            {
                if ((item.Data != null) && item.Data.Contains("*"))
                    return true;
                else
                    if (item.References != null)
                        return true;
                    else
                        if (this.IsRequiredContent(item.Children))
                            return true;

            }
            return false;
        }

        /// <summary>
        /// Only the first and last characters are tested and nothing is parsed, so "{x}" passes and
        /// " {}" with a leading space fails.
        /// </summary>
        public bool IsValidJson(string input)
        {
            if (string.IsNullOrEmpty(input))
                return false;
            else
                return (input.StartsWith("{") && input.EndsWith("}")) ||
                       (input.StartsWith("[") && input.EndsWith("]"));
        }

        #region Helpers methods

        private Guid? GetTagId(Objects objType, string tagName, IFileRepository repository)
        {
            Schema catalogSchema = repository.LoadSchema(objType);

            if (catalogSchema != null)
            {
                // Tag names are matched with string.CompareTo, which is case-sensitive. A null
                // schema or an unknown name yields null, which the public GetTagId treats as "not
                // a tag".
                Prirenor.Catalog.Tags.Entities.TagDefinition tagDefined = catalogSchema.Tags.Find(tag => tag.Name.CompareTo(tagName) == 0);

                if (tagDefined != null)
                {
                    return tagDefined.Id;
                }
            }

            return null;
        }

        public Type GetTagDataType(Objects objType, Guid tagId, IFileRepository repository)
        {
            Schema catalogSchema = repository.LoadSchema(objType);

            if (catalogSchema != null)
            {
                // The tag is found by id in the freshly loaded schema. The result is null when
                // either the schema or the tag is missing.
                Prirenor.Catalog.Tags.Entities.TagDefinition tagDefined = catalogSchema.Tags.Find(tag => tag.Id.CompareTo(tagId) == 0);

                if (tagDefined != null)
                {
                    return tagDefined.DataType;
                }
            }
            return null;
        }

        #endregion

        public bool IsCatalogView()
        {
            return true;
        }

        public T ConvertTo<T>(object objectToConvert)
        {
            return (T)ConvertType.To<T>(objectToConvert);
        }
    }
}
