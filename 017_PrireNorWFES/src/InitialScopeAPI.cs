/*
 * Gives the case-start event a work-item view built from only a scope and a credential. Id and
 * IdApplication return 0, SurrogateKeyApplication returns the empty string, and WorkingCredential
 * returns the stored credential. Every other member shown here throws BAException, including
 * GetXpathValueExpressionRule and both getters and setters where a property has them. Code that
 * receives this object before the case is created may therefore read only those four values and
 * whatever the base class offers.
 */
using System;
using System.Collections;
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.Authentication;
using Prirenor.Catalog;

namespace PrireNor.WFES
{
    /// <summary>
    /// Initial scope to use in the initial event when a case is starting and the 
    /// user needs to specify the assignee
    /// </summary>
    public class InitialScopeAPI : CAPIWorkItemBase
    {
        /// <summary>
        /// Kept only to answer WorkingCredential.
        /// </summary>
        private readonly ICredential _credential;

        /// <summary>
        /// The scope goes to the CAPIWorkItemBase constructor, and the credential is stored as
        /// given, with no null check.
        /// </summary>
        public InitialScopeAPI(ICredential credential, IScopeable scope)
            : base(scope)
        {
            _credential = credential;
        }

        public override long Id
        {
            // Returns 0 rather than throwing, so callers that only read Id can run before the case
            // is created.
            get { return 0; }
        }

        public override int IdCase
        {
            // Throws on every read, as do the other case-bound members, because no case id exists
            // yet.
            get { throw new BAException("Can't retrieve a Case ID without creating a case."); }
        }

        public override DateTime EntryDate
        {
            get { throw new BAException("Can't get Entry Date without creating a case."); }
            // Setters throw too, so nothing can be recorded on this object before the case exists.
            set { throw new BAException("Can't set Entry Date without creating a case."); }
        }

        public override int Duration
        {
            get { throw new BAException("Can't get Duration without creating a case."); }
            set { throw new BAException("Can't set Duration without creating a case."); }
        }

        public override DateTime EstimatedSolutionDate
        {
            get { throw new BAException("Can't get Estimated Solution Date without creating a case."); }
            set { throw new BAException("Can't set Estimated Solution Date without creating a case."); }
        }

        public override EWorkItemState WorkItemState
        {
            get { throw new BAException("Can't get Workitem State without creating a case."); }
            set { throw new BAException("Can't set Workitem State without creating a case."); }
        }

        public override ICAPITask Task
        {
            get { throw new BAException("Can't get Task without creating a case."); }
        }

        public override ICAPICase Case
        {
            get { throw new BAException("Can't get Case without creating a case."); }
        }

        public override ArrayList Assignees
        {
            get { throw new BAException("Can't get Assignees without creating a case."); }
        }

        public override bool AllowsBack
        {
            get { throw new BAException("Can't get Allows Back without creating a case."); }
        }

        public override int ExtendedEstimatedDuration
        {
            get { throw new BAException("Can't get Extended Estimated Duration without creating a case."); }
            set { throw new BAException("Can't set Extended Estimated Duration without creating a case."); }
        }

        public override DateTime ExtendedEstimatedSolutionDate
        {
            get { throw new BAException("Can't get Extended Estimated Date without creating a case."); }
            set { throw new BAException("Can't set Extended Estimated Date without creating a case."); }
        }

        public override int TimerEventDuration
        {
            get { throw new BAException("Can't get Timer Event Duration without creating a case."); }
            set { throw new BAException("Can't set Timer Event Duration without creating a case."); }
        }

        public override ICredential WorkingCredential
        {
            // The as-cast returns null when the credential passed in isn't a CCredential, so this
            // property can be null even when a credential was supplied.
            get { return _credential as CCredential; }
        }

        public override int IdApplication
        {
            // Returns 0 here, and the empty string below, so callers get fixed values instead of
            // an exception.
            get { return 0; }
        }

        public override string SurrogateKeyApplication
        {
            get { return string.Empty; }
        }

        public override int CurrentUser
        {
            get { throw new BAException("Can't get Current User without creating a case."); }
        }

        public override bool IsPlan
        {
            get { throw new BAException("Can't validate if workitem is using by plan without creating a case."); }
        }

        public override bool CanRelease
        {
            get { throw new BAException("Can't get if workitem can be released without creating a case."); }
        }

        public override bool CanCancelCase
        {
            // Throws on every read, like CanRelease, and uses the same message text.
            get { throw new BAException("Can't get if workitem can be released without creating a case."); }
        }

        public override object GetXpathValueExpressionRule(string assigneeRuleExpression)
        {
            // Rule expressions can't be evaluated here, so every call throws.
            throw new BAException("Can't validate xpth without creating a case.");
        }
    }
}
