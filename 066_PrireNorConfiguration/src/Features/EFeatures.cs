/*
 * Names the feature flags, each mapped by its Description attribute to a string key. The key can
 * differ from the member name, as with userService and UserEnumeration.
 */
using System.ComponentModel;

namespace PrireNor.Configuration.Features
{
    enum EFeatures
    {
        /// <summary>
        /// Same text as SETTING_KEY in MobileAnalyticsSolution, so the two must change together.
        /// </summary>
        [Description( "FT_MOB_FireBaseAnalitics" )]
        mobileAnalyticsSolution,
        [Description("PushNotifications")]
        pushNotifications,
        [Description( "UserEnumeration" )]
        userService,
        [Description( "MobileInboxCardView" )]
        mobileInboxCardView,
        [Description( "MaxColumnsEnabled" )]
        maxColumnsEnabled,
        [Description( "OfflineErrorsView" )]
        offlineErrorsView,
        [Description( "MobileErrorTraces" )]
        mobileErrorTraces,
        [Description( "MobileInboxByProcess" )]
        mobileInboxByProcess,
        [Description( "MobileSmartInbox" )]
        mobileSmartInbox,
        [Description( "MobileInboxRefreshByPN" )]
        mobileInboxRefreshByPN,
        [Description( "MobileLiveFilters" )]
        mobileLiveFilters,
        [Description( "MobileReturnToInboxWhenTaskDone" )]
        mobileReturnToInboxWhenTaskDone
    }
}
