/*
 * Holds fixed integer identifiers for entity tables used in entity management. They run from 1 to
 * 11, and no constant here has the value 8.
 */
namespace PrireNor.Defs.EntityManager
{
    public class Definitions
    {
        public const int WFUSER_TABLEID = 1;
        public const int LOCATION_TABLEID = 2;
        public const int AREA_TABLEID = 3;
        public const int ROLE_TABLEID = 4;
        public const int SKILL_TABLEID = 5;
        public const int ORGPOSITION_TABLEID = 6;
        public const int WORKINGTIMESCHEMA_TABLEID = 7;
        public const int ORG_TABLEID = 9;
        public const int BATIMEZONE_TABLEID = 10;
        public const int LANGUAGE_TABLEID = 11;
       
    }
}
