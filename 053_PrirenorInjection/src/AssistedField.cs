namespace Prirenor.Injection
{
    /// <summary>
    /// This class can be used to create your assisted fields easily
    /// </summary>
    public class AssistedField
    {
        /// <summary>
        /// Property name of the class you are resolving the instance
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// Value of the injection
        /// </summary>
        public object PropertyValue { get; set; }

        /// <summary>
        /// <see cref="AssistedField"/>
        /// </summary>
        /// <param name="propertyName">Name of the class property you are resolving the instance (<see cref="PropertyName"/>)</param>
        /// <param name="propertyValue">Value of the injection <see cref="PropertyValue"/></param>
        public AssistedField(string propertyName, object propertyValue)
        {
            // PropertyName is fixed at construction, but PropertyValue stays publicly settable, so
            // the value injected for a property can be replaced after the field is built.
            this.PropertyName = propertyName;
            this.PropertyValue = propertyValue;
        }
    }
}
