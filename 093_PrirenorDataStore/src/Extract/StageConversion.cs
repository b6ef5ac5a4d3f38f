using Prirenor.DA;
using Prirenor.DA.Query;
using Prirenor.DataStore.WorkingTimeSchema;

namespace Prirenor.DataStore.Extract
{
}
