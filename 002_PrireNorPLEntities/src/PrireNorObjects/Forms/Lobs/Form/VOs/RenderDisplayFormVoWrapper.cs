/*
 * Binds a RenderDisplayFormVo to its owning Render through the ValueObjectWrapper base, which is
 * given RenderDisplayFormManagerVo as the manager and a nullable int as the stored form. Both
 * constructors only forward their arguments to the base, so any conversion between the stored int
 * and the value object happens there and in the manager, not in this class.
 */
using PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.ManagerVOs;
using PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderDisplayForm;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using NullErrorMessages = PrireNor.PL.Entities.Validations.Advise.Error;


namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs
{
    public class RenderDisplayFormVoWrapper : ValueObjectWrapper<Render, RenderDisplayFormVo, RenderDisplayFormManagerVo, int?>
    {
        #region Constructors

        /// <summary>
        /// Deserializes a value associated with a given business entity
        /// </summary>
        public RenderDisplayFormVoWrapper(Render bussinessEntity, int? formatSerialize, IPersistenceManager persistenceManager)
            : base(bussinessEntity, formatSerialize, persistenceManager)
        {
        }

        /// <summary>
        /// assocciates the value with a given business entity
        /// </summary>
        public RenderDisplayFormVoWrapper(Render bussinessEntity, RenderDisplayFormVo valueObject, IPersistenceManager persistenceManager)
            : base(bussinessEntity, valueObject, persistenceManager)
        {
        }
        #endregion
    }
}
