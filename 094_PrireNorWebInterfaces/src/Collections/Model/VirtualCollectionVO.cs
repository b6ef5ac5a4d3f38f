/*
 * Holds an optional virtual collection Guid and a display name. The constructor stores both as
 * given, so a null Guid or a null name passes through unchanged.
 */
using PrireNor.Web.Interfaces.Facts.Model;
using PrireNor.Web.Interfaces.Rest.BackwardCompatibility;
using System;

namespace Prirenor.Web.Interfaces.Collections.Model
{
    public class VirtualCollectionVO
    {
        public Guid? GuidVirtualCollection { get; set; }
        public string DisplayName { get; set; }

        public VirtualCollectionVO(Guid? guidVirtualCollection, string diplayname)
        {
            GuidVirtualCollection = guidVirtualCollection;
            DisplayName = diplayname;
        }
    }
}
