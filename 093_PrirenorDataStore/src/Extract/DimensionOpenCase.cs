namespace Prirenor.DataStore.Extract
{
}
