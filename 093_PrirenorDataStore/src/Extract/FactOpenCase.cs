using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
}
