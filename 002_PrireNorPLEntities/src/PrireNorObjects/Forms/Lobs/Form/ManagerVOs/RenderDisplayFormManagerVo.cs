/*
 * Converts between a Render's stored form id and a RenderDisplayFormVo. Deserialize loads the Form
 * that the id points to, and Serialize returns that Form's id.
 */
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.Entities.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.ManagerVOs
{
	public class RenderDisplayFormManagerVo : IValueObjectManager<Render, RenderDisplayFormVo, int?>
	{
		public RenderDisplayFormVo Deserialize (Render businessEntity, int? valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
		{
			// A null id means the render has no display form and is not treated as an error.
			if (valueLob == null)
				return null;

			PrireNor.PL.Entities.PrireNorObjects.Forms.Form form = persistenceManager.Load<PrireNor.PL.Entities.PrireNorObjects.Forms.Form>(valueLob, false);
			// A missing form is reported in errorList with the render's Id and the requested id,
			// and no value object is returned.
			if (form == null)
			{
				errorList.Add(new Error (string.Format (PrirenorObjectsErrorMessages.RenderDisplayFormManager_ErrorDisplayFormNotFound, businessEntity.Id, valueLob)));
				return null;
			}

			// The second argument is true only for render type 23 with a form that is not
			// reusable; for example, type 23 with IsReusable false gives true, while type 5 gives
			// false.
			if (businessEntity.RenderType.Id != 23)
				return new RenderDisplayFormVo (form, false);

			return form.IsReusable 
					? new RenderDisplayFormVo (form, false) 
					: new RenderDisplayFormVo (form, true);
		}

		public int? Serialize (RenderDisplayFormVo valueObject)
		{
			// A null value object serializes to null; otherwise the Form id is read through
			// RenderDisplayFormItem.
			return valueObject == null ? (int?)null : valueObject.RenderDisplayFormItem.Form.Id;
		}
	}
}
