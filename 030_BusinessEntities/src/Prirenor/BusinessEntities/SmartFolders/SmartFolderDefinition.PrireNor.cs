/*
 * Groups one SimpleSmartFolder with its filter list and its allowed-user list into a single object
 * that is not mapped to any table. The constructors only assign references, and any part they do
 * not set stays null.
 */
using System.Xml.XPath;
using System.Collections.Generic;

using PrireNor.BusinessEntities.Processes;
using PrireNor.BusinessEntities.Security;

namespace PrireNor.BusinessEntities.SmartFolders
{
	public class SmartFolderDefinition
	{
		#region Private Attributes

		private SimpleSmartFolder _simpleSmartFolder;
		private List<SimpleSmartFolderFilter> _simpleSmartFolderFilter;
		private List<SimpleSmartFolderAllowedUser> _simpleSmartFolderAllowedUser;

		#endregion

		#region Public Properties

		public SimpleSmartFolder SimpleSmartFolder
		{
			get
			{
				return _simpleSmartFolder;
			}
			set
			{
				_simpleSmartFolder = value;
			}
		}

		public List<SimpleSmartFolderFilter> SimpleSmartFolderFilter
		{
			get
			{
				return _simpleSmartFolderFilter;
			}
			set
			{
				_simpleSmartFolderFilter = value;
			}
		}

		public List<SimpleSmartFolderAllowedUser> SimpleSmartFolderAllowedUser
		{
			get
			{
				return _simpleSmartFolderAllowedUser;
			}
			set
			{
				_simpleSmartFolderAllowedUser = value;
			}
		}		

		#endregion

		public SmartFolderDefinition()
		{
		}

		/// <summary>
		/// Sets the allowed-user list to null, the same value the parameterless constructor leaves.
		/// Readers of SimpleSmartFolderAllowedUser therefore see null, not an empty list.
		/// </summary>
		public SmartFolderDefinition(SimpleSmartFolder simpleSmartFolder, List<SimpleSmartFolderFilter> simpleSmartFolderFilter)
		{
			this.SimpleSmartFolder = simpleSmartFolder;
			this.SimpleSmartFolderFilter = simpleSmartFolderFilter;
			this.SimpleSmartFolderAllowedUser = null;
		}

		/// <summary>
		/// The lists are stored by reference, not copied. Later changes the caller makes to them
		/// show through this object.
		/// </summary>
		public SmartFolderDefinition(SimpleSmartFolder simpleSmartFolder, List<SimpleSmartFolderFilter> simpleSmartFolderFilter, List<SimpleSmartFolderAllowedUser> simpleSmartFolderAllowedUser)
		{
			this.SimpleSmartFolder = simpleSmartFolder;
			this.SimpleSmartFolderFilter = simpleSmartFolderFilter;
			this.SimpleSmartFolderAllowedUser = simpleSmartFolderAllowedUser;
		}
	}
}
