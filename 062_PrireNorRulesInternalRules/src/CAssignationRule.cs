/*
 * Works out which user ids a rule targets, based on the Guid the rule was built with. processRule
 * takes a workflow work item or process from parameters[0]. From it, it collects the current
 * assignees and the creator id. getRecipientIdsByAssignated then picks the result by Guid: the
 * assignees' own ids, the boss at levels one to ten of the first assignee that has one (found by
 * the recursive getBossId), or the creator id. A rule built with the integer-id constructor has no
 * Guid, so the Guid-based selection always returns an empty list for it.
 */
using System;
using System.Collections;

using PrireNor.Organization;
using PrireNor.WFES;
using Prirenor.Metadata.BusinessRules.Rules;

namespace PrireNor.Rules.InternalRules
{
	public class CAssignationRule : IRule, IDisposable
	{
		private int iId;
		private string sName;
		private string sDisplayName;
		private string sDescription;
		private string sRuleContent;
		private bool disposed = false;
		/// <summary>
		/// Set only by the Guid constructor and compared against the SystemRule Guids to choose how
		/// recipients are chosen; it stays null when the integer-id constructor is used.
		/// </summary>
		Nullable<Guid> ruleGuid;

		public int Id
		{
			get
			{
				return iId;
			}
		}

		public string Name
		{
			get
			{
				return sName;
			}
		}

		public string DisplayName
		{
			get 
			{ 
				return sDisplayName;
			}
		}

		public string Description
		{
			get
			{
				return sDescription;
			}
		}

		public string RuleFamily
		{
			get
			{
				return "";
			}
		}

		public string RuleContent
		{
			get
			{
				return sRuleContent;
			}
		}

		public int IdContextEntity
		{
			get
			{
				return 0;
			}
		}

		public int IdContextWorkflow
		{
			get
			{
				return 0;
			}
		}

		public Nullable<Guid> RuleGuid
		{
			get
			{
				return this.ruleGuid;
			}
		}

		public CAssignationRule(int iId, string sName, string sDisplayName, string sDescription, string sRuleContent)
		{
			this.iId = iId;
			this.sName = sName;
			this.sDisplayName = sDisplayName;
			this.sDescription = sDescription;
			this.sRuleContent = sRuleContent;
		}

		public CAssignationRule(Nullable<Guid> ruleGuid, string sName, string sDisplayName, string sDescription, string sRuleContent)
		{
			this.ruleGuid = ruleGuid;
			this.sName = sName;
			this.sDisplayName = sDisplayName;
			this.sDescription = sDescription;
			this.sRuleContent = sRuleContent;
		}

		public object processRule(object[] parameters, object credential = null)
		{
			ArrayList alAssignees = null;
			int iCreatorId = 0;

			// Fewer than two parameters returns null, even though only the first entry is read
			// below.
			if (parameters == null || parameters.Length < 2)
			{
				return null;
			}

			if (parameters[0] == null)
			{
				return null;
			}

			// Dispatch compares the runtime type's simple name as a string, so any object whose
			// type name differs from both strings falls through to the final else and yields null.
			if (parameters[0].GetType().Name == "CAPIWorkItem")
			{
				PrireNor.WFES.CAPIWorkItem oWorkItem = (CAPIWorkItem)parameters[0];
				alAssignees = oWorkItem.Assignees;

				// With no assignees, the user behind the case's working credential stands in, so
				// assignee and boss rules start from that user instead of returning nothing.
				if (alAssignees.Count <= 0)
				{
					CUserManager oUserManager = new CUserManager();
					CUser oUser = oUserManager.getUser(oWorkItem.Case.WorkingCredential.UserId);
					
					oUserManager.Dispose();

					alAssignees = new ArrayList();
					alAssignees.Add(oUser);
				}
                // The case is cast to CAPICase to reach its creator; a case of another type would
                // throw InvalidCastException here.
                iCreatorId = ((CAPICase)oWorkItem.Case).Creator.Id;
			}
            else if (parameters[0].GetType().Name == "CProcess")
            {
                PrireNor.WFES.CProcess oProcess = (CProcess)parameters[0];
                
                alAssignees = new ArrayList();
                // Assignees of every current work item are merged in order; AddRange keeps
                // duplicates, so a user assigned to two work items appears twice.
                foreach (CWorkItem oWorkItem in oProcess.CurrentWorkItems)
                {
                    alAssignees.AddRange(oWorkItem.Assignees);
                }

                iCreatorId = oProcess.Creator.Id;
            }
			else
			{
                return null;
			}

            return getRecipientIdsByAssignated (ruleGuid, alAssignees, iCreatorId);
		}

