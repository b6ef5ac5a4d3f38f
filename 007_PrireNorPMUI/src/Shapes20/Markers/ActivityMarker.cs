/*
 * Abstract base for activity markers; adds nothing to BaseMarker.
 */
namespace PrireNor.PM.UI.Shapes20.Markers
{
	public abstract class ActivityMarker : BaseMarker
	{
		#region .ctor

		protected ActivityMarker()
		{
		}

		#endregion .ctor

	}
}
