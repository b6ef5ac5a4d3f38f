/*
 * Maps a row of BACASERESOURCE for LINQ to SQL with auto-properties. The full constructor fills
 * every column in one call, while the empty one serves the mapper and leaves each value at its
 * type's default.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.CaseResources
{
    [Table(Name="BACASERESOURCE")]
    public class BACaseResource
    {
        public BACaseResource(){}

        public BACaseResource(Guid guid, int type, string content, long date, string globalParent, Nullable<Guid> idParent, bool isDeleted)
        {
            Guid = guid;
            Type = type;
            Content = content;
            Date = date;
            GlobalParent = globalParent;
            IdParent = idParent;
            IsDeleted = isDeleted;
        }

        /// <summary>
        /// IsDbGenerated is false, so the caller must supply this Guid key before insert, as the
        /// full constructor does.
        /// </summary>
        [Column(Name="idCaseRes", IsPrimaryKey = true, IsDbGenerated =false)]
        public Guid Guid { get; set; }

        [Column(Name = "caseResType",CanBeNull=false)]
        public int Type { get; set; }

        [Column(Name="caseResContent",CanBeNull=false)]
        public string Content { get; set; }

        [Column(Name="caseResDate",CanBeNull=false)]
        public long Date { get; set; }

        [Column(Name="globalParent",CanBeNull=false)]
        public string GlobalParent { get; set; }

        /// <summary>
        /// The only column mapped as nullable; the constructor stores a null parent just as it is
        /// given.
        /// </summary>
        [Column(Name="idParent",CanBeNull=true)]
        public Nullable<Guid> IdParent { get; set; }

        [Column(Name="isDeleted", CanBeNull=false)]
        public bool IsDeleted { get; set; }
    }
}