        /// <summary>
        /// Get the recipient by the system rule was selected in the rule by roles.
        /// </summary>
        /// <param name="guidSystemRule"></param>
        /// <param name="alAssignees"></param>
        /// <param name="iCreatorUserId"></param>
        /// <returns></returns>
        ArrayList getRecipientIdsByAssignated(Nullable<Guid> guidSystemRule, ArrayList alAssignees, int iCreatorUserId)
        {
            ArrayList listIdsResult = new ArrayList();

            // A null or empty Guid, or one matching none of the branches below, leaves the list
            // empty, so callers get an empty list rather than null.
            if (guidSystemRule != null && !Guid.Empty.Equals(guidSystemRule))
            {
                //Current assignee 
                if (SystemRule.CURRENT_ASSIGNEE_GUID.Equals(guidSystemRule))
                {
                    listIdsResult = getCurrentAssigneesIds(alAssignees);
                }
                else if (SystemRule.CURRENT_ASSIGNEE_BOSS_GUID.Equals(guidSystemRule))
                {
                    // The number is how many steps up the boss chain to climb. For example, level
                    // 2 for an assignee whose boss is 8, and whose boss's boss is 12, gives [12].
                    listIdsResult = getCurrentAssigneeBossIds(1, alAssignees);
                }
                else if (SystemRule.CURRENT_ASSIGNEE_BOSS_LEVEL2_GUID.Equals(guidSystemRule))
                {
                    listIdsResult = getCurrentAssigneeBossIds(2, alAssignees);
                }
                else if (SystemRule.CURRENT_ASSIGNEE_BOSS_LEVEL3_GUID.Equals(guidSystemRule))
                {
                    listIdsResult = getCurrentAssigneeBossIds(3, alAssignees);
                }
                else if (SystemRule.CURRENT_ASSIGNEE_BOSS_LEVEL4_GUID.Equals(guidSystemRule))
                {
                    listIdsResult = getCurrentAssigneeBossIds(4, alAssignees);
                }
                else if (SystemRule.CURRENT_ASSIGNEE_BOSS_LEVEL5_GUID.Equals(guidSystemRule))
                {
                    listIdsResult = getCurrentAssigneeBossIds(5, alAssignees);
                }
                else if (SystemRule.CURRENT_ASSIGNEE_BOSS_LEVEL6_GUID.Equals(guidSystemRule))
                {
                    listIdsResult = getCurrentAssigneeBossIds(6, alAssignees);
                }
                else if (SystemRule.CURRENT_ASSIGNEE_BOSS_LEVEL7_GUID.Equals(guidSystemRule))
                {
                    listIdsResult = getCurrentAssigneeBossIds(7, alAssignees);
                }
                else if (SystemRule.CURRENT_ASSIGNEE_BOSS_LEVEL8_GUID.Equals(guidSystemRule))
                {
                    listIdsResult = getCurrentAssigneeBossIds(8, alAssignees);
                }
                else if (SystemRule.CURRENT_ASSIGNEE_BOSS_LEVEL9_GUID.Equals(guidSystemRule))
                {
                    listIdsResult = getCurrentAssigneeBossIds(9, alAssignees);
                }
                else if (SystemRule.CURRENT_ASSIGNEE_BOSS_LEVEL10_GUID.Equals(guidSystemRule))
                {
                    listIdsResult = getCurrentAssigneeBossIds(10, alAssignees);
                }
                else if (SystemRule.RADICATOR_GUID.Equals(guidSystemRule))
                {
                    listIdsResult = getRadicatorId (iCreatorUserId);
                }
            }
            return listIdsResult;
        }

		/// <summary>
		/// Implements evalRule method in IRule interface.
		/// </summary>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public bool evalRule(object[] parameters)
		{
			// Always false; this rule only produces recipients through processRule.
			return false;
		}

        /// <summary>
        /// Gets the creator Id
        /// </summary>
        /// <param name="iCreatorUserId"></param>
        /// <returns></returns>
        private ArrayList getRadicatorId(int iCreatorUserId)
        {
            return new ArrayList { iCreatorUserId };
        }

        /// <summary>
        /// gets a list with the current assignees ids
        /// </summary>
        /// <param name="alAssignees"></param>
        /// <returns></returns>
        private ArrayList getCurrentAssigneesIds(ArrayList alAssignees)
        {
            ArrayList result = new System.Collections.ArrayList();
            if (alAssignees != null)
            {
                foreach (object oresult in alAssignees)
                {
                    // Each entry is cast to CUser, so a list holding any other type throws
                    // InvalidCastException.
                    result.Add(((CUser)oresult).Id);
                }
            }

            return result;
        }

        /// <summary>
        /// gets the boss id at the given level of the first current assignee that has one
        /// </summary>
        /// <param name="iLevel"></param>
        /// <param name="alAssignees"></param>
        /// <returns></returns>
        private ArrayList getCurrentAssigneeBossIds(int iLevel, ArrayList alAssignees)
        {
            int bossIdResult = 0;
            ArrayList result = new System.Collections.ArrayList();
            
            if ( alAssignees != null)
            {
                // Assignees are tried in order and the loop stops at the first positive boss id,
                // so the result holds at most one id. For example, A has no boss and B's boss is
                // 7: level 1 gives [7].
                foreach (CUser oUser in alAssignees)
                {
                    //Case when the boss is valid
                    bossIdResult = getBossId (oUser, iLevel);
                    if (bossIdResult > 0)
                    {
                        result.Add(bossIdResult);
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Obtain the bossId
        /// </summary>
        /// <param name="user"></param>
        /// <param name="iLevel"></param>
        /// <returns></returns>
        public static int getBossId(CUser user, int iLevel)
        {
            // Recursive: each call climbs one level by loading the boss through a fresh
            // CUserManager. Level 0 returns the current user's id. A BossId of zero or less passes
            // null on, which ends at 0. So a chain shorter than the requested level returns 0,
            // which callers treat as "no boss". A negative starting level never reaches 0 and
            // keeps climbing until a user without a boss makes the value 0.
            CUserManager oUserManager = new CUserManager();

            if (user == null)
            {
                return 0;
            }

            if (iLevel == 0)
            {
                return user.Id;
            }

            //Get the boss user
            CUser bossUser = null; 
            if (user.BossId > 0)
            {
                bossUser = oUserManager.getUser(user.BossId);
            }

            oUserManager.Dispose();

            //Execute recursive method
            return getBossId (bossUser, iLevel = iLevel-1);
        }

		/// <summary>
		/// Only flips the disposed flag once; the instance holds no managers or other resources to
		/// release.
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
