/*
 * Declares CRUD services for InternalFunction, plus a dictionary keyed by InternalFunctionType and
 * a lookup by type.
 */
using Prirenor.MD.BusinessEntities.Policies;
using PrireNor.Commons.Collections;
namespace Prirenor.MD.Services.Policies
{
    public interface IInternalFunctionServices : ICrudServices<InternalFunction>
    {
        CDictionary<InternalFunctionType, InternalFunction> InternalFunctions
        {
            get;
        }

        InternalFunction GetByFunctionType(InternalFunctionType type);
    }
}
