/*
 * Holds one value of any type that serializes under the key "fixedvalue"; the JsonProperty
 * attribute includes the internal property in the output.
 */
using Newtonsoft.Json;

namespace Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS
{
    public class MDBASFixedValue
    {
        object _MDBASfixedvalue;

        [JsonProperty("fixedvalue")]
        internal object MDBASfixedvalue
        {
            get { return _MDBASfixedvalue; }
            set { _MDBASfixedvalue = value; }
        }

        public MDBASFixedValue(object editable)
        {
            _MDBASfixedvalue = editable;
        }
    }
}
