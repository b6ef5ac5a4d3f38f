/*
 * Catalog response mapping object ids to boolean results, under the JSON key
 * "ReferencesDictionary", either set by the constructor or left null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Response
{
	[DataContract]
	public class ValidateReferencesResponse : CatalogResponse
	{
		public ValidateReferencesResponse(){}

		public ValidateReferencesResponse(Dictionary<Guid, bool> referencesDictionary)
		{
			this.ReferencesDictionary = referencesDictionary;
		}

		[DataMember(Name = "ReferencesDictionary")]
		public Dictionary<Guid, bool> ReferencesDictionary { get; set; }
	}
}
