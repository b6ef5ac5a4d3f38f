namespace Prirenor.DA.Defs
{
    /// <summary>
    /// Direction of a command parameter. The values are those of System.Data.ParameterDirection,
    /// so the providers convert by cast (CSqlParameter, COracleParameter).
    /// Vision.Defs.EParamDirection is the older form (In/Out/InOut/Return).
    /// </summary>
    public enum EParamDirection
    {
        Input       = 1,
        Output      = 2,
        InputOutput = 3,
        ReturnValue = 6,
    }   // End of EParamDirection enumeration
} // End of Prirenor.DA.Defs namespace
