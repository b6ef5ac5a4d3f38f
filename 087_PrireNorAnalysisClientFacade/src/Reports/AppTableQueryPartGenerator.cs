#region

using System.Globalization;
using Prirenor.Injection.Attributes;

#endregion

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class AppTableQueryPartGenerator : IAppQueryPartGenerator
    {
        private readonly ISourceTableFactory _factory;

        #region Constructors and Destructors

        public AppTableQueryPartGenerator(ISourceTableFactory factory)
        {
            _factory = factory;
        }

        #endregion

        #region Public methods and operators

        /// <summary>
        ///     Gets the table sql replacement.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="table">The original table SQL statement.</param>
        /// <param name="alias">Alias used in queries.</param>
        /// <returns>
        ///     Builded SQL statement
        /// </returns>
        public string GetQueryPart(CasesType type, string table, string alias)
        {
            // The outer query must alias the case table as c. The alias both names the joined
            // source and appears in the join condition: alias t1 gives " INNER JOIN <source> t1 ON
            // t1.idCase = c.idCase ".
            string tableSql = _factory.GetInstance(type).GetSourceTableQuery(table);
            return string.Format(CultureInfo.InvariantCulture, " INNER JOIN {0} {1} ON {1}.idCase = c.idCase ", tableSql, alias);
        }

        #endregion
    }
}
