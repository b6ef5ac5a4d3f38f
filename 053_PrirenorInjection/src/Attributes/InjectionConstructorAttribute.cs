namespace Prirenor.Injection.Attributes
{
    /// <summary>
    /// Valid only on constructors, at most once per constructor.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Constructor,
        AllowMultiple = false, // multiple attribute instances are not allowed for this attribute 
        Inherited = true)] // inherited by derived classes
    public sealed class InjectionConstructorAttribute : System.Attribute
    {
    }
}
