using System;
using System.Collections.Generic;
using PrireNor.BusinessEntities;
using Prirenor.BusinessEntities.Forms.Runtime;
using PrireNor.PL.Entities;
using Vision.Defs;
using Vision.Persistence;
using Vision.Persistence.Parameter;
using Vision.Trace;

using PrireNor.Commons;
using FormMD = Prirenor.BusinessEntities.Forms.Runtime.FormMD;

namespace PrireNor.DataServices.Forms
{
    /// <summary>
    /// Data access for form metadata
    /// </summary>
    public sealed class FormMetadataDataFacade : BaseDataFacade
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FormMetadataDataFacade"/> class.
        /// </summary>
        internal FormMetadataDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        /// <summary>
        /// Gets the form metadata by int or guid form id
        /// </summary>
        /// <param name="idForm"></param>
        /// <param name="idLanguage"></param>
        /// <returns></returns>
        public FormMD GetFormMetadata(PrirenorId idForm, int idLanguage) 
        {
            // Dispatches on the stored id kind, so each kind of PrirenorId is looked up by its
            // matching column.
            if (idForm.IdType == PrirenorIdType.Int)
                return this.GetFormMetadata(idForm.IntId, idLanguage);
            
            if (idForm.IdType == PrirenorIdType.Guid)
                return this.GetFormMetadata(idForm.GuidId, idLanguage);

            // Thrown for any id kind other than int or guid.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the form metadata by form id
        /// </summary>
        /// <param name="idForm"></param>
        /// <param name="idLanguage"></param>
        /// <returns></returns>
        public FormMD GetFormMetadata(int idForm, int idLanguage)
        {
            var parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idForm", EDataType.Int, 0, idForm));
            // Language 0 is sent as a database null. An "=" comparison with null matches no row in
            // standard SQL, so language 0 may find no metadata.
            parameters.Add(new VisionParameter("@IdLocalizationLanguage", EDataType.Int, 0, (idLanguage == 0), idLanguage));

            // Returns null when no metadata row matches.
            return this._persistenceManager.LoadFirst<FormMD>("idForm = @idForm AND IdLocalizationLanguage = @IdLocalizationLanguage", parameters);
        }


        /// <summary>
        /// Gets the form metadata by form guid
        /// </summary>
        /// <param name="idForm"></param>
        /// <param name="idLanguage"></param>
        /// <returns></returns>
        public FormMD GetFormMetadata(Guid idForm, int idLanguage)
        {
            var parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@guidForm", EDataType.Guid, 0, idForm));
            // Language 0 is sent as null, as in the int overload.
            parameters.Add(new VisionParameter("@IdLocalizationLanguage", EDataType.Int, 0, (idLanguage == 0), idLanguage));

            return this._persistenceManager.LoadFirst<FormMD>("guidForm = @guidForm AND IdLocalizationLanguage = @IdLocalizationLanguage", parameters);
        }

		/// <summary>
		/// Gets the form metadata by entity
		/// </summary>
		/// <param name="idEntity"></param>
		/// <param name="idLanguage"></param>
		/// <returns></returns>
		public FormMD GetFormMetadataByEntity(int idEntity, int idLanguage)
		{
			var parameters = new List<VisionParameter>();
			parameters.Add(new VisionParameter("@idEntity", EDataType.Int, 0, idEntity));
			// Language 0 is sent as null, as in the lookups by form id.
			parameters.Add(new VisionParameter("@IdLocalizationLanguage", EDataType.Int, 0, (idLanguage == 0), idLanguage));

			return this._persistenceManager.LoadFirst<FormMD>("idEntity = @idEntity AND IdLocalizationLanguage = @IdLocalizationLanguage", parameters);
		}
        /// <summary>
        /// Saves form metadata
        /// </summary>
        public void PersistFormMetadata(FormMD formMD) 
        {
            // This uses CreateOrUpdate, not CreateOrUpdateEntity as the render cache facade does.
            this._persistenceManager.CreateOrUpdate(formMD);
        }
    }
}
