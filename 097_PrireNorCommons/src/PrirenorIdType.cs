/*
 * Two identifier kinds, Int and Guid, explicitly numbered from 1.
 */
namespace PrireNor.Commons
{
	public enum PrirenorIdType
	{
		Int = 1,
		Guid = 2
	}
}
