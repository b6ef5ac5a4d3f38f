/*
 * Defines filter values passed as IQueryParamValue: a checked from-to range, a report filter
 * pairing a filter query string with a typed value, and a set of user ids for favorites. Each
 * class sets its state only in its constructor, since its properties have private setters or none.
 */
using System;
using PrireNor.Defs; 
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query
{
    public sealed class CFilterRange: IQueryParamValue
    {
        /// <summary>
        /// Private so that a range can only be built through the checking constructor.
        /// </summary>
        private CFilterRange()
        {
        }

        public CFilterRange(object From, object To)
        {
            // The checks run in the order null, same type, comparable, then ordering, so CompareTo
            // is reached only with two non-null values of one IComparable type.
            if (From == null || To == null)
            {
                throw new CWIQueryException(BaseApplicationException.ENumberError.e819, Prirenor.UtilCommon.CResources.GetResourceString("CWorkItemQueryDefs_Null", "CWorkItemQueryDA - Either From or To object is null."));
            }

            if (From.GetType() != To.GetType())
            {
                throw new CWIQueryException(BaseApplicationException.ENumberError.e818, Prirenor.UtilCommon.CResources.GetResourceString("CWorkItemQueryDefs_Type", "CWorkItemQueryDA - From and To objects are of different type."));
            }

            if (!(From is IComparable) || !(To is IComparable))
            {
                throw new CWIQueryException(BaseApplicationException.ENumberError.e817, Prirenor.UtilCommon.CResources.GetResourceString("CWorkItemQueryDefs_NotComparable", "CWorkItemQueryDA - From and To objects are not comparable."));
            }

            // Equal bounds pass: From 5 and To 5 give CompareTo 0, which is accepted, while From 7
            // and To 3 give a negative result and throw.
            if (((IComparable) To).CompareTo(From) < 0)
            {
                throw new CWIQueryException(BaseApplicationException.ENumberError.e816, Prirenor.UtilCommon.CResources.GetResourceString("CWorkItemQueryDefs_Greater", "CWorkItemQueryDA - From object is greater than To object."));
            }

            this.From = From;
            this.To = To;
        }

        public object From { get; private set; }
        public object To { get; private set; }
    }

    public sealed class CFilterReport : IQueryParamValue
    {
        private object _value;
        private string _filterQuery;
        private Prirenor.DA.Defs.EDataType _type;
        private string _typeName;

        /// <summary>
        /// Stores the arguments as given without checks, and null values are kept.
        /// </summary>
        public CFilterReport(string filterQuery, object value, Prirenor.DA.Defs.EDataType type, string typeName)
        {
            this._filterQuery = filterQuery;
            this._value = value;
            this._type = type;
            this._typeName = typeName;
        }

        public string filterQuery
        {
            get
            {
                return this._filterQuery;
            }
        }
        public object value
        {
            get
            {
                return this._value;
            }
        }
        public Prirenor.DA.Defs.EDataType type
        {
            get
            {
                return this._type;
            }
        }
        public string TypeName
        {
            get
            {
                return this._typeName;
            }
        }
    }

    public sealed class FilterFavorites: IQueryParamValue
    {
      /// <summary>
      /// Keeps the caller's array reference, so later changes to that array show through Users.
      /// </summary>
      public FilterFavorites(int []users)
      {
          this.Users = users;
      }

      public int[] Users { get; private set; }
    }

}
