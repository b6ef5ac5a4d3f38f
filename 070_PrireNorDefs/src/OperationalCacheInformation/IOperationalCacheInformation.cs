/*
 * Declares a source that returns additional operational cache information as text.
 */
namespace PrireNor.Defs.OperationalCacheInformation
{
    public interface IOperationalCacheInformation
    {
        string GetAditionalInformation();
    }
}
