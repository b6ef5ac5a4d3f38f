using System;

namespace PrireNor.Render.JQuery.Model.Data
{
    /// <summary>
    /// This class is used by the user authentication control to store its
    /// values and his xpath  
    /// </summary>
    [Serializable]
    public class UserAuthTO : IValueTO
    {
        /// <summary>Data-type prefix of a posted collection (see IValueTO)</summary>
        public string DataType { get; set; }

        /// <summary>
        /// Raw value posted by the user authentication control, stored as received without
        /// conversion.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }
        private object _value;

        /// <summary>
        /// Gets or sets the xpath.
        /// </summary>
        /// <value>The xpath.</value>
        public string Xpath
        {
            get { return _xpath; }
            set { _xpath = value; }
        }

        private string _xpath;
    }
}
