/*
 * Reference variant of IRenderExFormItem. Like the composition item it holds one Form referenced
 * by Id, but it marks the form with ReferenceRelationUsed(false) instead of
 * CompositionSingleRelationPart. The form can be replaced after construction.
 */
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderExXml
{
    public class RenderExFormReferenceItem : IRenderExFormItem
    {
        private PrireNorObjects.Forms.Form _form;

        /// <summary>
        /// Constructor
        /// </summary>
        public RenderExFormReferenceItem(PrireNorObjects.Forms.Form form)
        {
            _form = form;
        }

        #region IRenderExFormItem Members

        [ReferencingMethod(ReferencingMethodType.ById), ReferenceRelationUsed(false)]
        public PrireNorObjects.Forms.Form Form
        {
            get { return _form; }
            set { _form = value; }
        }

        #endregion
    }
}
