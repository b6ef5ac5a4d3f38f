using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Interface of relations object adapters
    /// </summary>
    public interface IQueryParamsForRelationalObject : IRelationalObject
    {
        /// <summary>
        /// Gets the parameters for query.
        /// </summary>
        /// <param name="ScriptActionType">Type of the script action.</param>
        /// <value>List of string with only parameters names, sepparated by doble underscore at right and left, Example:  ___Param1___</value>
        List<string> getParametersForQuery(ScriptActionType ScriptActionType);

        /// <summary>
        /// Object kind of this relational object; the setter allows the kind to be assigned after
        /// construction.
        /// </summary>
        Objects Type
        {
            get;
            set;
        } 
    }
}
