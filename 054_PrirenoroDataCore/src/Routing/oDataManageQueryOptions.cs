/*
 * Declares a memberless marker attribute that can be placed only on method parameters.
 */
using System;

namespace Prirenor.oData.Core.Routing
{
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    public class oDataManageQueryOptions : Attribute
    {
    }
}
