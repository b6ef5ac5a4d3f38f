/*
 * Loads and saves FormMD form metadata through the inherited persistence manager. A form can be
 * looked up by integer id, by Guid, or by the entity it belongs to, always together with a
 * localization language. The PrirenorId overload only dispatches to the int or Guid version.
 */
using System;
using System.Collections.Generic;

using Prirenor.BusinessEntities.Forms.Runtime;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;

namespace Prirenor.DataServices.Forms
{
    public sealed class FormMetadataDataFacade : BaseDataFacade
    {
        internal FormMetadataDataFacade (IPersistenceManager persistenceManager, CustomDataContext parentDataContext) 
            : base(persistenceManager, parentDataContext) { }

        /// <summary>
        /// Chooses the overload from the id's kind; any PrirenorIdType other than Int or Guid
        /// throws NotSupportedException instead of returning null.
        /// </summary>
        public FormMD GetFormMetadata(PrirenorId idForm, int idLanguage)
        {
            if(idForm.IdType == PrirenorIdType.Int)
            {
                return GetFormMetadata(idForm.IntId, idLanguage);
            }
            else if(idForm.IdType == PrirenorIdType.Guid)
            {
                return GetFormMetadata(idForm.GuidId, idLanguage);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        public FormMD GetFormMetadata(int idForm, int idLanguage)
        {
            var vp = new List<VisionParameter>();
            vp.Add(new VisionParameter("@idForm", EDataType.Int, 0, idForm));
            // The flag argument of the language parameter is idLanguage == 0, so a language id of
            // 0 is the value that sets it.
            vp.Add(new VisionParameter("@IdLocalizationLanguage", EDataType.Int, 0, idLanguage == 0, idLanguage));

            return _persistenceManager.LoadFirst<FormMD>("idForm = @idForm AND IdLocalizationLanguage = @IdLocalizationLanguage", vp);
        }

        public FormMD GetFormMetadata(Guid idForm, int idLanguage)
        {
            var vp = new List<VisionParameter>();
            vp.Add(new VisionParameter("@guidForm", EDataType.Guid, 0, idForm));
            vp.Add(new VisionParameter("@IdLocalizationLanguage", EDataType.Int, 0, idLanguage == 0, idLanguage));

            // Same lookup as the int overload, but the filter matches on guidForm.
            return _persistenceManager.LoadFirst<FormMD>("guidForm = @guidForm AND IdLocalizationLanguage = @IdLocalizationLanguage", vp);
        }

        public FormMD GetFormMetadataByEntity(int idEntity, int idLanguage)
        {
            var vp = new List<VisionParameter>();
            vp.Add(new VisionParameter("@idEntity", EDataType.Int, 0, idEntity));
            vp.Add(new VisionParameter("@IdLocalizationLanguage", EDataType.Int, 0, idLanguage == 0, idLanguage));

            // Finds metadata by owning entity with the same language parameter rules, returning
            // the first match from LoadFirst.
            return _persistenceManager.LoadFirst<FormMD>("idEntity = @idEntity AND IdLocalizationLanguage = @IdLocalizationLanguage", vp);
        }

        public void PersistFormMetadata(FormMD formMD)
        {
            // Calls CreateOrUpdate, whereas the render cache facade saves its entities with
            // CreateOrUpdateEntity.
            _persistenceManager.CreateOrUpdate(formMD);
        }
    }
}
