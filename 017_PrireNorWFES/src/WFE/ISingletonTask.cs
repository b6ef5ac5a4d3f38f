/*
 * Validates a SingletonTaskInfo and returns true or false.
 */
namespace PrireNor.WFES.WFE
{
    internal interface ISingletonTask { bool Validate(SingletonTaskInfo task); }
}
