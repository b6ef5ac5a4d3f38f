/*
 * A function reference: its name, result data type, function Guid and the arguments passed to it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public class Function
    {
        private List<Argument> _arguments;
        public List<Argument> Arguments
        {
            get
            {
                // NumberOfArguments is stored separately and is never updated from this list, so
                // the two values can differ.
                if (_arguments == null)
                {
                    _arguments = new List<Argument>();
                }
                return _arguments;
            }
            set
            {
                _arguments = value;
            }
        }

        public string Name { get; set; }
        public EDataType DataType { get; set; }
        public int NumberOfArguments { get; set; }
        public Guid IdFunction { get; set; }
    }
}
