using System;

namespace PrireNor.Render.Controls
{
    /// <summary>
    /// Control whose value the user types in, with its size, length and limits.
    /// </summary>
    [Serializable]
    public abstract class InputControl : Control
    {
        public object Value { get; set; }
        public bool Retype { get; set; }
        public int Size { get; set; }
        public int MaxLength { get; set; }

        /// <summary>
        /// Limit definitions as given in the metadata, and the limits they resolve to.
        /// </summary>
        public string MaxValueMetaData { get; set; }
        public string MinValueMetaData { get; set; }
        public object MaxValue { get; set; }
        public object MinValue { get; set; }
    }

    [Serializable]
    public class Text : InputControl
    {
        public string RegExp { get; set; }
    }

    [Serializable]
    public class ExtendedText : Text
    {
        public int ColSize { get; set; }
    }

    [Serializable]
    public class Numeric : InputControl
    {
    }

    [Serializable]
    public class Money : Numeric
    {
    }

    [Serializable]
    public class Date : InputControl
    {
        public string DateFormat { get; set; }
    }

    [Serializable]
    public class DateTime : Date
    {
    }
}
