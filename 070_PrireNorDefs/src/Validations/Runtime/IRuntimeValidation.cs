/*
 * Declares a settable message URI and a message dictionary for runtime validation.
 */
namespace PrireNor.Defs.Validations.Runtime
{
    public interface IRuntimeValidation
    {
        string MessageUri { get; set; }
        MessagesDictionary Messages { get; set; }
    }
}
