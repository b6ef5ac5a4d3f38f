/*
 * Wrapper contract exposing a settable error list plus read-only flags for parse state.
 */
using PrireNor.PL.Entities.Validations.Advise;

namespace PrireNor.PL.Entities.Commons.Interfaces
{
    public interface IReusableValueObjectWrapper
    {
        AdviseDictionary ErrorsList { get; set; }
        bool IsParsed { get; }
        bool IsParsedSuccesfully { get; }
    }
}
