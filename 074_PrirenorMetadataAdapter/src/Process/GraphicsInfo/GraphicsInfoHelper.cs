/*
 * Parses diagram coordinate strings into whole integers.
 */
using System;
using Prirenor.Injection.Attributes;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class GraphicsInfoHelper : IGraphicsInfoHelper
    {
        public int StringToInt(string value)
        {
            value = value.Replace(',', '.');
            // A comma becomes a dot, then the text is cut at the first dot: "42,9" gives 42. A
            // leading dot such as ".5" is not cut, so it fails to convert.
            return Convert.ToInt32(value.Substring(0, value.IndexOf('.') > 0 ? value.IndexOf('.') : value.Length));
        }
    }
}
