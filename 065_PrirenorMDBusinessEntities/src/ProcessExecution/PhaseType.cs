namespace Prirenor.MD.BusinessEntities.ProcessExecution
{
    public enum PhaseType
    {
        /// <summary>
        /// Numbering starts at 1, so a default zero matches no phase.
        /// </summary>
        Radication = 1,
        Flow = 2,
        // The live-process, SaaS and fixed phases 017 names.
        AdhocPhase = 3,
        SaaS = 4,
        Fixed = 5
    }
}
