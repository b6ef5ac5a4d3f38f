namespace Vision.Web
{
    /// <summary>
    /// The service invokator version the "ServiceInvokatorImplementationType" setting selects.
    /// </summary>
    public enum ServiceInvokatorImplementationType
    {
        LegacyVersion,
        Version2
    }
}
