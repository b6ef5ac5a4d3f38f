/*
 * Visitor contract with a single Visit method that takes an IAdvise.
 */
namespace PrireNor.PL.Entities.Validations.Advise.VisitorFormatter
{
    public interface IVistor
    {
        void Visit (IAdvise advise);
    }
}
