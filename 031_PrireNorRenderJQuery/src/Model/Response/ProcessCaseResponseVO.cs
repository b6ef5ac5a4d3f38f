/*
 * Serializable value object returned for case actions. It carries the case id plus a scope id, an
 * entity id, a case number and an optional data change set. ProcessCaseResponseBuilder and
 * ResponseContextVOFactory set only the case id here, with the action coming from the base class.
 */
using System;
using System.Web;
using PrireNor.Defs;
using PrireNor.EntityManager.Entities;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.WFES;

namespace PrireNor.Render.JQuery.Model.Response {
    [Serializable]
    public class ProcessCaseResponseVO : ResponseContextVO {
        private int _idCase;
        private long _idScope;
        private long _idEntity;
        /// <summary>
        /// Null means no change set was recorded, which is distinct from a change set of zero.
        /// </summary>
        private int? _dataChangeSet = null;

        public int IdCase {
            get { return _idCase; }
            set { _idCase = value; }
        }

        public long IdScope {
            get { return _idScope; }
            set { _idScope = value; }
        }

        public long IdEntity {
            get
            {
                return _idEntity;
            }
            set
            {
                _idEntity = value;
            }
        }

        public string CaseNumber { get; set; }

        public int? DataChangeset
        {
            get
            {
                return _dataChangeSet;
            }
            set
            {
                _dataChangeSet = value;
            }
        }
    }
}
