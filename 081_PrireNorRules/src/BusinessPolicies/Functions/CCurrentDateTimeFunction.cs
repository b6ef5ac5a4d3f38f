/*
 * Function that ignores its arguments and the vocabulary and returns the local current date and
 * time, including the time of day.
 */
using System;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DataServices.Rules.Policies;
using PrireNor.UI.Util;
using PrireNor.Defs;

namespace PrireNor.Rules.BusinessPolicies.Functions
{
    public class CCurrentDateTimeFunction : CFunction
    {
        public CCurrentDateTimeFunction(FunctionVO function)
            : base(function)
        {
        }

        public override object resolve(CVocabulary vocabulary, PolicyLogger logger)
        {
            return DateTime.Now;
        }
    }
}
