using Prirenor.DA;
using Prirenor.DA.Query;
using Prirenor.DA.Services;
using Prirenor.DataStore.WorkingTimeSchema;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
}
