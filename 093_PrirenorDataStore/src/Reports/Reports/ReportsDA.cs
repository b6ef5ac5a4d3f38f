using Prirenor.DA;
using Prirenor.DataStore.Reports.Filters;

namespace Prirenor.DataStore.Reports.Reports
{
}
