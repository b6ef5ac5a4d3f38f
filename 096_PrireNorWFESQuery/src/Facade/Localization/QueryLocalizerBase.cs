namespace PrireNor.WFES.Query.Facade.Localization
{
	using PrireNor.Defs.QueryEngine;
	using PrireNor.WFES.Query.Engine;
	using System.Collections.Generic;

	/// <summary>
	/// Shared steps for the localizers: they register the workflow class and task name columns, and
	/// they resolve key columns.
	/// </summary>
	internal abstract class QueryLocalizerBase
	{
		protected void AddDefaultInternalXPaths(List<LocalizedParam> localizedParams, ILocalizationBuilder builder)
		{
			// Add param for loading wf class name
			string internalParamName = builder.BuildKeyName(EQueryEngineInternalParam.WFClass_Id);

            localizedParams.Add(new LocalizedParam
			{
                XPathToLocalize = "wfClsDisplayName",
				XPathKey = internalParamName,
                AttributeId = 70,
                AttributeName= "wfClsDisplayName",
				IsInternalParam = true
			});

			// Add param for loading task name
			internalParamName = builder.BuildKeyName(EQueryEngineInternalParam.Case_CurrentTask_Id);

            localizedParams.Add(new LocalizedParam
			{
				XPathToLocalize = "CurrentTask",
				XPathKey = internalParamName,
                AttributeId = 8,
                AttributeName= "tskDisplayName",
				IsInternalParam = true
			});
		}

        /// <summary>
		/// Determines if an xpath exists in the output columns.
		/// </summary>
		/// <param name="xpath">The xpath.</param>
		/// <param name="xpathList">All xpaths.</param>
		/// <returns></returns>
		protected abstract bool ExistsOutputXPath(string xpath, IEnumerable<string> xpathList);

        /// <summary>
        /// Finds the output xpath.
        /// </summary>	
        /// <param name="builder">Localization builder</param>
        /// <param name="xpathList">List of xpaths.</param>
        /// <param name="xPathInfo">The xpath info</param>
        /// <returns></returns>
        protected KeyInfo FindKeyOutputXPath(ILocalizationBuilder builder, IEnumerable<string> xpathList, XPathAnalizer.XPathInfo xPathInfo)
        {
            var basePath = xPathInfo.XPathBase;
            var keyNames = builder.BuildKeyNames(xPathInfo);
            // When no candidate exists, the last candidate tried is returned as the key to add,
            // for example "guid" rather than the GuidColumn.
            string outputXPath = null;

            // Try different combinations....
            foreach (var keyName in keyNames)
            {
                // Candidates are tried in the order BuildKeyNames returns them, and the first one
                // present wins.
                outputXPath = (!string.IsNullOrWhiteSpace(basePath) ? basePath + "." : string.Empty) + keyName;

                if (this.ExistsOutputXPath(outputXPath, xpathList))
                {
                    return new KeyInfo { KeyFound = true, KeyName = outputXPath };
                }
            }

            return new KeyInfo { KeyFound = false, KeyName = outputXPath };
        }

        /// <summary>
        /// Output column found
        /// </summary>
        protected struct KeyInfo
        {
            /// <summary>
            /// Column name
            /// </summary>
            public string KeyName;

            /// <summary>
            /// True if output xpath is found
            /// </summary>
            public bool KeyFound;
        }
    }
}
