/*
 * Registers and unregisters the event listeners of an implementing component.
 */
namespace PrireNor.WFES.TP
{
    public interface ITPEventListener
    {
        void registerEventListeners();

        void unRegisterEventListeners();
    }
}
