using Prirenor.DA;

namespace Prirenor.DataStore.DataMartServices
{
}
