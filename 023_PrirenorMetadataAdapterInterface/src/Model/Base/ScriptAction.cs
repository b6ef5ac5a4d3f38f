/*
 * Describes one adapter work item: a relational object, Merge or Delete, and a provider. Its
 * identity is the relational type plus the provider.
 */
using System;
using Prirenor.DA.Defs;

namespace Prirenor.Metadata.Adapter.Interfaces.Model.Base
{
    public class AdapterAction
    {
        public IRelationalObject RelationalObject { get; set; }

        public ScriptActionType ScriptActionType { get; set; }

        public EProviderType ProviderType { get; set; }


        private Type _relationalType;

        public Type RelationalType
        {
            get
            {
                return _relationalType ?? (RelationalObject != null ? RelationalObject.GetType() : null);
            }
            set
            {
                _relationalType = value;
            }
        }

        public override int GetHashCode()
        {
            // The hash joins the type name with the provider name, and Equals compares only
            // hashes, so a Merge and a Delete of one type and provider count as equal.
            return (RelationalType + ProviderType.ToString()).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is AdapterAction && obj.GetHashCode() == GetHashCode();
        }
    }

    public enum ScriptActionType
    {
        Merge,
        Delete
    }
}
