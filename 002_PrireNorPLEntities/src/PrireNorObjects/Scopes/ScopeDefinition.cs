/*
 * Describes scope metadata for table BAScopeDef. Id, Name and Guid are tagged with TypeColumn as
 * the identity columns. The relation attributes link the definition to the item definitions and
 * forms it owns as parts, and to a task or workflow that owns it, each through the idScopeDef key.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.PrireNorObjects.Forms;

namespace PrireNor.PL.Entities.PrireNorObjects.Scopes
{
    [Table("BAScopeDef",TableContentType.Metadata)]
    public abstract class ScopeDefinition 
    {


        [TypeColumn("Id")]
         [Column("idScopeDef", CanBeNull=false)]
        public abstract Int32 Id
        {
             get;
             set;
        }

        [TypeColumn("Name")]
        [Column("sdScopeDefName")]
        public abstract String Name
        {
             get;
             set;
        }

        [TypeColumn("Guid")]
        [Column("guidScopeDef", CanBeNull = false)]
        public abstract Guid Guid
        {
            get;
            set;
        }

         [Column("dplyScopeDef", CanBeNull=false)]
        public abstract Int32 dplyScopeDef
        {
             get;
             set;
        }

         /// <summary>
         /// Both part lists name idScopeDef as the linking column, and ScopeItemDefinition declares
         /// that same column on its owner side.
         /// </summary>
         [CompositionMultipleRelationParts(true, "idScopeDef")]
        public abstract List<ScopeItemDefinition> ScopeItemDefinitionList
        {
             get;
             set;
        }

         [CompositionMultipleRelationParts(true, "idScopeDef")]
        public abstract List<Form> FormList
        {
             get;
             set;
        }

         /// <summary>
         /// The task owner and the workflow owner are declared through the same idScopeDef key.
         /// </summary>
         [CompositionSingleRelationOwner(true, "idScopeDef")]
        public abstract Task TaskOwner
        {
             get;
             set;
        }

         [CompositionSingleRelationOwner(true, "idScopeDef")]
        public abstract Workflow WorkflowOwner
        {
             get;
             set;
        }


    }
}
