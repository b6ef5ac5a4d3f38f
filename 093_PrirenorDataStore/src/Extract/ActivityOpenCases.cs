using Prirenor.DA;
using Prirenor.DataStore.WorkingTimeSchema;

namespace Prirenor.DataStore.Extract
{
}
