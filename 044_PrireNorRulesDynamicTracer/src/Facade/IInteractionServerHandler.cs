namespace PrireNor.Rules.DynamicTracer.Facade;

/// <summary>
/// The handler of the debugger's interaction server. Nothing calls a member of it.
/// </summary>
public interface IInteractionServerHandler
{
}
