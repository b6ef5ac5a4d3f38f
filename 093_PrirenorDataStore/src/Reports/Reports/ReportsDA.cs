using Prirenor.DA;
using Prirenor.DataStore.Reports.Filters;
using Prirenor.DA.Query;

namespace Prirenor.DataStore.Reports.Reports
{
}
