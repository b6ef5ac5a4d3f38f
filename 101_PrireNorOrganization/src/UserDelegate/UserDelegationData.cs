/*
 * Holds one user's delegations: a global UserDelegation plus UserDelegation entries keyed by an
 * int process id.
 */
using System.Collections.Generic;

namespace PrireNor.Organization.UserDelegate
{
	public class UserDelegationData
	{
		public int UserId { get; }

		public UserDelegation GlobalDelegation { get; }

		public Dictionary<int, UserDelegation> DelegationsByProcess { get; }

		/// <summary>
		/// Leaves UserId at 0 and starts with a fresh global delegation and an empty dictionary, so
		/// neither is null.
		/// </summary>
		public UserDelegationData()
		{
			GlobalDelegation = new UserDelegation();
			DelegationsByProcess = new Dictionary<int, UserDelegation>();
		}

		/// <summary>
		/// Stores the given references as they are; a null argument stays null.
		/// </summary>
		public UserDelegationData(int userId, UserDelegation globalDelegation, Dictionary<int, UserDelegation> delegationsByProcess)
		{
			UserId = userId;
			GlobalDelegation = globalDelegation;
			DelegationsByProcess = delegationsByProcess;
		}
	}
}
