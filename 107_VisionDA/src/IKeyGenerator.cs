namespace Vision.DA
{
    /// <summary>
    /// A key generator that can obtain unique keys for the system (for the specified db provider)
    /// </summary>
    public interface IKeyGenerator
    {
        /// <summary>
        /// Gets the key using the default generator name for the specified data provider
        /// </summary>
        object GetKey();

        /// <summary>
        /// Gets the next key in the generator.
        /// </summary>
        /// <param name="generatorName">Name of the generator.</param>
        object GetKey(string generatorName);
    }
}
