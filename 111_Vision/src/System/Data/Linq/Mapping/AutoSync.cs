// AutoSync.cs
namespace System.Data.Linq.Mapping
{
	/// <summary>
	/// Default is zero, so an unassigned AutoSync value equals Default.
	/// </summary>
	public enum AutoSync
	{
		Default = 0,
		Always = 1,
		Never = 2,
		OnInsert = 3,
		OnUpdate = 4
	}
}
