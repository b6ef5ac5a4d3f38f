using Prirenor.DA;
using Prirenor.DA.Query;
using Prirenor.DA.Services;

namespace Prirenor.DataStore.DataMartServices
{
}
