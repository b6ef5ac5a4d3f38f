/*
 * Base for analysed expressions: syntax node plus an optional reference id.
 */
using System;
using Prirenor.RulesAnalysis.ASTParsing;

namespace Prirenor.RulesAnalysis.StaticAnalysis.Expressions
{
    internal class Expression
    {
        internal JSNode Node { get; set; }

        internal Guid? Reference { get; set; }
    }
}
