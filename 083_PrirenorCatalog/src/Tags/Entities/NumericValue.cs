/*
 * Wraps a double as an IValue. Value formats it with the current culture, so 1.5 reads "1,5" where
 * the decimal separator is a comma.
 */
using System;
using Prirenor.Catalog.Tags.Interfaces;

namespace Prirenor.Catalog.Tags.Entities
{
    public class NumericValue : IValue
    {
        private double _value;

        public NumericValue(double value)
        {
            _value = value;
        }

        public String Value
        {
            get { return _value.ToString(); }
        }

    }
}
