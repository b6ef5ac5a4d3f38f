namespace PrireNor.Defs
{
    /// <summary>
    /// A magic form that raises events.
    /// </summary>
    public interface IEventMagicForm
    {
    }
}
