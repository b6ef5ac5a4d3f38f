namespace Vision.Defs
{
	/// <summary>
	/// This enumeration provides the parameter directions supported by Vision.
	/// </summary>
	public enum EParamDirection
	{
		/// <summary>
		/// In is 1, Out is 2, InOut is 3 and Return is 6, which is also the order of
		/// System.Data.ParameterDirection, so a value converts by cast.
		/// </summary>
		In     = 1,
		InOut  = 3,
		Out    = 2,
		Return = 6,

		// Other names the Vision callers use for the same directions (System.Data.ParameterDirection's names).
		Input       = In,
		InputOutput = InOut,
		Output      = Out,
		ReturnValue = Return,
	}   // End of EParamDirection enumeration
}   // End of Vision.Defs namespace
