/*
 * Contract that exposes the IRegister list an initializer supplies.
 */
using System.Collections.Generic;
using Prirenor.MD.Schemas.Initialization;

namespace Prirenor.MD.Schemas
{
    interface IInitializer
    {
        List<IRegister> Definitions { get; }
    }
}
