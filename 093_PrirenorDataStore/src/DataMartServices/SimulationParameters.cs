namespace Prirenor.DataStore.DataMartServices
{
}
