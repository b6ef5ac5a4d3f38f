/*
 * Describes one named authentication option for table AuthOption as metadata. It holds a string
 * value with an optional integer type and a combo-options string, and it is tied to an
 * AuthenticationType constant through the authenticationType column. idAuthOption, name and
 * guidAuthOption are the tagged identity columns.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Security.Constant;


namespace PrireNor.PL.Entities.PrireNorObjects.Security
{
    [Table("AuthOption",TableContentType.Metadata)]
    public abstract class AuthenticationOption 
    {


        [TypeColumn("Id")]
         [Column("idAuthOption", CanBeNull=false)]
        public abstract Int32 idAuthOption
        {
             get;
             set;
        }

        [TypeColumn("Name")]
        [Column("name", CanBeNull = false)]
        public abstract String name
        {
            get;
            set;
        }

         [Column("optionValue")]
        public abstract String optionValue
        {
             get;
             set;
        }

         /// <summary>
         /// optionValue, optionType and comboOptions carry no CanBeNull=false, so an option may be
         /// stored with only its name and keys; their formats are not parsed here.
         /// </summary>
         [Column("optionType")]
        public abstract Int32? optionType
        {
             get;
             set;
        }

         [Column("comboOptions")]
        public abstract String comboOptions
        {
             get;
             set;
        }

        [ReferenceRelationUsed(true)]
        [Column("authenticationType")]
        public abstract AuthenticationType authenticationType
        {
             get;
             set;
        }

        [TypeColumn("Guid")]
        [Column("guidAuthOption", CanBeNull = false)]
        public abstract Guid guidAuthOption
        {
            get;
            set;
        }

         [Column("dplyAuthOption", CanBeNull=false)]
        public abstract Int32 dplyAuthOption
        {
             get;
             set;
        }


    }
}
