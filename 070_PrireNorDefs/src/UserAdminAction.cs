/*
 * Int-backed user administration actions numbered from 1, so the default value zero matches no
 * member.
 */
namespace PrireNor.Defs
{
	public enum UserAdminAction : int
	{
		Edit = 1, 
		Reassign = 2,
		Select = 3
	}
}
