using System;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Define generic methods to build filters in template
    /// </summary>
    internal abstract class DimensionFilterBase
    {
        /// <summary>
        /// Abstract method to build filter with values
        /// </summary>
        /// <param name="filterMD"></param>
        protected abstract string GetFilterWithValues(FilterMD filterMD, string template); 
        /// <summary>
        /// Abstract method to build filter with null values
        /// </summary>
        /// <param name="filterMD"></param>
        protected abstract string GetFilterWithNullValues(FilterMD filterMD, string template);

        /// <summary>
        /// Build filter
        /// </summary>
        /// <param name="filterMD"></param>
        /// <returns></returns>
        public string GetFilter(FilterMD filterMD, string template)
        {
            // The IncludeEmptyValues flag alone decides which branch runs; an empty value list is
            // then handled inside each branch.
            if (filterMD.DimensionParam.IncludeEmptyValues)
                return GetFilterWithNullValues(filterMD, template);
            return GetFilterWithValues(filterMD, template);
        }

        /// <summary>
        /// Get all values in DimensionItemParameter
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected string GetValues(System.Collections.Generic.List<DimensionItemParameter> parameters)
        {
            // Ids are longs joined as plain numbers, so the IN list contains no quoted text.
            System.Collections.Generic.List<long> values = new System.Collections.Generic.List<long>();
            foreach (var item in parameters)
            {
                values.Add(item.Id);
            }
            // For example, ids 3, 7 and 12 give "3, 7, 12", and an empty list gives "".
            return String.Join(", ", values);
        }

        /// <summary>
        /// RandomStringLength must be at most 32, the hex length of a GUID without dashes, or
        /// Substring throws.
        /// </summary>
        protected string RandomAlias(string nameTable, int RandomStringLength)
        {
            Guid miGuid = Guid.NewGuid();
            string random = miGuid.ToString().Replace("-", "").Substring(0, RandomStringLength);
            // The table name is cut to 18 characters, so with length 7 an alias is at most
            // 4+7+1+18 = 30 characters.
            nameTable = nameTable.Length > 18 ? nameTable.Substring(0, 18) : nameTable;

            return "ali_" + random + "_" + nameTable;
        }
    }
}
