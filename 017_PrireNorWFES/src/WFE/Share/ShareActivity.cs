/*
 * Reads the share-activity settings once, from the application's appSettings, when the class is
 * first used. A missing or unparsable flag leaves it false, and a missing RoleToShare leaves
 * RoleName null.
 */
using PrireNor.Defs;
using System;
using System.Configuration;

namespace PrireNor.WFES.WFE.Share
{
    public static class ShareActivity
    {
        public static readonly String RoleName;
        public static readonly bool IsEnabled;
        public static readonly bool ShowIcon;

        static ShareActivity()
        {
            RoleName = ConfigurationManager.AppSettings["RoleToShare"];
            bool.TryParse(ConfigurationManager.AppSettings["EnableShareActivity"],out IsEnabled);
            bool.TryParse(ConfigurationManager.AppSettings["ShowIconShareActivity"], out ShowIcon);
        }
    }
}
