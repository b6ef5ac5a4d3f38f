/*
 * Holds the Form that a render display item points to, as a reference. The attributes on both the
 * field and the property mark the relation with ReferenceRelationUsed(false) and reference it by
 * Id, for the persistence engine.
 */
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderDisplayForm
{
    /// <summary>
    /// RenderDisplayForm item implementation for reference
    /// </summary>
    public class RenderDisplayFormReferenceItem : IRenderDisplayFormItem
    {
        /// <summary>
        /// Form
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        private PrireNor.PL.Entities.PrireNorObjects.Forms.Form _form;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="form">Form</param>
        public RenderDisplayFormReferenceItem(PrireNor.PL.Entities.PrireNorObjects.Forms.Form form)
        {
            // The form is stored without a null check.
            this._form = form;
        }

        /// <summary>
        /// Form
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public PrireNor.PL.Entities.PrireNorObjects.Forms.Form Form
        {
            get { return this._form; }
            set { this._form = value; }
        }
    }
}
