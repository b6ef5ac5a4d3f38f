/*
 * Decides whether a single catalog object satisfies one select item. It checks the object type
 * first, then the optional where clauses on id, name, parent id and a tag expression, and finally
 * the parent constraint that parentGuid imposes. The tag clause is parsed into an expression tree
 * and walked recursively. At each comparison leaf, the query util resolves which side names a tag,
 * using the schema the repository loads for the object's type. The object's value for that tag is
 * then matched against an In list or handed to the property where parser. Apart from the injected
 * collaborators, nothing is stored between calls.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;
using Prirenor.Catalog.Serialization.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog.QueryLanguage;
using System;
using System.Collections.Generic;

namespace Prirenor.MD.PersistenceServices.Catalog.QueryLanguage
{
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class QueryHelper : IQueryHelper
    {
        #region Variables

        private IExpressionParser _expressionParser;
        private IPropertyWhereParser _propertyWhereParser;
        private Prirenor.Catalog.Interfaces.IQueryUtil _queryUtil;

        #endregion

        #region Constructor

        public QueryHelper(IExpressionParser expressionParser,
            IPropertyWhereParser propertyWhereParser,
            Prirenor.Catalog.Interfaces.IQueryUtil queryUtil)
        {
            _expressionParser = expressionParser;
            _propertyWhereParser = propertyWhereParser;
            _queryUtil = queryUtil;
        }

        #endregion

        /// <summary>
        /// The where checks run left to right with short-circuiting, so the first failing clause
        /// stops evaluation and later clauses, including the tag expression parse, are skipped. For
        /// example, an item of type All with no where clause and parentGuid G accepts exactly the
        /// objects whose ParentId is G.
        /// </summary>
        public bool EvalWhere(CatalogObject catalogObject, SelectItem item, Guid? parentGuid, IFileRepository repository)
        {
            // All-type items match any object type; every other item type must equal the
            // object's type exactly.
            if (item.Type != Objects.All && catalogObject.Type != item.Type)
            {
                return false;
            }

            if (item.Where != null)
            {
                if (!EvalWhereId(catalogObject.Id, item) || !EvalWhereName(catalogObject.Name, item) ||
                    !EvalWhereParentId(catalogObject.ParentId, item, parentGuid) ||
                    !EvalWhereTag(catalogObject, item.Where.Tags, repository))
                {
                    return false;
                }
            }

            //GetChildren condition
            if (parentGuid.HasValue && parentGuid != catalogObject.ParentId)
            {
                // This is a lifted nullable comparison. An object with a null ParentId differs
                // from any given parentGuid and is rejected.
                return false;
            }

            return true;
        }

        #region HelperMethods

        private bool EvalWhereId(Guid objectId, SelectItem item)
        {
            if (item.Where.Id != null)
            {
                // Every id string is parsed with the Guid constructor, so a string that is not in
                // Guid format throws a FormatException.
                List<string> guids = new List<string>(item.Where.Id);
                // List.Find returns the default Guid when no entry equals objectId, and the check
                // below reads that as a miss.
                Guid objectGuid = guids.ConvertAll(s => new Guid(s)).Find(s => s.CompareTo(objectId) == 0);

                if (objectGuid == Guid.Empty)
                {
                    return false;
                }
            }

            return true;
        }

        private bool EvalWhereName(string objectName, SelectItem item)
        {
            // An empty or null name clause turns this filter off. Otherwise string.Compare is
            // case-sensitive, so "Pump" does not match "pump", and a null objectName never matches
            // a non-empty clause.
            if (!string.IsNullOrEmpty(item.Where.Name) && string.Compare(objectName, item.Where.Name) != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// When parentGuid is given, it replaces the where clause's ParentId list entirely, and
        /// only that exact parent passes. Without it, an empty or null list accepts every object. A
        /// single entry "NULL", compared after ToUpper so "null" also works, selects objects
        /// without a parent. Any other list passes an object whose parent equals one of the
        /// entries.
        /// </summary>
        private bool EvalWhereParentId(Guid? objectParentId, SelectItem item, Guid? parentGuid)
        {
            if (parentGuid != null)
            {
                if (objectParentId != null)
                {
                    return objectParentId.Value.CompareTo(parentGuid) == 0;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (item.Where.ParentId != null && item.Where.ParentId.Length > 0)
                {
                    if (item.Where.ParentId.Length == 1 && string.Compare(item.Where.ParentId[0].ToUpper(), "NULL") == 0)
                    {
                        return objectParentId == null;
                    }

                    foreach (string guid in item.Where.ParentId)
                    {
                        // Each entry is parsed as a Guid before the null check below, so a
                        // non-Guid entry throws even for an object without a parent.
                        Guid objectGuid = new Guid(guid);

                        if (objectParentId != null)
                        {
                            if (objectParentId.Value.CompareTo(objectGuid) == 0)
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// An empty clause accepts the object. Otherwise the clause text is parsed again for every
        /// object that is evaluated.
        /// </summary>
        private bool EvalWhereTag(CatalogObject catalogObject, string tagWhere, IFileRepository repository)
        {
            if (string.IsNullOrEmpty(tagWhere))
            {
                return true;
            }

            ExpressionNode exNode = _expressionParser.ParseExpression(tagWhere);

            return EvalWhereTags(catalogObject, exNode, repository);
        }

        /// <summary>
        /// And and Or nodes recurse into both children. Any other operator except None is a leaf
        /// comparison between a tag and a constant, and None raises InvalidExpressionException. For
        /// example, And(Equals(Color, 'Red'), In(Size, 'S','M')) holds only when both leaves hold.
        /// </summary>
        private bool EvalWhereTags(CatalogObject catalogObject, ExpressionNode expNode, IFileRepository repository)
        {
            if (expNode.Operator == ExpressionOperator.Or || expNode.Operator == ExpressionOperator.And)
            {
                // The non-short-circuit operators evaluate both sides; And requires both to hold,
                // Or requires either.
                if (expNode.Operator == ExpressionOperator.And)
                {
                    return EvalWhereTags(catalogObject, expNode.LeftNode, repository) & EvalWhereTags(catalogObject, expNode.RightNode, repository);
                }
                return EvalWhereTags(catalogObject, expNode.LeftNode, repository) | EvalWhereTags(catalogObject, expNode.RightNode, repository);
            }
            else if (expNode.Operator != ExpressionOperator.None)
            {
                string compareValue = null;
                // GetTagId works out which side of the node names a tag defined for this object
                // type and writes the other side's raw text into compareValue. It throws when both
                // sides or neither side resolve.
                Guid tagId = _queryUtil.GetTagId(catalogObject.Type, expNode, repository, ref compareValue);
                // Yields null when the object has no value for this tag; the In branch then
                // treats it as no match.
                IndexValue tag = catalogObject.Tags.Find(index => index.TagType.CompareTo(tagId) == 0);

                if (expNode.Operator == ExpressionOperator.In)
                {
                    // An empty or blank In list yields null or no values, and control falls
                    // through to the final return false.
                    List<string> valuesOperatorIn = GetValuesExpressionOperatorIn(compareValue);

                    if (valuesOperatorIn != null && valuesOperatorIn.Count > 0)
                    {
                        // For example, compareValue "'S', 'M'" becomes ["S", "M"], and an object
                        // whose tag value is "M" passes.
                        return tag != null && valuesOperatorIn.Contains(tag.Value);
                    }
                }
                else if (expNode.Operator == ExpressionOperator.Like)
                {
                    // Like conditions accept every object without comparing anything.
                    return true;
                }
                else
                {
                    //Remove '' from compare string constant
                    if (_expressionParser.IsStringConstant(compareValue))
                    {
                        // The first and last characters are dropped, so 'Red' becomes Red. The tag
                        // found above may still be null when it reaches ProcessCondition.
                        compareValue = compareValue.Substring(1, compareValue.Length - 2);
                    }

                    return _propertyWhereParser.ProcessCondition(tag, expNode.Operator, compareValue);
                }
            }
            else
            {
                throw new InvalidExpressionException();
            }

            // Only an In node with no usable values reaches this line.
            return false;
        }

        /// <summary>
        /// Returns null for null or blank input. Otherwise the input is split on commas, empty
        /// entries are dropped, each value is trimmed, and values the parser treats as string
        /// constants are unquoted. For example, "'x', y" gives ["x", "y"]. A whitespace-only entry
        /// such as ", ," survives the split and becomes an empty string after trimming.
        /// </summary>
        private List<string> GetValuesExpressionOperatorIn(string compareValues)
        {
            if (!string.IsNullOrWhiteSpace(compareValues))
            {
                var guidListValues = new List<string>(compareValues.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                var trimmedValues = guidListValues.ConvertAll(s => s.Trim());

                List<string> valuesOperatorIn = new List<string>();

                foreach (var guidVal in trimmedValues)
                {
                    string val = guidVal;
                    //Remove '' from compare string constant
                    if (_expressionParser.IsStringConstant(guidVal))
                    {
                        val = guidVal.Substring(1, guidVal.Length - 2);
                    }
                    valuesOperatorIn.Add(val);
                }

                return valuesOperatorIn;
            }

            return null;
        }

        #endregion
    }
}
