/*
 * Exposes a readable and writable Filter string on implementing types.
 */
namespace PrireNor.Web.Interfaces.PAL
{
    public interface IFilterable
    {
        string Filter { get; set; }
    }
}
