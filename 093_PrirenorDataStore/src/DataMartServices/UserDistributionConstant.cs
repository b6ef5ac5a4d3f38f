using Prirenor.DA;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
}
