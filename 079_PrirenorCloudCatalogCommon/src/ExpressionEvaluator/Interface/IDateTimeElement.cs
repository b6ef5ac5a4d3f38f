/*
 * Expression element resolving to a DateTime, with IsDate reporting whether it is one.
 */
using System;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface
{
    public interface IDateTimeElement
    {
        DateTime ResolveDate();
        bool IsDate();
    }
}
