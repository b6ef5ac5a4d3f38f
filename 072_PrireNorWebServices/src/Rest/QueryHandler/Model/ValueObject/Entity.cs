/*
 * Wraps a Reference that is exposed in JSON as "Baref". The getter creates an empty Reference on
 * first read, so reading Reference never returns null, even after null is assigned.
 */
using Newtonsoft.Json;

namespace PrireNor.Web.Services.Rest.QueryHandler.Model.ValueObject
{
    /// <summary>
    /// Entity
    /// </summary>
    public class Entity
    {
        Reference _reference;
        /// <summary>
        /// Reference
        /// </summary>
        [JsonProperty(PropertyName = "Baref")]
        public Reference Reference
        {
            get
            {
                if (_reference == null)
                {
                    _reference = new Reference();
                }
                return _reference;
            }
            set { _reference = value; }
        }

        
    }
}
