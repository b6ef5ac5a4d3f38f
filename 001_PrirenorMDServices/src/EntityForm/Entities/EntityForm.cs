/*
 * Defines a catalog form whose Type is always Objects.EntityForm and which every constructor marks
 * with DeployOnParent set to true. EntityFormService reads Type when saving and overwrites
 * DeployOnParent from stored data after construction.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using Prirenor.MD.BusinessEntities.Forms;
using Prirenor.MD.Catalog;
using System;

namespace Prirenor.MD.Services.EntityForm.Entities
{
     public class EntityForm : Form
     {
          public EntityForm()
          {
               Initialize();
          }

          public EntityForm(Guid id, string name) : base(id, name)
          {
               Initialize();
          }

          public EntityForm(Guid id, string name, string displayName) : base(id, name, displayName)
          {
               Initialize();
          }

          /// <summary>
          /// Shared by all three constructors, so the default is the same however the form is
          /// built.
          /// </summary>
          private void Initialize()
          {
               this.DeployOnParent = true;
          }

          public override Objects Type
          {
               get
               {
                    return Objects.EntityForm;
               }
          }
     }

}
