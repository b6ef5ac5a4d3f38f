namespace Prirenor.Injection.Attributes
{
    /// <summary>
    /// Attribute used to indicate that a parameter is an injected property
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Parameter,
        AllowMultiple = false, //multiple attribute instances are not allowed for this attribute 
        Inherited = true)] // inherited by derived classes
    public sealed class AssistedAttribute : System.Attribute
    {
    }
}
