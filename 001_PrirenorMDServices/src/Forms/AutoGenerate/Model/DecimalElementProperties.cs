using Newtonsoft.Json;

namespace Prirenor.MD.Services.Forms.AutoGenerate.Model
{
    /// <summary>
    /// Properties used by "decimal" elements. Element rewrites their type to "number", so these two
    /// extra keys are what set them apart from integer fields.
    /// </summary>
    internal class DecimalElementProperties : ElementProperties
    {
        /// <summary>
        ///     Boolean if allow decimals characteres.
        /// </summary>
        [JsonProperty("allowdecimals")]
        public bool AllowDecimals { get; set; }

        /// <summary>
        ///     Number of decimals to save on the number
        /// </summary>
        [JsonProperty("numdecimals")]
        public int NumDecimals { get; set; }

        public DecimalElementProperties(string xpath, System.Guid guidEntity) : base(xpath, guidEntity)
        {
            // Every decimal field defaults to allowing decimals with two places, for example
            // 12.50. This default holds unless a caller changes it after construction.
            AllowDecimals = true;
            NumDecimals = 2;
        }
    }
}
