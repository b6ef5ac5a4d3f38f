/*
 * Holds a render's display form as an IRenderDisplayFormItem. When byComposition is true the
 * constructor wraps the form in the composition item, and when it is false it wraps it in the
 * reference item.
 */
using PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderDisplayForm;
using PrireNor.PL.Entities.Interfaces;


namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs
{
    public class RenderDisplayFormVo : IValueObject
    {
        #region Fields

        private IRenderDisplayFormItem _renderDisplayFormItem;

        #endregion

        public RenderDisplayFormVo(PrireNorObjects.Forms.Form form, bool byComposition)
        {
            if (byComposition)
            {
                _renderDisplayFormItem = new RenderDisplayFormCompositionItem(form);
            }
            else
            {
                _renderDisplayFormItem = new RenderDisplayFormReferenceItem(form);
            }
        }

        #region Properties

        /// <summary>
        /// The setter replaces the item without checking its kind, so the composition or reference
        /// choice made in the constructor can be changed later.
        /// </summary>
        public IRenderDisplayFormItem RenderDisplayFormItem
        {
            get
            {
                return _renderDisplayFormItem;
            }
            set
            {
                _renderDisplayFormItem = value;
            }
        }
        #endregion
    }
}
