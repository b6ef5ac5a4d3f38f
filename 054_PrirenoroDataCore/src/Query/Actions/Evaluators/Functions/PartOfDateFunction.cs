/*
 * Base for functions that extract one part of the DateTime in Argument.
 */
using System;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal abstract class PartOfDateFunction : Function
    {
        internal DateTime Argument;
    }
}
