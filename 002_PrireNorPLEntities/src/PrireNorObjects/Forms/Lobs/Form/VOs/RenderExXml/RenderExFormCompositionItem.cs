/*
 * Composition variant of IRenderExFormItem. It holds one Form, and its attributes mark that form
 * to be referenced by Id and as a composition single relation part with a false argument.
 */
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderExXml
{
    public class RenderExFormCompositionItem : IRenderExFormItem
    {
        private PrireNorObjects.Forms.Form _form;

        public RenderExFormCompositionItem(PrireNorObjects.Forms.Form form)
        {
            _form = form;
        }

        #region IRenderExFormItem Members

        [ReferencingMethod(ReferencingMethodType.ById), CompositionSingleRelationPart(false)]
        public PrireNorObjects.Forms.Form Form
        {
            get { return _form; }
            set { _form = value; }
        }

        #endregion
    }
}
