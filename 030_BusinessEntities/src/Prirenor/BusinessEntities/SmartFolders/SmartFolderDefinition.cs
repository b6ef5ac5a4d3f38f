/*
 * Groups one SimpleSmartFolder with its filter list and its allowed-user list so they travel as
 * one object. The class has no table mapping and does no loading itself; it only holds the
 * references it is given.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Collections.Generic;

namespace Prirenor.BusinessEntities.SmartFolders
{
	#region SmartFolderDefinition

	public class SmartFolderDefinition
	{
		#region Declarations

		SimpleSmartFolder _simpleSmartFolder;
		List<SimpleSmartFolderFilter> _simpleSmartFolderFilter;
        List<SimpleSmartFolderAllowedUser> _simpleSmartFolderAllowedUser;
		#endregion

		/// <summary>
		/// Leaves all three references null until they are set through the properties.
		/// </summary>
		public SmartFolderDefinition()
		{
		}

		/// <summary>
		/// Sets the allowed-user list to null explicitly, so callers must check for null before
		/// iterating it.
		/// </summary>
		public SmartFolderDefinition(SimpleSmartFolder simpleSmartFolder, List<SimpleSmartFolderFilter> simpleSmartFolderFilter)
		{
			this.SimpleSmartFolder = simpleSmartFolder;
			this.SimpleSmartFolderFilter = simpleSmartFolderFilter;
			this.SimpleSmartFolderAllowedUser = null;
		}

		/// <summary>
		/// Stores the given lists by reference, so later changes made through the caller's lists
		/// show up here too.
		/// </summary>
		public SmartFolderDefinition(SimpleSmartFolder simpleSmartFolder, List<SimpleSmartFolderFilter> simpleSmartFolderFilter, List<SimpleSmartFolderAllowedUser> simpleSmartFolderAllowedUser)
		{
			this.SimpleSmartFolder = simpleSmartFolder;
			this.SimpleSmartFolderFilter = simpleSmartFolderFilter;
			this.SimpleSmartFolderAllowedUser = simpleSmartFolderAllowedUser;
		}

		#region Properties

		public SimpleSmartFolder SimpleSmartFolder
		{
			get
			{
				return this._simpleSmartFolder;
			}
			set
			{
				this._simpleSmartFolder = value;
			}
		}

		public List<SimpleSmartFolderFilter> SimpleSmartFolderFilter
		{
			get
			{
				return this._simpleSmartFolderFilter;
			}
			set
			{
				this._simpleSmartFolderFilter = value;
			}
		}

        public List<SimpleSmartFolderAllowedUser> SimpleSmartFolderAllowedUser
		{
			get
			{
				return this._simpleSmartFolderAllowedUser;
			}
			set
			{
				this._simpleSmartFolderAllowedUser = value;
			}
		}
		#endregion
	}

	#endregion
}
