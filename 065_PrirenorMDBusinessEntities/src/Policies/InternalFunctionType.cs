/*
 * Built-in functions: four arithmetic operations plus current date and date-time, numbered 1 to 6.
 */
namespace Prirenor.MD.BusinessEntities.Policies
{
    public enum InternalFunctionType
    {
        Sum = 1,
        Multiply = 2,
        Substract = 3,
        Divide = 4,
        CurrentDate = 5,
        CurrentDateTime = 6
    }
}
