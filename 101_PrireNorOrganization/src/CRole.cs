/*
 * Holds a role's id, name, display name and guid as read-only values set once in the constructor.
 * It also gives a one-line text form that combines all four values.
 */
using System;

namespace PrireNor.Organization
{
    [Serializable]
    public class CRole
    {
        public int Id
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public string DisplayName
        {
            get;
            private set;
        }

        public Guid GuidRole
        {
            get;
            private set;
        }

        /// <summary>
        /// Construye el rol con todos sus atributos
        /// </summary>
        public CRole(int iId, string sName, string sDisplayName, string guidRole)
        {
            this.Id = iId;
            this.Name = sName;
            this.DisplayName = sDisplayName;
            // The guid text must be in a format that Guid accepts. Null or malformed text makes
            // the constructor throw.
            this.GuidRole = new Guid(guidRole);
        }

        /// <summary>
        /// Sobreescritura del metodo ToString 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Display name, a tab, then id:guid:name. For example, a role with display name
            // Manager, id 7 and name mgr gives "Manager\t7:<guid>:mgr".
            return string.Format("{0}\t{1}:{2}:{3}", this.DisplayName, this.Id, this.GuidRole, this.Name);
        }
    }
}
