/*
 * Wraps a catalog reference in a nested object, so Json.NET writes it as a "baref" object holding
 * a "ref" Guid.
 */
using Newtonsoft.Json;
using System;

namespace Prirenor.Interfaces.Metadata.Model
{
	[Serializable]
    public class CatalogReference
    {
		/// <summary>
		/// BaRef is created here, so a newly built reference always has an object to read Ref from.
		/// </summary>
		public CatalogReference()
        {
			BaRef = new BaRef();
		}

		public CatalogReference(Guid refId)
        {
			this.BaRef = new BaRef() { Ref = refId };
		}

        [JsonProperty("baref")]
        public BaRef BaRef { get; set; }
    }

	[Serializable]
    public class BaRef
    {
        [JsonProperty("ref")]
        public Guid Ref { get; set; }
    }
}
