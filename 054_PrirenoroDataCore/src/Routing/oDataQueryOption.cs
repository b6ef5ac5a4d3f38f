/*
 * Declares a parameter-only attribute that stores one argument string, set by its constructor and
 * readable through a property.
 */
using System;

namespace Prirenor.oData.Core.Routing
{
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    public class oDataQueryOption : Attribute
    {
        public string Argument { get; set; }

        public oDataQueryOption(string argument)
        {
            Argument = argument;
        }

    }
}
