/*
 * Defines entity-kind identifiers numbered explicitly from 2 to 6, so default(EEntityId), which is
 * 0, names no member. It also declares a start-task contract with a single parameterless execute
 * operation.
 */
using System.Web;

using PrireNor.BL;
using PrireNor.WFES;
using PrireNor.UI.Util;
using System.Resources;
using System.Web.SessionState;
using PrireNor.UI.Controls;

namespace PrireNor.UI.WFBiz
{
    public enum EEntityId
    {
        /**
         * LOCATION = 2;
         */
        LOCATION = 2,
        /**
         * AREA = 3;
         */
        AREA = 3,
        /**
         * ROLE = 4;
         */
        ROLE = 4,
        /**
         * SKILL = 5;
         */
        SKILL = 5,
        /**
         * ORGPOSITION = 6;
         */
        ORGPOSITION = 6
    }

    interface IStartTask
    {
        void execute();
    }

}
