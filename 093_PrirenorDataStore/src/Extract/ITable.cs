/*
 * Table script built from column and constraint lists, able to list its constraints as strings.
 */
using Prirenor.DA;
using System.Collections.Generic;

namespace Prirenor.DataStore.Extract
{
    public interface ITable : IScript
    {
        void DefineColumns(List<IColumn> columns);
        void DefineConstraints(List<IConstraint> constraints);
        List<string> GetConstraintList();
    }
}
