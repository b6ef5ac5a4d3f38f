using System;

namespace PrireNor.Render.JQuery.Model.Data
{
    /// <summary>
    /// This  class is used by the disabled entity control, to store the value of the
    /// checkbox
    /// </summary>
    [Serializable]
    public class DisabledEntityTO : IValueTO
    {
        /// <summary>Data-type prefix of a posted collection (see IValueTO)</summary>
        public string DataType { get; set; }

        /// <summary>
        /// Raw checkbox value posted by the disabled entity control; no xpath is kept.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }
        private object _value;
    }
}
