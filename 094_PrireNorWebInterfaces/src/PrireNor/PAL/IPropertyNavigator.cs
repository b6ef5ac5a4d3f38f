namespace PrireNor.PAL
{
    /// <summary>
    /// Reads and writes single properties by name.
    /// </summary>
    public interface IPropertyNavigator
    {
        object GetPropertyValue(string propertyName);

        void SetPropertyValue(string propertyName, object newValue);

        bool containsAttribute(string propertyName);
    }
}
