/*
 * Response context for case-scoped requests. It stores the case id and an optional work item id,
 * and its GetApi resolves the work item's API object through the case process instead of the
 * scope.
 */
using System;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.EntityManager.Entities;
using PrireNor.WFES;

namespace PrireNor.Render.JQuery.Model.Response.Context
{
    [Serializable]
    public class ProcessResponseContext : ResponseContext
    {
        #region Properties
        private int? _idCase;
        public int? IdCase
        {
            get
            {
                return _idCase;
            }
            set
            {
                _idCase = value;
            }
        }

        private long? _idWorkItem;
        public long? IdWorkItem
        {
            get
            {
                return _idWorkItem;
            }
            set
            {
                _idWorkItem = value;
            }
        }

        #endregion

        /// <summary>
        /// Both nullable ids are read with .Value, so this throws InvalidOperationException if
        /// either is unset. The credential is cast with as, which yields null for any other
        /// ICredential type.
        /// </summary>
        public override ICAPIWorkItem GetApi(ICredential credential)
        {
            CProcess cProcess = CProcessManager.getProcessInstance(credential as CCredential, _idCase.Value);
            return cProcess.getWorkItemById(_idWorkItem.Value).APIWorkItem;
        }
    }
}
