/*
 * Holds the Form that a render display item points to, as a composition part. The attributes on
 * both the field and the property mark it as a single composition relation part (with argument
 * false), referenced by Id, for the persistence engine.
 */
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderDisplayForm
{
    /// <summary>
    /// RenderDisplayForm item implementation for composition
    /// </summary>
    public class RenderDisplayFormCompositionItem : IRenderDisplayFormItem
    {
        /// <summary>
        /// Form
        /// </summary>
        [CompositionSingleRelationPart(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        private PrireNor.PL.Entities.PrireNorObjects.Forms.Form _form;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="form">Form</param>
        public RenderDisplayFormCompositionItem(PrireNor.PL.Entities.PrireNorObjects.Forms.Form form)
        {
            // The form is stored without a null check.
            this._form = form;
        }

        /// <summary>
        /// Form
        /// </summary>
        [CompositionSingleRelationPart(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public PrireNor.PL.Entities.PrireNorObjects.Forms.Form Form
        {
            get { return this._form; }
            set { this._form = value; }
        }
    }
}
