namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Prirenor table ids (idPrirenorTable) of the process elements whose localized metadata
    /// (LGMDDATA) is cleared with them; the older data facade passes the same numbers.
    /// </summary>
    public static class ElementMetadata
    {
        public const int Milestone = 6;
        public const int Task = 8;
        public const int Transition = 10;
        public const int Lane = 53;
    }
}
