/*
 * Mutable license details: type, customer, expiry, licensed user and process counts, and a cluster
 * flag.
 */
using System;

namespace Prirenor.Interfaces.Licensing.Model
{
	public class LicenseInformation
	{
		public LicenseType LicenseType { get; set; }
		public string CustomerName { get; set; }
		public DateTime ExpirationDate { get; set; }
		public int LicensedUsers { get; set; }
		public int LicensedProcesses { get; set; }
		public bool IsCluster { get; set; }
	}
}
