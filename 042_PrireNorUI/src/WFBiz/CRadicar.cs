/*
 * Page whose AddItem processes the posted form through the instance GetMagicFormInstance returns,
 * which must be a CMagicForm.
 */
using PrireNor.UI.WFBase;

namespace PrireNor.UI.WFBiz
{
    public class CRadicar : CSite
    {
        #region Constructors

        public CRadicar()
        {
        }

        #endregion Constructors

        #region Methods

        public virtual void AddItem()
        {
            ((CMagicForm)GetMagicFormInstance()).ProcessForm();
        }

        #endregion Methods
    }
}
