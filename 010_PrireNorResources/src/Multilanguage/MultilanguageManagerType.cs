/*
 * Enumerates the two kinds of multilanguage manager, numbered from 1.
 */
namespace PrireNor.Resources.Multilanguage {
	public enum MultilanguageManagerType
	{
		Default = 1,
		Precalculated = 2
	}
}
