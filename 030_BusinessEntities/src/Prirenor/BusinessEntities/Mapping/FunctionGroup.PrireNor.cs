/*
 * Three function groups; String, valued 0, is the default.
 */
using System;

namespace PrireNor.BusinessEntities.Mapping
{
	public enum FunctionGroup
	{
		String = 0,
		XSLT = 1,
		Utils = 2
	}
}
