/*
 * Adds no members; it is a distinct serializable subtype of ECMFileUploadMetadata.
 */
using System;

namespace PrireNor.ContentManager{
	[Serializable]
	public class ECMFileUploadPrirenorMetadata:ECMFileUploadMetadata {
	}
}
