using System;

namespace PrireNor.Render.JQuery.Model.Data
{
    /// <summary>
    /// Transport object that contains the xpath and the value of a particular control	
    /// </summary>
    [Serializable]
    public class ValueTO : IValueTO
    {
        /// <summary>Data-type prefix of a posted collection (see IValueTO)</summary>
        public string DataType { get; set; }

        /// <summary>
        /// Full xpath of the control, already joined with the form context by the factory.
        /// </summary>
        private string _xpath;

        /// <summary>
        /// Posted value as received from the client, untyped; consumers must cast it themselves.
        /// </summary>
        private object _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueTO"/> class.
        /// </summary>
        public ValueTO()
        {
        }

        /// <summary>
        /// Gets or sets the xpath.
        /// </summary>
        /// <value>The xpath.</value>
        public string Xpath
        {
            get { return this._xpath; }
            set { this._xpath = value; }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            get { return this._value; }
            set { this._value = value; }
        }
    }
}
