/*
 * Reference serializes its Guid under the JSON name "ref" and holds Guid.Empty when unset.
 * GlobalizedValue's I18N getter creates an I18n on first read, so callers can set its members
 * without a null check.
 */
namespace PrireNor.Web.Services.Rest.QueryHandler.Model.ValueObject
{

    public class Reference
    {
        /// <summary>
        /// Guid of Reference
        /// <example>de3aba7f-088d-4fc6-8f89-df9e4c46ccc6</example>
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ref")]
        public System.Guid Guid { get; set; }

    }


    public class GlobalizedValue
    {
        I18n _I18n;

        /// <summary>
        /// I18n
        /// </summary> 
        public I18n I18N
        {
            get
            {
                if (_I18n == null) { _I18n = new I18n(); }
                return this._I18n;
            }
            set { _I18n = value; }
        }
    }
}
