/*
 * Read-only summary of a function: id, names, return data type, argument list and a library-rule
 * flag, all set in one constructor.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Interfaces.Rules
{
    public class FunctionManagerVO
    {
        public Guid Id { get; }
        public string Name { get; }
        public int NumberOfParameters { get; }
        public List<ArgumentManagerVO> Arguments { get; }
        public RuleDataType DataType { get; }
        public bool ReturnsVoid { get; }
        /// <summary>
        /// Unlike the other members, DisplayName is a public field that callers can overwrite.
        /// </summary>
        public string DisplayName;
        public bool IsLibraryRule { get; }

        public FunctionManagerVO(Guid id, string name, string displayName, RuleDataType dataType, List<ArgumentManagerVO> arguments, bool isLibraryRule)
        {
            Id = id;
            Name = name;
            DataType = dataType;
            // RuleDataType.None is what marks a function with no return value.
            ReturnsVoid = dataType == RuleDataType.None;
            Arguments = arguments;
            // The count is taken once here. A null list throws, and later edits to the caller's
            // list do not update NumberOfParameters.
            NumberOfParameters = arguments.Count;
            DisplayName = displayName;
            IsLibraryRule = isLibraryRule;
        }
    }
}
