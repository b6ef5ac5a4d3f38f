/*
 * A search argument that also exposes its Operator.
 */
namespace PrireNor.WFES.Query.Engine
{
	internal interface IExpression : IArgument
	{
		Operator Operator { get; }
	}
}
