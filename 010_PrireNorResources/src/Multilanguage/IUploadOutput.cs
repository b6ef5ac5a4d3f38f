/*
 * Declares the contract for pushing updated resources for the given languages to an output.
 */
using System.Collections.Generic;
using Prirenor.Interfaces.Multilanguage.Model;

namespace PrireNor.Resources.Multilanguage {
	internal interface IUploadOutput
	{
		void UpdateResources(IEnumerable<string> affectedLanguages, List<Resource> affectedResources);
	}
}
