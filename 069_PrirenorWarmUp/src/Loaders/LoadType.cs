/*
 * ELoadingType decides how AbstractLoader.LoadAsync treats the task that runs DoLoad.
 */
namespace Prirenor.WarmUp.Loaders
{
    public enum LoadType
    {
        ALL,
        SELECTIVE,
    }

    public enum ELoadingType
    {
        Syncronous,

        Asyncronous,
        
        FireAndForget,
    }
}
