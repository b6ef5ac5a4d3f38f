namespace Prirenor.UtilCommon.Interfaces.AssignationLog
{
    /// <summary>
    /// Sizes of the data-provider parameters of the assignation log.
    /// </summary>
    public static class ParameterSize
    {
        public const int Integer = 4;
    }
}
