using PrireNor.Defs;


namespace PrireNor.WFES
{
	/// <summary>
	///   Class that represents the a Notification Start event .
	/// </summary>
	public class CSignalStartEventTask : CStartTask
	{
	}
}
