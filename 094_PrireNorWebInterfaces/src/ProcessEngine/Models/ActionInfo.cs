/*
 * Describes one action to run, either creating a case or executing a rule. Each constructor fixes
 * ActionToExecute: the two constructors that take a workflow class id set CreateCase, and the Guid
 * constructor sets ExecuteRule. Any field a constructor does not set keeps its default value: 0,
 * null or Guid.Empty.
 */
using System;
using System.Collections;
using PrireNor.Defs;
using PrireNor.PAL;

namespace Prirenor.Web.Interfaces.ProcessEngine.Models
{
    /// <summary>
    /// Class that contains the info of the action to execute
    /// o create or an action wich exucute a form execition rule 
    /// </summary>
    public class ActionInfo
    {
        public int IdWfClass { get { return _idWfClass; } }
        public ICredential Credential { get { return _credential; } }
        public IScopeable CaseScope { get { return _caseScope; } }
        public int IdParentCase { get { return _idParentCase; } }
        public long IdParentWorkitem { get { return _idParentWorkItem; } }
        public Guid GuidRule { get { return _guidRule; } }
        public Guid GuidForm { get { return _guidForm; } }
        public TypeEntityAction ActionToExecute { get { return _actionToExecute; } }
        public Hashtable AccumulatedContext { get { return _accumulatedContext; } }

        private int _idWfClass;
        private ICredential _credential;
        private IScopeable _caseScope;
        private int _idParentCase;
        private long _idParentWorkItem;
        private Guid _guidRule;
        private Guid _guidForm;
        private TypeEntityAction _actionToExecute;

        /// <summary>
        /// Only the third constructor sets this value; the other two leave it null.
        /// </summary>
        public Hashtable _accumulatedContext;

        /// <summary>
        /// Case creation under a parent case and workitem. GuidRule and GuidForm stay Guid.Empty,
        /// and AccumulatedContext stays null.
        /// </summary>
        public ActionInfo(int idWfClas, ICredential credential, IScopeable caseScope, int idParentCase, long idParentWorkitem)
        {
            _idWfClass = idWfClas;
            _credential = credential;
            _caseScope = caseScope;
            _idParentCase = idParentCase;
            _idParentWorkItem = idParentWorkitem;
            _actionToExecute = TypeEntityAction.CreateCase;
        }

        /// <summary>
        /// Rule execution. Only the rule Guid is set, so IdWfClass and both parent ids are 0, and
        /// Credential and CaseScope are null.
        /// </summary>
        public ActionInfo(Guid guidRule)
        {
            _guidRule = guidRule;
            _actionToExecute = TypeEntityAction.ExecuteRule;
        }

        /// <summary>
        /// Case creation that carries an accumulated context in place of a case scope. CaseScope
        /// stays null and both parent ids are 0.
        /// </summary>
        public ActionInfo(int idWfClas, ICredential credential, Hashtable accumulatedContext)
        {
            _idWfClass = idWfClas;
            _credential = credential;
            _accumulatedContext = accumulatedContext;
            _actionToExecute = TypeEntityAction.CreateCase;
        }
    }
}
