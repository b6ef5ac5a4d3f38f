/*
 * Describes one item of a scope definition for table BAScopeItemDef as metadata. It points back to
 * its owning ScopeDefinition through idScopeDef, may reference an Entity through idEnt, and
 * carries type codes and display texts. Id, Name and Guid are the columns tagged as its identity.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Entities;


namespace PrireNor.PL.Entities.PrireNorObjects.Scopes
{
    [Table("BAScopeItemDef",TableContentType.Metadata)]
    public abstract class ScopeItemDefinition 
    {


        [TypeColumn("Id")]
         [Column("idScopeItemDef", CanBeNull=false)]
        public abstract Int32 Id
        {
             get;
             set;
        }

        [TypeColumn("Name")]
        [Column("sidName")]
        public abstract String Name
        {
             get;
             set;
        }

         /// <summary>
         /// ItemType is a required integer code, while DataType and DisplayType are nullable; none
         /// of their code values are defined in this class.
         /// </summary>
         [Column("sidItemType", CanBeNull=false)]
        public abstract Int32 ItemType
        {
             get;
             set;
        }

         [Column("sidDataType")]
        public abstract Int32? DataType
        {
             get;
             set;
        }

         /// <summary>
         /// Marked as a reference relation rather than a composition, and idEnt has no
         /// CanBeNull=false, unlike the owner column below.
         /// </summary>
         [ReferenceRelationUsed(true)]
         [Column("idEnt")]
        public abstract Entity Entity
        {
             get;
             set;
        }

         /// <summary>
         /// Owner side of the composition declared on ScopeDefinition.ScopeItemDefinitionList,
         /// matched through the same idScopeDef column.
         /// </summary>
         [CompositionMultipleRelationOwner(true)]
         [Column("idScopeDef")]
        public abstract ScopeDefinition ScopeDefinition
        {
             get;
             set;
        }

         [Column("sidDisplayName")]
        public abstract String DisplayName
        {
             get;
             set;
        }

         [Column("sidDescription")]
        public abstract String Description
        {
             get;
             set;
        }

         [Column("sidHelpText")]
        public abstract String HelpText
        {
             get;
             set;
        }

         [Column("sidDisplayType")]
        public abstract Int32? DisplayType
        {
             get;
             set;
        }

        [TypeColumn("Guid")]
        [Column("guidScopeItemDef", CanBeNull = false)]
        public abstract Guid Guid
        {
            get;
            set;
        }

         [Column("dplyScopeItemDef", CanBeNull=false)]
        public abstract Int32 dplyScopeItemDef
        {
             get;
             set;
        }


    }
}
