using Prirenor.DA;
using Prirenor.DataStore.WorkingTimeSchema;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
}
