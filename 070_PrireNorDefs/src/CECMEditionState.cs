/*
 * Edition states numbered from 0 (NONE) to 4; 0 is also an unset field's default.
 */
namespace PrireNor.Defs
{
    public class CECMEditionState
    {
        public enum ECMEditionState
        {
            NONE = 0,
            ONLINE = 1,
            OFFLINE = 2,
            // Names 035 (the entity manager) uses.
            Check_OUT = 3,
            Checked_OUT_MODIFIED = 4
        }
    }
}
