/*
 * Holds one user set: role, skill, position, area and location filter ids, an include flag, and a
 * rule resolved once at construction. CUserSetCollection builds these from table rows and turns
 * each into a filter array for the user query.
 */
using System;
using System.Data;

using PrireNor.Defs;
using PrireNor.Rules;

using Prirenor.DA;
using Prirenor.DA.Exceptions;
using Prirenor.UtilCommon;

using Prirenor.Trace;

namespace PrireNor.WFES.Alerts.Util
{
	/// <summary>
	/// This class is a mirror of the the records of the Rules Result Tables t_AlarmRecipients
	/// </summary>
	public class CUserSet
	{
		#region Vars

		protected int iId;
		/// <summary>
		/// A zero id means the filter is not used; CUserSetCollection passes 0 for null columns.
		/// </summary>
		protected int iRoleId;
		protected int iSkillId;
		protected int iPositionId;
		protected int iAreaId;
		protected int iLocationId;
		/// <summary>
		/// When false the set excludes matching users, and the query turns each active filter into
		/// &lt;&gt; or NOT IN.
		/// </summary>
		protected bool bInclude;
		protected IRule rule;

		protected bool disposed;

		#endregion

		#region Properties

        public int Id
		{
			get
			{return iId;}
		}

		public int RoleId
		{
			get
			{return iRoleId;}
		}

		public int SkillId
		{
			get
			{return iSkillId;}
		}

		public int PositionId
		{
			get
			{return iPositionId;}
		}

		public int AreaId
		{
			get
			{return iAreaId;}
		}

		public int LocationId
		{
			get
			{return iLocationId;}
		}

		public bool Include 
		{
			get
			{return bInclude;}
		}

		public IRule Rule
		{
			get
			{return rule;}
		}

		#endregion
		/// <summary>
		// Construct the user set
		// </summary>
		// <returns></returns>
		internal CUserSet(int iId, int iRoleId, int iSkillId, int iPositionId, int iAreaId, int iLocationId,
						 Guid iRuleId, bool bInclude)
		{
			this.iId = iId;
			this.iRoleId = iRoleId;
			this.iSkillId = iSkillId;
			this.iPositionId = iPositionId;
			this.iAreaId = iAreaId;
			this.iLocationId = iLocationId;
			this.bInclude = bInclude;

			// CUserSetCollection treats a null rule, or one whose guid is empty, as adding no
			// user-id filter.
			this.rule = CRuleManager.getRule(iRuleId);
		}

		/// <summary>
		/// Only marks the set as disposed and releases nothing.
		/// </summary>
		public void Dispose()
		{
			if (!disposed)
			{
                disposed = true;
			}
		}
	}
}
