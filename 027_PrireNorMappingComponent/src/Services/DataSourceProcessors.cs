/*
 * Names eight processors: two sources, five operations such as ConcatFunction and FormatDate, and
 * None; the default value is PrirenorSource.
 */
namespace PrireNor.MappingComponent.Services
{
    public enum DataSourceProcessors
    {
        PrirenorSource,
        ExternSystemSource,
        ConcatFunction,
        ConstantStringFunciton,
        ConstantNumberFunciton,
        SubstringFunction,
        FormatDate,
        None
    }
}
