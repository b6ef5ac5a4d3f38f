/*
 * Output relation that reports its EOutputRelationType.
 */
using System;

namespace PrireNor.WFES.Query.Engine
{
	internal interface IOutputRelation
	{
        EOutputRelationType Type { get; }
		
	}
}
