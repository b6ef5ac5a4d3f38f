// UpdateCheck.cs
namespace System.Data.Linq.Mapping
{
	/// <summary>
	/// Always is zero, so an unassigned UpdateCheck value reads as Always.
	/// </summary>
	public enum UpdateCheck
	{
		Always = 0,
		Never = 1,
		WhenChanged = 2
	}
}
