using Prirenor.DA;
using Prirenor.DA.Query;


namespace Prirenor.DataStore.Extract
{
}
