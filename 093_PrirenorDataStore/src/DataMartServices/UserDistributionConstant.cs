using Prirenor.DA;
using Prirenor.DA.Query;
using Prirenor.DA.Services;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
}
