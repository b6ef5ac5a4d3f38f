/*
 * Holds a vocabulary's Guid and display name plus a PermissionInfo. The constructor stores the
 * permission object by reference, so the caller shares it.
 */
using System;

namespace PrireNor.Web.Interfaces.Vocabulary.Model
{
    public class VocabularyInfo
    {   
        public Guid id { get; set; }
        public string displayName { get; set; }  
        public PermissionInfo permission { get; set; }

        public VocabularyInfo(Guid id, string displayName, PermissionInfo permission)
        {
            this.id = id;
            this.displayName = displayName;
            this.permission = permission;
        }
    }
}
