/*
 * Filters a list of elements, or a single entity wrapped into a one-item list, down to those where
 * a search text matches. For each element it checks the given column names one by one through
 * Util.GetXpathValue. With no columns it checks every attribute in the entity definition that
 * CEntityManager returns for the element. The constructor normalises the column names. eval
 * overwrites the collection and filter fields while running, and a non-null static EvalOverride
 * replaces the whole evaluation.
 */
using PrireNor.PAL.XPath.Parser;
namespace PrireNor.PAL.XPath
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using PrireNor.EntityManager;
    using PrireNor.PAL;
    using PrireNor.PAL.BeanUtils;
    using PrireNor.PAL.Util;
    using PrireNor.PAL.XPath;

    public class GlobalFilterExpression : AbstractXPathExpression
    {
        #region Class variables

        /// <summary>
        /// Holds the list or single entity to search; eval replaces a single entity with a one-item
        /// list.
        /// </summary>
        private object collection;

        private string filter;

        /// <summary>
        /// Column names after quote stripping. It is never null once the constructor finishes; an
        /// empty list means every entity attribute is searched.
        /// </summary>
        private ArrayList columns;

        #endregion

        #region Constructors

        /// <summary>
        /// When set, eval hands the raw collection, filter and normalised columns to this delegate
        /// and returns its result without any built-in filtering. Being static, it applies to every
        /// instance.
        /// </summary>
        internal static Func<object, string, ArrayList, object> EvalOverride { get; set; }

        /// <summary>
        /// Constructor of the global filter expression
        /// </summary>
        /// <param name="collection">Element to be filtered</param>
        /// <param name="filter">Condition of the filter</param>
        /// <param name="columns">Columns to look in</param>
        public GlobalFilterExpression(object collection, string filter, object columns)
        {
            this.collection = collection;
            this.filter = filter;

            this.CheckValidCollectionParameter(collection);

            ArrayList lstColumns = new ArrayList();

            var list = columns as ArrayList;
            // An ArrayList is copied to an array. Any other value is cast to IEnumerable<object>,
            // so null stays null and yields no columns, while a type that is not a sequence of
            // reference types, such as a plain string, throws InvalidCastException.
            var iEnumerable = list != null ? list.ToArray() : (IEnumerable<object>)columns;

            if (iEnumerable != null)
            {
                foreach (object column in iEnumerable)
                {
                    if (column is string collumnString)
                    {
                        // Only names wrapped in the same quote at both ends go through
                        // XPathUtil.removeQuotes; a name quoted at one end only, such as 'Name, is
                        // kept as written.
                        if ((collumnString.StartsWith("\"") && collumnString.EndsWith("\"")) ||
                            (collumnString.StartsWith("'") && collumnString.EndsWith("'")))
                        {
                            lstColumns.Add(XPathUtil.removeQuotes(collumnString));
                        }
                        else
                        {
                            lstColumns.Add(collumnString);
                        }
                    }
                    else
                    {
                        // Non-string column entries are kept as they are and later passed to
                        // GetXpathValue as the column argument.
                        lstColumns.Add(column);
                    }
                }
            }

            this.columns = lstColumns;
        }

        #endregion

        #region Implements abstract methods

        /// <summary>
        /// Evaluate the expression
        /// </summary>
        /// <returns>Collection filtered</returns>
        public override object eval()
        {
            // Read into a local once so that the null check and the call use the same delegate.
            var handle = EvalOverride;
            if (handle != null)
            {
                return handle(this.collection, this.filter, this.columns);
            }
            // The null check runs only after the override, so an override also receives null
            // collections.
            if (this.collection == null)
            {
                return new ArrayList();
            }

            if (this.collection is IBaseEntity)
            {
                var aux = new ArrayList();
                aux.Add(this.collection);

                this.collection = aux;
            }

            // The filter is prepared before the emptiness test, so text that preparation reduces
            // to empty returns the collection unfiltered.
            this.filter = PrireNor.PAL.Util.Util.PrepareStringToSearch(this.filter);

            if (string.IsNullOrEmpty(this.filter))
            {
                return this.collection;
            }

            if (this.collection is ArrayList)
            {
                var resultCollection = new ArrayList();

                foreach (object element in (ArrayList)this.collection)
                {

                    // Checking stops at the first matching column, so each element is added at
                    // most once even if several columns match.
                    if (this.columns.Count > 0)
                    {
                        //evaluate compound properties                  
                        foreach (object columnName in this.columns)
                        {
                            if (PrireNor.PAL.Util.Util.GetXpathValue(element, columnName, this.filter))
                            {
                                resultCollection.Add(element);
                                break;
                            }
                        }
                    }
                    else
                    {

                        // The element is read through an "as" cast to IBaseEntity; a list item of
                        // another type yields null here and throws NullReferenceException.
                        var entity = CEntityManager.GetEntity((element as IBaseEntity).getIdEnt());
                        foreach (DictionaryEntry attribute in entity.Attributes)
                        {
                            var cAttribute = (CAttribute)attribute.Value;
                            if (PrireNor.PAL.Util.Util.GetXpathValue(element, cAttribute.Name, this.filter))
                            {
                                resultCollection.Add(element);
                                break;
                            }
                        }
                    }
                }

                return resultCollection;
            }

            // Reached only when the collection is neither null, an entity nor an ArrayList.
            throw new Exception("Invalid argument");

        }

        #endregion

    }
}
