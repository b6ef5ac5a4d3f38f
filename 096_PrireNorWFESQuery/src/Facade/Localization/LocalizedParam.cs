namespace PrireNor.WFES.Query.Facade.Localization
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
    using PrireNor.Defs.QueryEngine;

    /// <summary>
    /// LocalizedParam element
    /// </summary>
    internal sealed class LocalizedParam
	{
		/// <summary>
		/// ReferenceID column name
		/// </summary>
		public string XPathKey;

		/// <summary>
		/// Attribute Identifier.
		/// </summary>
		public int AttributeId;

		/// <summary>
		/// Display Name of the Attribute.
		/// </summary>
		public string AttributeName;

		/// <summary>
		/// Column to be localized
		/// </summary>
		public string XPathToLocalize;

		/// <summary>
		/// Indicates if the key column must be removed from the result
		/// </summary>
		public bool RemoveKey;

		/// <summary>
		/// Indicates if the localized column must be removed from the result
		/// </summary>
		public bool RemoveXPath;

		/// <summary>
		/// Determines if the localized param is internal.
		/// </summary>
		public bool IsInternalParam;

        /// <summary>
        /// Dictionary with pair GUID=DisplayAttribute to apply for GUID attribute
        /// </summary>
        public Dictionary<string, string> EntityParamDic = new Dictionary<string, string>();
    }
}
