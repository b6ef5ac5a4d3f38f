/*
 * Enumerates four precompiled multilanguage storage kinds, numbered from 1.
 */
namespace PrireNor.Resources.PrecompiledServices
{
	public enum PrecompiledMultilanguageType
	{
		All = 1,
		DBRecord = 2,
		Files = 3,
		GlobalCache = 4
	}
}
