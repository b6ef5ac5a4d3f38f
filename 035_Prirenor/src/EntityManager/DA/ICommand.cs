/*
 * Defines a parameterless command whose single Execute call does its work.
 */
namespace PrireNor.EntityManager.DA
{
    internal interface ICommand
    {
        void Execute();
    }
}
