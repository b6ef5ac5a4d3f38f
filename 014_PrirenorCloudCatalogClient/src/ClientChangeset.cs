/*
 * Two plain data holders for changeset work: ClientChangeset groups catalog objects under a root
 * identifier and a changeset number, and ExecuteChangesetState reports an outcome as a state type
 * with a message and an exception.
 */
using Prirenor.Cloud.Catalog.Common;
using System;
using System.Collections.Generic;

namespace Prirenor.Cloud.Catalog.Client
{
    internal class ClientChangeset
    {
        private Guid root;
        /// <summary>
        /// Starts as an empty list, so Objects is non-null until a caller assigns null.
        /// </summary>
        private List<CatalogObject> objects = new List<CatalogObject>();
        private int changesetid;

        public Guid Root { get => root; set => root = value; }
        public int ChangesetId { get => changesetid; set => changesetid = value; }
        public List<CatalogObject> Objects { get => objects; set => objects = value; }
    }
    public class ExecuteChangesetState
    {
        private ExecuteChangesetStateType statetype;
        private string message;
        private Exception exception;

        public ExecuteChangesetStateType StateType { get => statetype; set => statetype = value; }
        public string Message { get => message; set => message = value; }
        public Exception Exception { get => exception; set => exception = value; }
    }
}
