/*
 * Flat record of one user delegation: ids for the row, user, delegate and process; a
 * sub-delegation setting stored as an int; start and end dates; and display names.
 */
using System;

namespace Prirenor.Interfaces.UserDelegate
{
	public class UserDelegateInfo
	{
		/// <summary>
		/// Identity of PRIRENOR_DELEGATE from the prirenor schema
		/// </summary>
		public int IdBaDelegate { get; set; }

		public int IdUser { get; set; }
		public int IdDelegate { get; set; }
		public int IdProcess { get; set; }
		public int EnableSubDelegate { get; set; }

		public DateTime StartDate { get; set; }

		public DateTime EndDate { get; set; }
		public string ProcessName { get; set; }
		public string UserFullName { get; set; }
		public string UserDelegateFullName { get; set; }
	}
}
