/*
 * Adds nothing to the historylog AttributeAction; both constructors pass straight to the base, one
 * with attribute name, new and old values.
 */
namespace PrireNor.PALII.PrireNor.PAL.historylog
{
    public class KeyValueAction : global::PrireNor.PAL.historylog.AttributeAction
    {

        public KeyValueAction()
            : base()
        {
            
        }

        public KeyValueAction(string attributeName, object newValue, object oldValue)
            : base (attributeName, newValue, oldValue)
        {
            
        }
    }
}
