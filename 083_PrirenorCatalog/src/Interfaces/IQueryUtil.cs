using System;
using System.Collections.Generic;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;


namespace Prirenor.Catalog.Interfaces
{
    /// <summary>
    /// Helpers shared by query builders: tag lookup, parameter naming, operator text and value
    /// trimming.
    /// </summary>
    public interface IQueryUtil
    {
        /// <summary>
        /// Determines whether [is select all data] [the specified item].
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        ///   <c>true</c> if [is select all data] [the specified item]; otherwise, <c>false</c>.
        /// </returns>
        bool IsSelectAllData(SelectItem item);
        /// <summary>
        /// Resolves the tag used by an expression node; compareValue is passed by reference so the
        /// comparison value can be adjusted during resolution.
        /// </summary>
        Guid GetTagId(Objects type, ExpressionNode expNode, BackwardCompatibility.Interfaces.IFileRepository repository, ref string compareValue);
        Type GetTagDataType(Objects objType, Guid tagId, BackwardCompatibility.Interfaces.IFileRepository repository);
        List<string> GetPropertiesInQuery(SelectItem selectItem);
        /// <summary>
        /// numParams is passed by reference so each call can advance the counter and parameter
        /// names stay distinct within one query.
        /// </summary>
        string GetParamName(ref int numParams);
        string GetOperatorString(ExpressionOperator oper);
        string GetTrimmedValueWithoutSingleQuotes(string val);
        /// <summary>
        /// Tells whether any of the select items needs object content to be loaded.
        /// </summary>
        bool IsRequiredContent(SelectItem[] selectItems);
        bool IsValidJson(string content);
        bool IsCatalogView();

        /// <summary>
        /// Generic conversion of a raw value, such as a database result, to T.
        /// </summary>
        T ConvertTo<T>(object objectToConvert);
    }
}
