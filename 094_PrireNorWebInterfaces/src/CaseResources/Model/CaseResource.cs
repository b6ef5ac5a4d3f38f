/*
 * Groups a case resource with the attachment GUIDs to create and to delete alongside it.
 */
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.CaseResources.Model
{
    public class CaseResource
    {
        public List<System.Guid> AttachmentsToCreate { get; set; }
        public List<System.Guid> AttachmentsToDelete { get; set; }
        public ICaseResource Content { get; set; }
    }
}
